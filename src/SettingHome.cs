/*
 * Shows the about and more objects only when the current channel ID is zy003, and hides them for
 * every other channel.
 */
using UnityEngine;

public class SettingHome : MonoBehaviour {
	public GameObject about;
	public GameObject more;



	// Use this for initialization
	void Start () {
		if (UnityHelper.Current_ChannelID == "zy003")
		{
			about.SetActive(true);
			more.SetActive(true);
		}
		else
		{
			about.SetActive(false);
			more.SetActive(false);
			
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
