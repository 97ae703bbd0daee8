/*
 * Inspector-assigned audio clips: background music plus button, panel show and hide, error, score
 * and coin effects. It has no logic.
 */
using UnityEngine;

public class TGSoundResources : MonoBehaviour {

	public AudioClip gameMusicAudioClip;
	
	public AudioClip buttonClickClip;
	public AudioClip panelShowClip;
	public AudioClip panelHideClip;
	public AudioClip errorClip;
	public AudioClip scoreClip;
	public AudioClip coinClip;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
