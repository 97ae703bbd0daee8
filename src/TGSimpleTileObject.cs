/*
 * Places an object from isometric coordinates. Setting Position stores the value and projects it
 * to x' = x - y and y' = (x + y)/2 + z. Editing the serialized field directly does not reproject
 * the object.
 */
using UnityEngine;

public class TGSimpleTileObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	//The position in isometric world
	[SerializeField]
	private Vector3 position;
	public Vector3 Position {
		get {
			return position;
		}
		set {
			position = value;
			updateIsoProjection();
		}
	}
	
	protected void updateIsoProjection() {
		transform.position = isoProjection(Position);
	}
	
	private Vector2 isoProjection(Vector3 pt) {
		Vector2 screen = new Vector2(0, 0);
		// (2,1,0) maps to (1,1.5), and z = 1 lifts the result by one unit.
		screen.x = pt.x - pt.y;
		screen.y = (pt.x + pt.y) / 2;
		
		screen.y += pt.z;
		
		return screen;
	}
}
