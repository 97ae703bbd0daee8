/*
 * Stretches the tk2d layout to the camera view in Start by mapping viewport corners (0,1) and
 * (1,0) to canvas positions. The saved position is then restored, so only the layout bounds
 * change.
 */
using UnityEngine;

public class TGAutoSizeToCamera : MonoBehaviour {

	public Camera cam;
	// Use this for initialization
	void Start () {
		Vector3 oldPos = transform.position;
		tk2dUILayout uiLayout = GetComponent<tk2dUILayout>();
		uiLayout.bMin = ROHelper.ViewPortToCanvasPos(0.0f, 1.0f,cam);
		uiLayout.bMax = ROHelper.ViewPortToCanvasPos(1.0f, 0.0f,cam);
		transform.position = oldPos;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
