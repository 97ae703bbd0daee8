/*
 * Drives the home screen. Its tap handlers open and close the build and missions panels through a
 * ROWindowsHelper. The start button moves the player through three tweened steps and then loads
 * the "game" scene.
 */
using System.Collections;
using DG.Tweening;
using Lean;
using UnityEngine;

public class TGHomeController : MonoBehaviour
{
	public Transform buildPage;
	public Transform shopPage;
	public Transform missionsWindowPage;
	public ROWindowsHelper windowHelper;
	public Transform player;

	void Awake()
	{
		// Awake replaces any inspector value with the ROWindowsHelper on this same GameObject.
		// Without that component, GetComponent returns null and every tap handler here fails.
		windowHelper = GetComponent<ROWindowsHelper>();
	}
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void BuildButtonTapped ()
	{
		windowHelper.ShowMenuAndLayBlackLayerNoAnimation (buildPage);
	}
	
	public void BuildCloseTapped ()
	{
		windowHelper.DismissMenuAndLayBlackLayerNoAnimation (buildPage,false);
	}
	
	public void StartGameTapped ()
	{
		StartCoroutine (StartGameCor ());
	}
	
	/// <summary>
	/// Each WaitForCompletion yield holds the coroutine until its tween ends. The three 0.4-second
	/// moves therefore run one after another, about 1.2 seconds in total, and the scene loads only
	/// after the last move.
	/// </summary>
	public IEnumerator StartGameCor ()
	{
		yield return player.DOMove (new Vector3 (0.69f, 1.68f, 0f), 0.4f).WaitForCompletion ();
		
		yield return player.DOMove (new Vector3 (-0.94f, 2.76f, 0f), 0.4f).WaitForCompletion ();
		
		yield return player.DOMove (new Vector3 (2.864f, 4.72f, 0f), 0.4f).WaitForCompletion ();
		
		
		Application.LoadLevel ("game");
	}
	
	public void MissionsPageButtonTapped ()
	{
		windowHelper.ShowMenuAndLayBlackLayerNoAnimation (missionsWindowPage);
	}
	
	public void MissionsPageCloseTapped ()
	{
		windowHelper.DismissMenuAndLayBlackLayerNoAnimation (missionsWindowPage,false);
	}
}
