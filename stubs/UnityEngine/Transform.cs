// Stand-in for Unity's Transform and RectTransform: a parent/child hierarchy whose world position
// follows the parents' positions and scales. Rotation is not modelled. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentField;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentField; set => SetParent(value, true); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform newParent) => SetParent(newParent, true);
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position, scale = lossyScale;
			if (parentField != null) parentField.children.Remove(this); else Engine.roots.Remove(this);
			bool was = gameObject.activeInHierarchy;
			parentField = newParent;
			if (newParent != null) newParent.children.Add(this); else Engine.roots.Add(this);
			if (worldPositionStays)
			{
				position = world;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (!was && gameObject.activeInHierarchy) Engine.Activate(gameObject);
			if (was && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
		}
		static float Div(float a, float b) => b == 0 ? a : a / b;

		public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);
		public Vector3 position
		{
			get => parentField == null ? localPosition : parentField.position + Vector3.Scale(parentField.lossyScale, localPosition);
			set
			{
				if (parentField == null) { localPosition = value; return; }
				Vector3 d = value - parentField.position, s = parentField.lossyScale;
				localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}

		/// <summary>Finds a child by name, or by a path "A/B" of names; inactive children too.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part && c) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		/// <summary>
		/// Unity measures anchoredPosition from the anchors and pivot. This stub ignores both and
		/// uses localPosition's x and y.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}
}
