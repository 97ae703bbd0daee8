/*
 * Shows and hides UI windows over a dimming overlay, and creates confirm and loading popups from
 * prefabs. Each show call creates an overlay one sorting step below the window's canvas and pushes
 * it onto a shared list. Each dismiss pops the most recently pushed overlay, so shows and
 * dismisses must nest last-in-first-out. The animated dismiss ends by calling the plain dismiss.
 * Other code reaches the helper through getInstance, which returns the instance whose Awake ran
 * last and is null before any Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class ROWindowsHelper : MonoBehaviour {

	#region public var
	public Transform blackLayerPrefab;
	/// <summary>
	/// Overlays in the order they were created; the last entry is the one DismissLastBlackLayer
	/// removes.
	/// </summary>
	private List<Transform>blackLayers=new List<Transform>();
	public Transform confirmWindowPrefab;
	public Transform loadingWindowPrefab;
    public Transform confirmWindowPrefab_buyItem;
    public Transform confirmWindowPrefab_noCoins;
    public Transform confirmWindowPrefab_buyDone;
    public Transform confirmWindowPrefab_Fever;

	#endregion

	#region private var
	private static ROWindowsHelper me;
	#endregion

	public static ROWindowsHelper getInstance()
	{
		return ROWindowsHelper.me;
	}
	
	void Awake()
	{
		ROWindowsHelper.me = this;
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ShowMenuAndLayBlackLayerWithAnimation(Transform menu,int sortingOrder,bool isIndependentUpdate = false)
	{
		// Starting from alpha 0 makes the 0.2 s fade run from invisible to opaque. With
		// isIndependentUpdate set, these tweens use unscaled time, so they keep running while
		// Time.timeScale is 0.
		menu.GetComponent<CanvasGroup> ().alpha = 0;
		menu.GetComponent<CanvasGroup> ().DOFade (1, 0.2f).SetUpdate (isIndependentUpdate);
		// The resting scale must be set before DOScale(...).From() below, because From takes the
		// current scale as the end value and animates up to it from 0.
		if (menu.GetComponent<ROLayoutAdjuster> ())
		{
			ROHelper.ScaleByScreenRatio(menu);
		} else {
			menu.transform.localScale = Vector3.one;
		}
		menu.transform.DOShakeRotation (0.8f, 30, 5, 30).SetEase (Ease.Linear).SetUpdate (isIndependentUpdate);
		menu.transform.DOScale (0, 0.5f).From ().SetEase (Ease.OutElastic).SetUpdate (isIndependentUpdate);
		menu.gameObject.SetActive (true);
		// The overlay goes one order under the menu: sortingOrder 30 puts the menu at 30 and the
		// overlay at 29. The overlay is parented to this helper, not to the menu.
		ROWindowsHelper.getInstance ().ShowBlackLayer (this.transform, sortingOrder - 1);
		var canvas = menu.GetComponent<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingOrder = sortingOrder;
	}

	public void DismissMenuAndLayBlackLayerWithAnimation(Transform menu,bool remove = false,bool isIndependentUpdate = false)
	{
		menu.GetComponent<CanvasGroup> ().DOFade (0, 0.2f).SetUpdate (isIndependentUpdate);
		// Fades out over 0.2 s while scaling up to 2 over 0.5 s. Only when the scale tween
		// completes is the overlay popped and the menu hidden or destroyed, so the menu stays
		// active during the animation.
		menu.transform.DOScale (2, 0.5f).SetEase (Ease.OutElastic).SetUpdate (isIndependentUpdate).OnComplete (() => {
			DismissMenuAndLayBlackLayerNoAnimation(menu,remove);
		});
	}

	public void ShowMenuAndLayBlackLayerNoAnimation(Transform menu,int sortingOrder = 30)
	{
		menu.gameObject.SetActive (true);
		ROWindowsHelper.getInstance ().ShowBlackLayer(this.transform,sortingOrder - 1);
		Canvas canvas = menu.GetComponent<Canvas> ();
		canvas.overrideSorting = true;
		canvas.sortingOrder = sortingOrder;
	}

	public void DismissMenuAndLayBlackLayerNoAnimation(Transform menu,bool remove = false)
	{
		// Pops whichever overlay was added last, not one tied to this menu. The overlay still
		// fades out over 0.3 s, even on this unanimated path.
		DismissLastBlackLayer(true);
		Canvas canvas = menu.GetComponent<Canvas>();
		canvas.overrideSorting = false;
		// remove destroys the menu; otherwise it is only deactivated, so it can be shown again.
		if (remove)
			GameObject.Destroy (menu.gameObject);
		else
			menu.gameObject.SetActive (false);
	}

	public Transform ShowBlackLayer(Transform parent,int sortingOrder,bool animated = true,float alpha = 0.7f)
	{
		// Every call creates a new overlay even if one is already showing, so repeated shows stack
		// overlays that each need their own dismiss.
		Transform blackLayer = Instantiate<Transform> (blackLayerPrefab);
		blackLayer.SetParent (parent);
		Canvas canvas = blackLayer.GetComponent<Canvas> ();
		canvas.overrideSorting = true;
		canvas.sortingOrder = sortingOrder;
		RectTransform rectTransform = blackLayer.GetComponent<RectTransform> ();
		// The overlay gets a fixed size of 1242 by 2280. It is centred by placing it at half the
		// parent's sizeDelta, so the parent must have a RectTransform.
		rectTransform.sizeDelta = new Vector2 (1242, 2280);
		rectTransform.anchoredPosition = parent.GetComponent<RectTransform>().sizeDelta / 2;
		Image image = blackLayer.GetComponent<Image> ();
		blackLayers.Add (blackLayer);

		blackLayer.localScale = new Vector3(1.06f,1.06f,1);
		// The alpha argument is used only here; an unanimated overlay keeps the alpha of its
		// prefab image.
		if (animated)
		{
			ROHelper.SetGraphicAlpha (image, 0);
			image.DOFade (alpha, 0.3f).SetEase (Ease.Linear).SetUpdate (true);
		}
		return blackLayer;
	}

	public void DismissLastBlackLayer(bool animated=true)
	{
		if (blackLayers.Count > 0)
		{
			var bl = blackLayers[blackLayers.Count - 1];
			// The entry leaves the list at once, before its fade ends, so a following call targets
			// the next overlay down.
			blackLayers.Remove(bl);
			if(animated)
			{
				var image = bl.GetComponent<Image>();
				image.DOFade(0,0.3f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(()=>{
					GameObject.Destroy(bl.gameObject);
				});
			}else
			{
				GameObject.Destroy(bl.gameObject);
			}
		}else
		{
			// An empty list is not an error: the call only logs and returns.
			print("no black layer to dismiss");
		}
	}

	public void PopConfirmWindow(string title,string content,bool canCancel,System.Action<bool> callback,int layerOrder = 50,TextAnchor align = TextAnchor.MiddleCenter)
	{
        // Each confirm variant follows the same steps and differs only in prefab, layer order and
        // the boolean passed to ROConfirmController. The window is parented under this helper and
        // its local scale is reset to 1, because SetParent keeps world scale by default.
        Transform cwt = GameObject.Instantiate<Transform> (confirmWindowPrefab);
		cwt.gameObject.SetActive(true);
		cwt.SetParent (this.transform);
		cwt.localScale = new Vector3(1,1,1);
		ROConfirmController cwc= cwt.GetComponent<ROConfirmController> ();
        cwc.PopConfirmWindow(title, content, canCancel, callback, layerOrder, true, align);
        // Plays the appear clip held by the game camera, at this helper's position and volume 0.3.
        ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.appearClip, this.transform.position, 0.3f);
	}

    public void PopConfirmWindowBuyItem(string title, string content, bool canCancel, System.Action<bool> callback, int layerOrder = 50, TextAnchor align = TextAnchor.MiddleCenter)
    {
        Transform cwt = GameObject.Instantiate<Transform>(confirmWindowPrefab_buyItem);
        cwt.gameObject.SetActive(true);
        cwt.SetParent(this.transform);
        cwt.localScale = new Vector3(1, 1, 1);
        ROConfirmController cwc = cwt.GetComponent<ROConfirmController>();
        cwc.PopConfirmWindow(title, content, canCancel, callback, layerOrder, true, align);
        ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.appearClip, this.transform.position, 0.3f);
    }

    public void PopConfirmWindowNoCoins(string title, string content, bool canCancel, System.Action<bool> callback)
    {
        Transform cwt = GameObject.Instantiate<Transform>(confirmWindowPrefab_noCoins);
        cwt.gameObject.SetActive(true);
        cwt.SetParent(this.transform);
        cwt.localScale = new Vector3(1, 1, 1);
        ROConfirmController cwc = cwt.GetComponent<ROConfirmController>();
        // Uses a fixed layer order of 50 and passes false as the sixth argument, where the general
        // PopConfirmWindow passes true.
        cwc.PopConfirmWindow(title, content, canCancel, callback, 50, false, TextAnchor.MiddleCenter);
        ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.appearClip, this.transform.position, 0.3f);
    }

    public void PopConfirmWindowBuyDone(string title, string content, bool canCancel, System.Action<bool> callback)
    {
        Transform cwt = GameObject.Instantiate<Transform>(confirmWindowPrefab_buyDone);
        cwt.gameObject.SetActive(true);
        cwt.SetParent(this.transform);
        cwt.localScale = new Vector3(1, 1, 1);
        ROConfirmController cwc = cwt.GetComponent<ROConfirmController>();
        // Uses layer order 90 rather than the default 50.
        cwc.PopConfirmWindow(title, content, canCancel, callback, 90, true, TextAnchor.MiddleCenter);
        ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.appearClip, this.transform.position, 0.3f);
    }

    public void PopConfirmWindowFever(string title, string content, bool canCancel, System.Action<bool> callback)
    {
        Transform cwt = GameObject.Instantiate<Transform>(confirmWindowPrefab_Fever);
        cwt.gameObject.SetActive(true);
        cwt.SetParent(this.transform);
        cwt.localScale = new Vector3(1, 1, 1);
        ROConfirmController cwc = cwt.GetComponent<ROConfirmController>();
        // Uses layer order 150, the highest of these popups, and passes false as the sixth
        // argument.
        cwc.PopConfirmWindow(title, content, canCancel, callback, 150, false, TextAnchor.MiddleCenter);
        ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.appearClip, this.transform.position, 0.3f);
    }

	public Transform PopLoadingWindow(string title)
	{
		Transform loading = GameObject.Instantiate<Transform> (loadingWindowPrefab);
		Text text = loading.GetComponentInChildren<Text> ();
		// An empty title keeps the prefab's text. title must not be null, because its Length is
		// read.
		if (text && title.Length > 0) {
			text.text = title;
		}
		loading.gameObject.SetActive (true);
		loading.SetParent (this.transform);
		loading.localScale = new Vector3 (1, 1, 1);
		var sr = loading.GetComponentInChildren<SpriteRenderer> ();
		// The child SpriteRenderer is drawn at order 51; the next call sets the canvas and overlay
		// orders.
		sr.sortingOrder = 51;
		// Shown without animation at order 150, with its overlay at 149. The returned transform is
		// what DismissMenuAndLayBlackLayerNoAnimation needs to hide it and pop that overlay.
		ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerNoAnimation (loading,150);
        return loading;
	}
}
