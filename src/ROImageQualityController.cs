/*
 * At start, on screens at least 1080 pixels wide, switches to quality level 3 without applying
 * expensive changes, unless already there.
 */
using UnityEngine;

public class ROImageQualityController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		print ("quality change is level 2,half res");
		if(Screen.currentResolution.width>=1080 && QualitySettings.GetQualityLevel()!=3)
		{
			QualitySettings.SetQualityLevel(3,false);
			
			print ("quality change to level 3,full res");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
