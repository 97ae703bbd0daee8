/*
 * Static grid helpers: rounding a vector to integers, a move-allowed test, and a truncated
 * Manhattan distance.
 */
using UnityEngine;

public class TGUtility : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static Vector3 IntlizeVector(Vector3 v) {
		return new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
	}

	/// <summary>
	/// Allowed only when the target is not behind the player in x or y after rounding; z is
	/// ignored. Player (1.4,2.6) rounds to (1,3), so target (2,3) is allowed and (2,2) is not.
	/// </summary>
	public static bool CanPlayerMoveTo(Vector3 playerPos, Vector3 tar) {
		Vector3 intlizedPlayerPos = IntlizeVector(playerPos);
		Vector3 intlizedTargetPos = IntlizeVector(tar);

		if(intlizedPlayerPos.x <= intlizedTargetPos.x && intlizedPlayerPos.y <= intlizedTargetPos.y)
			return true;
		
		return false;
	}

	public static int ManhatonRoundedDistanceWith(Vector2 p1, Vector2 p2) {
		// Each difference is truncated toward zero before Abs, so (0,0) to (1.9,-2.7) gives 1 + 2
		// = 3.
		return Mathf.Abs((int)(p1.x - p2.x)) + Mathf.Abs((int)(p1.y - p2.y));
	}
}
