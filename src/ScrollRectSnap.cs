/*
 * Snaps a horizontal scroll view so that one child is centred, enlarging and brightening the child
 * nearest the centre. Start records, for each child, the content x that brings that child to the
 * origin, then moves to the saved character index. Dragging, the next and previous buttons and
 * MoveTo all end in DragEnd, which sets a target x. Update then eases the content toward that
 * target and reports index changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScrollRectSnap : MonoBehaviour 
{
	private float[] points;
	public ScrollRect scroll;
	private bool LerpH = false;
	private float targetH = 0f;
	private int lastIndex = -1;
	public int tarIndex = 0;
	private bool isMovingByButton = false;

    void Start() 
	{
		scroll = gameObject.GetComponent<ScrollRect>();
		scroll.inertia = false;
		int childCount = scroll.content.childCount;
		points = new float[childCount];
		for (int i = 0; i < childCount; i++) 
		{
			Transform child = scroll.content.GetChild(i);
			// Example: children at x 0, 300 and 600 give points 0, -300 and -600.
			points[i] = -child.localPosition.x;
		}
		MoveTo(PlayerPrefs.GetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX,0));
    }

	void Update () 
	{
		if (LerpH) 
		{
			// 70 * elasticity * deltaTime is the fraction of the remaining gap covered each frame.
			// For example, elasticity 0.1 at 60 fps gives about 0.12. Lerp clamps the fraction at
			// 1.
			float contentPosH = Mathf.Lerp(scroll.content.transform.localPosition.x, targetH, 70 * scroll.elasticity * Time.deltaTime);
			Vector3 contentPost = scroll.content.transform.localPosition;
			contentPost.x = contentPosH;
			scroll.content.localPosition = contentPost;

			if (Mathf.Approximately(scroll.content.transform.localPosition.x, targetH))
				EndLerp();

			// Index changes are reported once the content is within 30 units of the target, before
			// the lerp ends.
			if (Mathf.Abs(scroll.content.transform.localPosition.x - targetH) < 30)
				UpdateIndex();
		}
		UpdateChildren();
	}

	public void SnapMoveToTarget() 
	{
		Vector3 contentPost = scroll.content.transform.localPosition;
		contentPost.x = targetH;
		scroll.content.localPosition = contentPost;
	}

	public void EndLerp() 
	{
		LerpH = false;
	}

	public void UpdateChildren() 
	{
		// tarIndex is overwritten with the nearest child every frame, so button moves step from
		// the child that is currently nearest.
		tarIndex = FindNearest(scroll.content.transform.localPosition.x, points);
		int childCount = scroll.content.childCount;
		for (int i = 0; i < childCount; i++) 
		{
			Transform child = scroll.content.GetChild(i);
			float scaleTarget = 0.7f;
			float alphaTarget = 0.2f;
			// The nearest child is pulled toward scale 1 and alpha 1, the others toward 0.7 and
			// 0.2. Scale snaps to its target once within 0.03.
			if (i == tarIndex) 
			{
				scaleTarget = 1f;
				alphaTarget = 1;
			}
            if (!ROHelper.FloatsNearValue(scaleTarget, child.localScale.x, 0.03f))
            {
                float velocitySca = 0.3f;
                float scaleT = Mathf.SmoothDamp(child.localScale.x, scaleTarget, ref velocitySca, 0.1f);
                child.localScale = new Vector3(scaleT, scaleT, 1);
            }
            else
            {
                child.localScale = new Vector3(scaleTarget, scaleTarget, 1);
            }
            
            Image img = child.GetComponentInChildren<Image>();
            float velocity = 0.3f;
            Color color = img.color;
            color.a = Mathf.Min(1, Mathf.SmoothDamp(color.a, alphaTarget, ref velocity, 0.3f));
			img.color = color;
		}
	}

	public void DragEnd()
	{
		if (scroll.horizontal)
		{
			
			// A button press or MoveTo keeps the chosen index; a drag picks the child nearest to
			// where it was released. The index must be within the child count, or points throws.
			tarIndex = isMovingByButton ? tarIndex : FindNearest(scroll.content.transform.localPosition.x, points);
			targetH = points[tarIndex];
			LerpH = true;
		}
	}

	public void OnDrag()
	{
		LerpH = false;
		isMovingByButton = false;
	}

	// My Functions
	private int FindNearest(float f, float[] array)
	{
		float distance = float.PositiveInfinity;
		int index = 0;
		for (int i = 0; i < array.Length; i++)
		{
			// Strict less-than keeps the first of equal distances. With points 0, -300, -600 and x
			// = -200, the distances are 200, 100 and 400, giving index 1.
			if (Mathf.Abs(array[i] - f) < distance)
			{
				distance = Mathf.Abs(array[i] - f);
				index = i;
			}
		}
		return index;
	}

	public void MoveNext()
	{
		int childCount = scroll.content.childCount;
		if (tarIndex + 1 < childCount)
		{
			tarIndex += 1;
			isMovingByButton = true;
			DragEnd();
		}
	}

	public void MovePrevious()
	{
		if (tarIndex - 1 > -1)
		{
			tarIndex -= 1;
			isMovingByButton = true;
			DragEnd();
		}
	}

	public void UpdateIndex()
	{
		// Only a changed index is announced, both through NotificationCenter with an index entry
		// and through SendMessageUpwards.
		if (lastIndex != tarIndex)
		{
			lastIndex = tarIndex;
			Hashtable dict = new Hashtable();
			dict.Add("index", lastIndex);
			NotificationCenter.DefaultCenter.PostNotification(this, "REC_ScrollRectChangeToIndex", dict);
			SendMessageUpwards("REC_ScrollRectChangeToIndex", lastIndex);
		}
	}

	public void MoveTo(int index)
	{
		tarIndex = index;
		isMovingByButton = true;
		DragEnd();
	}

}
