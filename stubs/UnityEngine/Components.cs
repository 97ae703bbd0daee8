// Stand-in for Unity's built-in components and assets: Camera (orthographic), SpriteRenderer,
// Sprite, Material, Font, Canvas, CanvasGroup and audio (no sound device: values are held).
// Nothing renders. Not Unity's code.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Sprite : Object
	{
		public Sprite() { }
		public Sprite(string name) { this.name = name; }
	}
	public class Material : Object { public Material(string name = "") { this.name = name; } }
	public class Font : Object { }
	public class AudioClip : Object { public AudioClip(string name = "") { this.name = name; } }

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float aspect => (float)Screen.width / Screen.height;
		/// <summary>The first active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				// The Camera component's own enabled flag is not checked here, unlike Unity, which
				// returns only an enabled camera tagged MainCamera.
				foreach (GameObject g in Engine.ActiveObjects())
					if (g.tag == "MainCamera" && g.GetComponent<Camera>() is Camera c) return c;
				return null;
			}
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// This always uses the orthographic mapping and ignores the camera's rotation, even
			// when orthographic is false, unlike Unity, which projects by perspective then.
			return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
		}
	}

	public class Renderer : Behaviour
	{
		public Material material;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		/// <summary>A one-unit square at the object's position, scaled with it.</summary>
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class Canvas : Behaviour
	{
		public bool overrideSorting;
		public int sortingOrder;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool ignoreListenerVolume;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}
}
