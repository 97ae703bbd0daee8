/*
 * Shows a startup loading screen: after fixed delays and the splash screen it fades out the logos,
 * loads the "game" scene in the background with activation held, and counts a localized percentage
 * in the label before switching scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class CPreloadScript : MonoBehaviour
{
	public Text text;
	public Image bgImage;
	public CanvasGroup loadingWindow;
	public CanvasGroup logos;
	// Use this for initialization
	void Start ()
	{
		StartCoroutine (LoadScrene ());
	}

	void ChangeQuality ()
	{
	}

	IEnumerator LoadScrene ()
	{
		yield return new WaitForSeconds (3);

		// Polls every 0.1 seconds so counting waits until the splash screen is gone.
		while (Application.isShowingSplashScreen) {
			yield return new WaitForSeconds (0.1f);
		}
		yield return new WaitForSeconds (2);
		logos.DOFade(0,0.4f);

		string loadingText = "LOADING...";
		if (Application.systemLanguage == SystemLanguage.Chinese ||
			Application.systemLanguage == SystemLanguage.ChineseSimplified) {
			loadingText = "读取中...";
		} else if (Application.systemLanguage == SystemLanguage.German) {
			loadingText = "Wird gelesen...";
		} else if (Application.systemLanguage == SystemLanguage.Italian) {
			loadingText = "In carica...";
		} else if (Application.systemLanguage == SystemLanguage.French) {
			loadingText = "Lecture en cours...";
		} else if (Application.systemLanguage == SystemLanguage.Portuguese) {
			loadingText = "Carregando...";
		} else if (Application.systemLanguage == SystemLanguage.Spanish) {
			loadingText = "Leyendo...";
		}

		int displayProgress = 0;
		int toProgress = 0;

		AsyncOperation loading = Application.LoadLevelAsync ("game");
		loading.allowSceneActivation = false;


		// Progress stalls at 0.9 while activation is held, so the loop ends at 80: e.g. progress
		// 0.9 gives toProgress 90, the inner loop counts to 91 one step per frame, then the label
		// jumps to 100%.
		while (displayProgress < 80) {
			toProgress = (int)(loading.progress * 100);
			while (displayProgress <= toProgress) {
				displayProgress++;
				text.text = loadingText + displayProgress + "%";
				yield return new WaitForEndOfFrame ();
			}
			yield return null;
		}
		text.text = loadingText + "100%";
		loading.allowSceneActivation = true;
	}
	// Update is called once per frame
	void Update ()
	{

	}
}
