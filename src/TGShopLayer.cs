/*
 * Runs the shop panel: a snapping carousel for choosing and buying characters with coins, buttons
 * for coin packs and ad removal, and a dispatcher that sends item ids to the billing helper. The
 * static Instance points to the most recently awakened panel. UpdateButtons is the central
 * refresh: it reads the carousel's tarIndex and the unlock and selection flags stored in
 * PlayerPrefs, then sets the title, arrows and buy label. It also tells the game controller to
 * update the shown character. BuyButtonTapped writes those flags and coins, while purchase buttons
 * in the editor grant rewards directly and elsewhere open a loading window.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean;
using DG.Tweening;

public class TGShopLayer : MonoBehaviour
{
	public Text titleText;
	public Text buyText;
    public Button buyCharButton;
    public Button nextButton;
    public Button previousButton;
    public ScrollRectSnap rect;

    public Transform noadsTransform;
    public Transform restoreTransform;
    public Transform noadsDoneTransform;

    public Text coin1Text;
    public Text coin2Text;
    public Text noadsText;
    public Text coin1PriceText;
    public Text coin2PriceText;
    public Text noadsPriceText;
    public Transform fireworkPrefab;
  
    /// <summary>
    /// Loading window returned by the purchase buttons outside the editor.
    /// </summary>
    Transform loading;
    /// <summary>
    /// Set to false by each purchase button.
    /// </summary>
    bool isRestoring;

    private static TGShopLayer _instance = null;
    public static TGShopLayer Instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    void Awake()
    {
        // Each new panel replaces the static reference, so Instance always points to the latest
        // one awakened.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Refreshes the ad-removal section from the stored flag when the panel starts.
        UpdateBuyOthersPrices();
        UpdateNoadsState();
    }

    // Update is called once per frame
    void Update()
    {
    }

    // 选择新英雄
    public void REC_ScrollRectChangeToIndex(int index)
    {
       // The index argument is ignored; the refresh reads rect.tarIndex instead.
       UpdateButtons();
    }

	public void NextButtonTapped ()
	{

		// Moves the carousel first, so the refresh that follows reads the new index.
		rect.MoveNext ();
        UpdateButtons();
	}

	public void PreviousButtonTapped ()
	{

		rect.MovePrevious ();
        UpdateButtons();
	}

    public void RestoreButtonTapped ()
    {
        
    }

    // 更新英雄可选状态
    public void UpdateButtons ()
	{
        // Title is the localized name of the character at the carousel's target index.
        titleText.text = LeanLocalization.GetTranslationText(TGLogicManager.Instance.charInfos[rect.tarIndex]._name);

        // Hides the previous arrow at the first character and the next arrow at the last, so the
        // index stays within charInfos.
        if (rect.tarIndex == 0)
        {
			previousButton.gameObject.SetActive (false);
		} else
        {
			previousButton.gameObject.SetActive (true);
		}

		if (rect.tarIndex == TGLogicManager.Instance.charInfos.Count - 1)
        {
            nextButton.gameObject.SetActive(false);
		} else
        {
            nextButton.gameObject.SetActive(true);
		}

        // The unlock flag is stored under the unlock key combined with the index, where 1 means
        // unlocked. Index 0 counts as unlocked even without a stored flag.
        int characterUnLocked = PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + rect.tarIndex, 0);
        bool isUnlock = false;

        if (characterUnLocked == 1 || rect.tarIndex == 0)
        {
            isUnlock = true;
        } else
        {
            isUnlock = false;
        }


        // Button and its img child are reset to active first, since the branches below turn them
        // off only for some states.
        buyCharButton.interactable = true;
        buyCharButton.transform.FindChild("img").gameObject.SetActive(true);
		// Three label states. The selected character gets SELECTED, a disabled button and a
		// 455-wide label. An unlocked one gets SELECT and the wide label. A locked one shows its
		// cost in a 333-wide label beside the visible img child.
		if (rect.tarIndex == PlayerPrefs.GetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX, 0)) {	
            buyText.text = LeanLocalization.GetTranslationText("SELECTED");
			buyCharButton.interactable = false;
			buyCharButton.transform.FindChild("img").gameObject.SetActive(false);
			buyText.GetComponent<RectTransform>().sizeDelta = new Vector2(455, 151);
        } else if (isUnlock == true) {

            buyText.text = LeanLocalization.GetTranslationText("SELECT");
			buyCharButton.transform.FindChild("img").gameObject.SetActive(false);
			buyText.GetComponent<RectTransform>().sizeDelta = new Vector2(455, 151);

		}  else {
			buyText.GetComponent<RectTransform>().sizeDelta = new Vector2(333, 151);
			buyText.text = TGLogicManager.Instance.charInfos[rect.tarIndex]._cost + string.Empty;
		}

        // Keeps the controller's shown character in step with the carousel after every refresh.
        TGGameController.GetInstance().UpdateCharacter();
	}

	public void BuyButtonTapped ()
	{

        // Here unlock depends only on the stored flag; unlike UpdateButtons, index 0 is not
        // treated as unlocked.
        bool isUnlock = false;

        int characterUnLocked = PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + rect.tarIndex, 0);

        if (characterUnLocked == 1)
        {
            isUnlock = true;
        } else
        {
            isUnlock = false;
        }

		int cost = TGLogicManager.Instance.charInfos [rect.tarIndex]._cost;
		int coins = PlayerPrefs.GetInt (TGLogicManager.USER_COINS, 0);
		// An unlocked character is only selected. A locked one is bought when coins cover the
		// cost; otherwise a prompt opens.
		if (isUnlock) {
            PlayerPrefs.SetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX, rect.tarIndex);
			UpdateButtons ();
		} else if (coins >= cost) {
            // Example: 500 coins and a cost of 300 leave 200 stored. The character is then marked
            // selected and unlocked, and coinsChanged is posted.
            PlayerPrefs.SetInt (TGLogicManager.USER_COINS, coins - cost);
            PlayerPrefs.SetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX, rect.tarIndex);
            PlayerPrefs.SetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + rect.tarIndex, 1);
            NotificationCenter.DefaultCenter.PostNotification(this, "coinsChanged");

            // Tints the bought carousel entry opaque white and punch-scales it as purchase
            // feedback.
            TGGameController.GetInstance().shopScrollRect.scroll.content.GetChild(rect.tarIndex).GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.3f);
            TGGameController.GetInstance().shopScrollRect.scroll.content.GetChild(rect.tarIndex).DOPunchScale(new Vector3(1.2f, 1.2f, 1), 0.6f, 10, 1.0f);

            // After the flags are saved, the refresh turns the label to SELECTED.
            UpdateButtons();
            ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.buyDoneClip, transform.position, 0.3f);

            // The firework is parented to the panel at (11, 220) and destroyed one second later by
            // a DOTween sequence.
            Transform fire = Instantiate(fireworkPrefab);
            fire.parent = transform;
            fire.localPosition = new Vector3(11, 220, 0);

            Sequence s = DOTween.Sequence();
            s.AppendInterval(1.0f);
            s.AppendCallback(delegate {
                Destroy(fire.gameObject);
            });
        } else {

            // The confirm callback gets true when the player accepts, which opens the coins shop
            // through the windows helper.
            ROWindowsHelper.getInstance().PopConfirmWindowNoCoins(string.Empty, LeanLocalization.GetTranslationText("COINS_NOT_ENOUGH"), true, delegate(bool s) {
                if (s)
                {
                    TGGameController.GetInstance ().windowsHelper.ShowMenuAndLayBlackLayerNoAnimation(TGGameController.GetInstance().coinsShop, 80);

                }
            });
            
		}
	}

    public void BuyNoadsTapped ()
	{

        // In the editor, the no-ads flag is written at once, the panel refreshes and a success
        // window appears. Elsewhere only a loading window is shown.
        if (Application.isEditor)
        {
            string wording = LeanLocalization.GetTranslationText("NOADS_UNLOCK_WORD");
            PlayerPrefs.SetInt(TGLogicManager.USER_NOADS_UNLOCKED, 1);
            UpdateNoadsState();
             ROWindowsHelper.getInstance().PopConfirmWindowBuyDone(LeanLocalization.GetTranslationText("PURCHASE SUCCESS!"), wording, false, delegate(bool done) {

             });
        } else
        {

            isRestoring = false;
            loading = ROWindowsHelper.getInstance().PopLoadingWindow(string.Empty);
		}

	}

    public void UpdateBuyOthersPrices()
	{
	}

    public void Coins1ButtonTapped ()
	{
        isRestoring = false;

        if (Application.isEditor)
        {
            // In the editor, the first coin pack adds 100 coins through the controller and shows a
            // success window; elsewhere it opens a loading window.
            TGGameController.GetInstance().AddCoin(100);

            ROWindowsHelper.getInstance().PopConfirmWindowBuyDone(LeanLocalization.GetTranslationText("PURCHASE SUCCESS!"), LeanLocalization.GetTranslationText("BUY_1_WORD"), false, delegate (bool done) {
          

            });
        } else
        {
            loading = ROWindowsHelper.getInstance().PopLoadingWindow(string.Empty);
		}

	
	}

    public void Coins2ButtonTapped ()
	{

        isRestoring = false;
        // Unlike the first pack, this opens the loading window in every environment.
        loading = ROWindowsHelper.getInstance().PopLoadingWindow(string.Empty);
	}
    	
    public void UpdateNoadsState() {
        // Does nothing when the done marker is unassigned. Otherwise, a stored no-ads flag of 1
        // shows the marker and hides the buy and restore entries; any other value does the
        // reverse.
        if (noadsDoneTransform)
        {
            if (PlayerPrefs.GetInt(TGLogicManager.USER_NOADS_UNLOCKED, 0) == 1)
            {
                noadsDoneTransform.gameObject.SetActive(true);
                noadsTransform.gameObject.SetActive(false);
                restoreTransform.gameObject.SetActive(false);
            }
            else
            {
                noadsDoneTransform.gameObject.SetActive(false);
                noadsTransform.gameObject.SetActive(true);
                restoreTransform.gameObject.SetActive(true);
            }
        }
    }


    public void CloseSelf() {
        // Closes the panel through the controller's windows helper, without animation.
        TGGameController.GetInstance().windowsHelper.DismissMenuAndLayBlackLayerNoAnimation(transform, false);
    }

    public void BuyItemButtonTapped(int id)
    {
        // Ids 0 to 3 each map to one billing product, and other ids do nothing. Ids 0 and 1 ask
        // the shop's CanBuyItem first, id 3 checks a stored string flag, and id 2 goes straight to
        // billing.
        switch (id)
        {
            case 0:
                string message = string.Empty;
                if (AlvaraShop.Instance.CanBuyItem(id, out message) == false)
                {
                    // The already-bought notice is a fixed text chosen by system language, with
                    // one text each for Simplified and Traditional Chinese. English and every
                    // other language share the English text.
                    if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "已购买", false, null, 50, TextAnchor.MiddleCenter);

                    }
                    else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "已購買", false, null, 50, TextAnchor.MiddleCenter);

                    }
                    else if (Application.systemLanguage == SystemLanguage.English)
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "Purchased", false, null, 50, TextAnchor.MiddleCenter);
                    }
                    else
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "Purchased", false, null, 50, TextAnchor.MiddleCenter);
                    }
                }
                else
                {
                    UnityHelper.Unity_Billing("com.alvara.bumphero.item1");

                }
                break;
            case 1:
                string message1 = string.Empty;
                if (AlvaraShop.Instance.CanBuyItem(id, out message1) == false)
                {
                    if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "已购买", false, null, 50, TextAnchor.MiddleCenter);

                    }
                    else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "已購買", false, null, 50, TextAnchor.MiddleCenter);

                    }
                    else if (Application.systemLanguage == SystemLanguage.English)
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "Purchased", false, null, 50, TextAnchor.MiddleCenter);
                    }
                    else
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "Purchased", false, null, 50, TextAnchor.MiddleCenter);
                    }
                }
                else
                {
                    UnityHelper.Unity_Billing("com.alvara.bumphero.item2");

                }
                break;
            case 2:
                UnityHelper.Unity_Billing("com.alvara.bumphero.item3");
                break;
            case 3:

                // Ad removal counts as bought only when the stored string equals "TRUE", compared
                // case-sensitively. Any other value goes on to billing.
                string ReMoveAD = PlayerPrefs.GetString("ReMoveAD");
                if (string.Compare(ReMoveAD, "TRUE") == 0)
                {
                    if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "已购买", false, null, 50, TextAnchor.MiddleCenter);

                    }
                    else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "已購買", false, null, 50, TextAnchor.MiddleCenter);

                    }
                    else if (Application.systemLanguage == SystemLanguage.English)
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "Purchased", false, null, 50, TextAnchor.MiddleCenter);
                    }
                    else
                    {
                        ROWindowsHelper.getInstance().PopConfirmWindowBuyItem(string.Empty, "Purchased", false, null, 50, TextAnchor.MiddleCenter);
                    }
                }
                else
                {
                    UnityHelper.Unity_Billing("com.alvara.bumphero.item4");
                }

                break;
            default:
                break;
        }
    }

    public void UpdateCharacterState()
    {

        // Works on the controller's shop carousel rather than this panel's rect field.
        ScrollRectSnap snap = TGGameController.GetInstance().shopScrollRect;

     
        for (int i = 0; i < snap.scroll.content.childCount; i++)
        {
            // Entries with no stored flag read as 0 and are skipped, keeping their current colour.
            // Unlocked ones fade to opaque white over 0.3 seconds.
            int characterUnLocked = PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + i);

            if (characterUnLocked == 0)
            {
                continue;
            }

            snap.scroll.content.GetChild(i).GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.3f);
        }
    }
}
