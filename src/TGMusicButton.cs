/*
 * Music toggle button. ButtonTapped flips USER_MUSIC_OFF in PlayerPrefs between 0 and 1.
 * MusicSettingChanged then dims the image to 0.6 alpha when music is off and asks the game
 * controller to apply the sound and music settings.
 */
using UnityEngine;
using DG.Tweening;
using Lean;

public class TGMusicButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
		MusicSettingChanged();
	}

	public void MusicSettingChanged() {
		
		int gameMusicOff = PlayerPrefs.GetInt(TGLogicManager.USER_MUSIC_OFF, 0);
		
		Color c = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		
		// Any value other than 1, including the missing-key default 0, counts as music on.
		if(gameMusicOff != 1) {
			GetComponent<UnityEngine.UI.Image>().color = c;
		}
		else {
			c.a = 0.6f;
			GetComponent<UnityEngine.UI.Image>().color = c;
		}

		TGGameController.GetInstance().UpdateSoundAndMusic();
	}

	public void ButtonTapped() {
		int gameMusicOff = PlayerPrefs.GetInt(TGLogicManager.USER_MUSIC_OFF, 0);
		
		// Any value other than 1 becomes 1, so a stored 2 flips to off.
		if(gameMusicOff != 1)
			gameMusicOff = 1;
		else
			gameMusicOff = 0;
		
		PlayerPrefs.SetInt(TGLogicManager.USER_MUSIC_OFF, gameMusicOff);
		
		MusicSettingChanged();
	}
}
