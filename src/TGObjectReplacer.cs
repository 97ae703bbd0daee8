/*
 * Holds three inspector-set sprite lists, original, purple and green; it has no logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class TGObjectReplacer : MonoBehaviour {

	public List<Sprite> original;
	public List<Sprite> purple;
	public List<Sprite> green;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
