/*
 * Moves this camera smoothly after a target every frame and stores the sound clips that other code
 * plays through it. The offset is captured once in Start when followWithOffset is set. The
 * followed height can be floored at lowestFollowPointY, and z is never changed.
 */
using UnityEngine;

public class TGGameCam : MonoBehaviour {
	public Transform target;
	public Vector3 velocity = new Vector3(2,2,2);
	public float damp= 1;
	private Vector3 offset = new Vector3(0,0,0);
	public bool followWithOffset;
	public float lowestFollowPointY = -999;
	public bool hasLowestPoint = true;
	public AudioClip feverClip;
	public AudioClip hitClip;
	public AudioClip jumpClip;
	public AudioClip tombClip;
	public AudioClip failClip;
    public AudioClip animalJumpClip;
    public AudioClip coinClip;
    public AudioClip buyDoneClip;
    public AudioClip appearClip;

	// Use this for initialization
	void Start () {
		//attach the offset 
		if (followWithOffset)
		{
			offset = this.transform.position - target.position;
		}

	}
	
	// Update is called once per frame
	void Update () {
        Vector3 pos = target.transform.position+offset;
		//y
		if (hasLowestPoint)
		{
			pos.y = Mathf.Max(pos.y,lowestFollowPointY);
		}
		pos.z = transform.position.z;
		// velocity is the running state SmoothDamp carries between frames, and damp is roughly the
		// time in seconds to reach the target.
		transform.position = Vector3.SmoothDamp (transform.position, pos, ref velocity,damp);
	}

	public void PlayClip(AudioClip clip)
	{
		ROHelper.PlayClipAtPoint (clip, this.transform.position,1);
	}
}
