/*
 * Runs in-app purchases. BuyItem sends the product id of the row chosen by ItemID to the billing
 * helper, and the pay callback wired in Start feeds the result string back into BuyItemResult.
 * Only a successful result reaches AddItem, which matches the returned product id against column 2
 * of itemList and grants coins, character unlocks or the ad flag through PlayerPrefs. CanBuyItem
 * reads the same keys to block repeat packs, and PopRandItemPacket uses it to choose which pack to
 * offer.
 */
using UnityEngine;
using Lean;
using DG.Tweening;


public class AlvaraShop : MonoBehaviour {
	//内购数据
	public static string[,] itemList = new string[,]{
		{"0", "新 手 大 礼 包", "com.alvara.bumphero.item1", "1", "50金币+大厨造型解锁"},
		{"1", "全 家 福 大 礼 包", "com.alvara.bumphero.item2", "1", "全部人物造型解锁"},
		{"2","100 金 币","com.alvara.bumphero.item3","0", "购买100金币 2元"},
		{"3", "去广告", "com.alvara.bumphero.item4", "0","去除广告"}
	};

	/// <summary>
	/// Row index into itemList; it must be set before BuyItem is called.
	/// </summary>
	private int _itemID;

	public int ItemID {
		get {
			return _itemID;
		}
		set {
			_itemID = value;
		}
	}

	/// <summary>
	/// Set by the most recent Awake, with no duplicate check, so the last shop to wake wins.
	/// </summary>
	private static AlvaraShop _instance = null;
	
	public static AlvaraShop Instance {
		get {
			return _instance;
		}
		set {
			_instance = value;
		}
	}
	void Awake() {
		_instance = this;
	}
	


	// Use this for initialization
	void Start () {
		// Routes payment results from the receiver into BuyItemResult.
		ZSDKAndroidReceiver.Instance.OnPayCallBack = BuyItemResult;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	#region 购买道具

	public void BuyItem() {

		// Sends the product id from column 2; for example, ItemID 2 sends the third row's id.
		UnityHelper.Unity_Billing(itemList[_itemID,2]);
	}

	/// <summary>
	/// 购买道具结果
	/// </summary>
	/// <param name="ret">返回结果的字符串</param>
	/// <remarks>0：取消支付 1：支付未成功 2：支付成功</remarks>
	public void BuyItemResult(string ret) {
		// ret is expected as "code|productId". A string without '|' makes parameters[1] throw
		// IndexOutOfRangeException, and a non-numeric code makes int.Parse throw FormatException.
		string[] parameters = ret.Split(new char[] { '|' });
		int paymentType = int.Parse(parameters[0]);
		string productId = parameters[1];

		
		// Only code 2 grants anything; 0, 1, 3 and any other value are ignored.
		switch(paymentType) {
		case 0:
			break;
		case 1:
			break;
		case 2:
			AddItem(productId);
			break;
		case 3:
			break;
		}
	}

	#endregion

	#region 添加道具
	/// <summary>
	/// 添加道具
	/// </summary>
	/// <param name="itmeID">购买道具id</param>
	public void AddItem(string itmeID) {
		// Starter pack: adds 50 coins (30 becomes 80) and sets the unlock flag for character index
		// 1. The key is the prefix followed by the index digits.
		if(itmeID == itemList[0,2]) {
			int coinsValue = PlayerPrefs.GetInt(TGLogicManager.USER_COINS, 0);
			PlayerPrefs.SetInt(TGLogicManager.USER_COINS, coinsValue + 50);
			PlayerPrefs.SetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + 1, 1);
			
			// Observers of "coinsChanged", such as TGCoinsPanel, refresh their coin label.
			NotificationCenter.DefaultCenter.PostNotification(this, "coinsChanged");
			
			UpdateCharacterState();
		}
		
		else if(itmeID == itemList[1,2]) {
			// Full pack: writes an unlock flag for every child of the shop scroll content and
			// fades each image to opaque white over 0.3s. The number of unlocks therefore follows
			// the number of shop entries.
			ScrollRectSnap scrollRect = TGGameController.GetInstance().shopScrollRect;
			for(int i = 0; i < scrollRect.scroll.content.childCount; ++i) {
				PlayerPrefs.SetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + i, 1);
				scrollRect.scroll.content.GetChild(i).GetComponent<UnityEngine.UI.Image>().DOColor(new Color(1,1,1,1), 0.3f);
			}
		}
		else if(itmeID == itemList[2,2]) {
			int coinsValue = PlayerPrefs.GetInt(TGLogicManager.USER_COINS, 0);
			PlayerPrefs.SetInt(TGLogicManager.USER_COINS, coinsValue + 100);
			NotificationCenter.DefaultCenter.PostNotification(this, "coinsChanged");
		}
		else if(itmeID == itemList[3,2]) {
			// Stored as a string flag rather than an int.
			PlayerPrefs.SetString("ReMoveAD", "TRUE");
		}
		else if(itmeID == itemList[4,2]) {
			TGGameController.GetInstance().Relife();
		}

    }
	#endregion

    #region 检查购买情况
	/// <summary>
	/// Tints every shop entry with a nonzero unlock flag to full white. A missing key reads as 0,
	/// so entries never set stay locked and keep their current color.
	/// </summary>
	public void UpdateCharacterState() {
		ScrollRectSnap scrollRect = TGGameController.GetInstance().shopScrollRect;
		for(int i = 0; i < scrollRect.scroll.content.childCount; ++i) {
            int unlocked = PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + i);
			if(unlocked == 0)
				continue;
			scrollRect.scroll.content.GetChild(i).GetComponent<UnityEngine.UI.Image>().DOColor(new Color(1,1,1,1), 0.3f);	
		}
	
	}
	
	/// <summary>
	/// Returns false with a message when a pack was already granted. Ids not handled here, such as
	/// 2, always return true with an empty msg.
	/// </summary>
	public bool CanBuyItem(int itemID, out string msg) {
		bool canBuy = true;
		msg = string.Empty;

		if(itemID == 0) {
			if(PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + 1, 0) == 1) {
				canBuy = false;
				msg = "您已购买新手大礼包，不可重复购买";
			}
		}
		else if(itemID == 1) {
			// canNot stays true only when every entry is unlocked. With 5 entries and 4 unlocked,
			// canBuy is true; with an empty scroll, canNot stays true and the pack cannot be
			// bought. msg is always filled but only matters when canBuy is false.
			bool canNot = true;
			ScrollRectSnap scrollRect = TGGameController.GetInstance().shopScrollRect;
			for(int i = 0; i < scrollRect.scroll.content.childCount; ++i) {
				int unlocked = PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + i, 0);
				if(unlocked == 1)
				    continue;
				
				canNot = false;
			}
			msg = "您已购买全家福大礼包，不可重复购买";
			canBuy = !canNot;
		}
		else if(itemID == 3) {
			if(PlayerPrefs.GetInt(TGLogicManager.USER_NOADS_UNLOCKED + 1, 0) == 1) {
				canBuy = false;
				msg = "您已购买新手大礼包，不可重复购买";
			}
		}
		return canBuy;
	}
	#endregion

	#region 弹出任意购买

	/// <summary>
	/// Offers one of the two packs, choosing at random which to try first and falling back to the
	/// other if the first is owned. It shows nothing when showPop is false or both packs are owned.
	/// </summary>
	public void PopRandItemPacket() {
		if (!ZSDKAndroidEvent.Instance.showPop)
			return;
		
		// The int overload excludes the max, so rand is 0 or 1.
		int rand = Random.Range(0,2);
		if(rand == 0) {
			string msg;
			if(AlvaraShop.Instance.CanBuyItem(0, out msg))
				TGGameController.GetInstance().ShowBuyItem(0);
			else if(AlvaraShop.Instance.CanBuyItem(1, out msg))
				TGGameController.GetInstance().ShowBuyItem(1);
				
		}
		else {
			string msg;
			if(AlvaraShop.Instance.CanBuyItem(1, out msg))
				TGGameController.GetInstance().ShowBuyItem(1);
			else if(AlvaraShop.Instance.CanBuyItem(0, out msg))
				TGGameController.GetInstance().ShowBuyItem(0);
		}
	}

   #endregion 
}
