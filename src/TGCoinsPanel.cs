/*
 * Shows the stored coin count in the child Text. It subscribes to "coinsChanged" on enable and
 * refreshes once right away, so the label is correct before any notification arrives.
 */
using UnityEngine;
using UnityEngine.UI;
public class TGCoinsPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnEnable() {
		NotificationCenter.DefaultCenter.AddObserver(this, "coinsChanged");
		coinsChanged();
	}

	/// <summary>
	/// Its name matches the notification string registered in OnEnable.
	/// </summary>
	void coinsChanged() {
		Text text = this.GetComponentInChildren<Text>();
		text.text = PlayerPrefs.GetInt(TGLogicManager.USER_COINS, 0) + "";
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}
