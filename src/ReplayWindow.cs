/*
 * Dims or restores a revive button depending on whether a video ad is cached. Enabling subscribes
 * to the cache event and requests a video; disabling unsubscribes. Only TRUE and FALSE change the
 * colour; other values leave it unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplayWindow : MonoBehaviour {
	public GameObject ReLifeButton;


	void OnEnable()
	{
		UnityHelper.CacheVideoEvent += ShowReLifeButton;
		UnityHelper.Unity_GetVideoAD ();//视频缓存
	}
	
	void OnDisable()
	{
		UnityHelper.CacheVideoEvent -= ShowReLifeButton;
		
	}
	
	private void ShowReLifeButton(string strParam)
	{
		if(strParam == "TRUE")
		{
			ReLifeButton.GetComponent<Image>().color = new Color(1,1,1,1);
		}
		if(strParam == "FALSE")
		{
			ReLifeButton.GetComponent<Image>().color = new Color(0.4f,0.4f,0.4f,1);
		}
	}

}
