/*
 * Sound effects toggle button. ButtonTapped flips USER_SOUND_OFF in PlayerPrefs between 0 and 1.
 * SoundSettingChanged then dims the image to 0.6 alpha when sound is off and asks the game
 * controller to apply the sound and music settings.
 */
using UnityEngine;
using DG.Tweening;
using Lean;

public class TGSoundButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
		SoundSettingChanged();
	}

	public void SoundSettingChanged() {

		int gameSoundOff = PlayerPrefs.GetInt(TGLogicManager.USER_SOUND_OFF, 0);
		Color c = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		// Any value other than 1, including the missing-key default 0, counts as sound on.
		if(gameSoundOff != 1) {
			GetComponent<UnityEngine.UI.Image>().color = c;
		}
		else {
			c.a = 0.6f;
			GetComponent<UnityEngine.UI.Image>().color = c;
		}

		TGGameController.GetInstance().UpdateSoundAndMusic();
	}

	public void ButtonTapped() {
		int gameSoundOff = PlayerPrefs.GetInt(TGLogicManager.USER_SOUND_OFF, 0);
		
		// Any value other than 1 becomes 1, so a stored 2 flips to off.
		if(gameSoundOff != 1)
			gameSoundOff = 1;
		else
			gameSoundOff = 0;
		
		PlayerPrefs.SetInt(TGLogicManager.USER_SOUND_OFF, gameSoundOff);
		
		SoundSettingChanged();
	}
}
