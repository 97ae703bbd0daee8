/*
 * Destroys its own GameObject whenever AnimationComplete is called.
 */
using UnityEngine;

public class TGBlockDisappear : MonoBehaviour {

	public void AnimationComplete()
	{
		GameObject.Destroy (this.gameObject);
	}
}
