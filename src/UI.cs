/*
 * Button handlers that forward to UnityHelper's PopAD, BannerAD and CloseBannerAD calls.
 */
using UnityEngine;

public class UI : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void AD() {

		UnityHelper.Unity_PopAD();
	}


	public void OPEN() {
		
		UnityHelper.Unity_BannerAD ();
	}
	
	public void CLOSE() {
		
		UnityHelper.Unity_CloseBannerAD ();
	}
}
