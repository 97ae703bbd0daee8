using UnityEngine;

/// <summary>
/// An object placed in isometric space. Setting Position moves the transform to its projection.
/// While autoDepth is on, Depth follows the position the way the hero's does, so a tile sorts
/// below what stands on it and nearer tiles above farther ones.
/// </summary>
public class IsoObject : MonoBehaviour {

	public int Depth;
	public bool autoDepth = true;

	//The position in isometric world
	[SerializeField]
	private Vector3 position;
	public Vector3 Position {
		get {
			return position;
		}
		set {
			position = value;
			transform.position = isoProjection(position);
		}
	}

	// Update is called once per frame
	void Update () {
		if (autoDepth) {
			Vector3 target = TGGameController.GetInstance().player.targetPos;
			int dx = (int)position.x - (int)(target.x - 30);
			int dy = (int)position.y - (int)(target.y - 30) - 10;
			int b1 = dx * dx + dy * dy;
			if (dx < 0 || dy < 0) {
				b1 = -b1;
			}
			Depth = -b1 + 1000 * (int)position.z + 1;
		}
	}

	public Vector3 isoProjection(Vector3 pt) {
		return Isometric.isoProjection(pt);
	}
}
