/*
 * Keeps a multi-sprite object sorted by iso depth. Start records each child renderer's authored
 * order as an offset, and Update sets each renderer to Depth plus that offset; for example, offset
 * 2 at depth 10 gives 12.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class TGSceneObject : MonoBehaviour {
	/// <summary>
	/// Offsets are captured once in Start. A renderer added later is missing here, so the lookup in
	/// Update throws KeyNotFoundException.
	/// </summary>
	private Dictionary<SpriteRenderer, int> childDict = new Dictionary<SpriteRenderer, int>();

	void Start () {
		SpriteRenderer[] renders = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer render in renders) {

			childDict.Add(render, render.sortingOrder);
		}
	}
	
	// Update is called once per frame
	void Update () {
		SpriteRenderer[] renders = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer render in renders) {
			render.sortingOrder = GetComponent<IsoObject>().Depth + childDict[render];
		}
	}
}
