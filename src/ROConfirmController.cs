using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A confirm window made by ROWindowsHelper: a title, a content text, OK and an optional Cancel.
/// Either button closes the window and answers the callback.
/// </summary>
public class ROConfirmController : MonoBehaviour {

	public Text titleText;
	public Text contentText;
	public Transform cancelButton;

	private System.Action<bool> callback;
	private bool animated;

	/// <summary>
	/// Fills and shows the window at layerOrder. An animated window runs on unscaled time, so it
	/// also opens while the game is paused.
	/// </summary>
	public void PopConfirmWindow(string title, string content, bool canCancel, System.Action<bool> callback, int layerOrder, bool animated, TextAnchor align) {
		titleText.text = title;
		contentText.text = content;
		contentText.alignment = align;
		cancelButton.gameObject.SetActive(canCancel);
		this.callback = callback;
		this.animated = animated;
		if (animated) {
			ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerWithAnimation(transform, layerOrder, true);
		}
		else {
			ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation(transform, layerOrder);
		}
	}

	public void OkButtonTapped() {
		Close(true);
	}

	public void CancelButtonTapped() {
		Close(false);
	}

	void Close(bool ret) {
		if (animated) {
			ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerWithAnimation(transform, true, true);
		}
		else {
			ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(transform, true);
		}
		if (callback != null) {
			callback(ret);
		}
	}
}
