/*
 * Per-cloud speed multiplier that TGSmokeEmmiter sets at spawn and reads every frame to move the
 * cloud.
 */
using UnityEngine;

public class TGCloud : MonoBehaviour {

	public float speed = 1f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
