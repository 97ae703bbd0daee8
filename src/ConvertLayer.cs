/*
 * Runs a redeem-code window: the buy button checks the network and the code's length, sends the
 * code to a redemption server, and maps the reply's error code to a prompt or, on success, applies
 * the reward to PlayerPrefs. All feedback goes through the one tip label, and each message is
 * followed by a three-second coroutine that restores the default prompt. Calls go ConvertProcess,
 * BeginConvert, SendForCode, ServerChangeWindow, then ToReward and RewardTip.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using MiniJSON;

public class ConvertLayer : MonoBehaviour
{
	//兑换码界面
	public GameObject InputPanel;
	//兑换过后消息的界面
	public GameObject StatePanel;
	//提示的消息
	public Text ConversionCodeTextTip;
	//兑换码的输入框
	public InputField ConversionCodeText; 
	
	/// <summary>
	/// Resets on every show: input panel on, result panel off, black prompt, empty code field.
	/// </summary>
	private void OnEnable ()
	{
		InputPanel.SetActiveRecursively (true);
		StatePanel.SetActiveRecursively (false);
		ConversionCodeTextTip.text = "请输入兑换码：";
		ConversionCodeTextTip.color=new Color (0, 0, 0);
		ConversionCodeText.text = string.Empty;
	}

	//兑换按钮被点击，发送兑换码到服务端
	public void BtnBuy_Click ()
	{
		ConvertProcess ();
	}

	//关闭状态界面，返回输入界面
	public void BtnBack_Click ()
	{
		InputPanel.SetActiveRecursively (true);
		StatePanel.SetActiveRecursively (false);
	}
	
	//退出兑换界面
	public void BtnClose_Click ()
	{
		TGGameController.GetInstance().windowsHelper.DismissMenuAndLayBlackLayerNoAnimation (this.transform, false);
	}
	
	//兑换码处理开始
	public void ConvertProcess ()
	{
		// Offline, no request is built; the network message shows and reverts after three seconds.
		if (UnityHelper.IsNetWork ()) {
			BeginConvert ();
		} else {
			ConversionCodeTextTip.text = "请检查您的网络是否畅通！";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
		}
	}

		
	//开始兑换
	public void BeginConvert ()
	{
		// Emptiness is tested first so it gets its own message; otherwise exactly eight characters
		// are required, e.g. "ABCD1234" passes and "ABC123" fails.
		string ConvertText = ConversionCodeText.text;
		//判断兑换码是否为空
		if (ConvertText==string.Empty) {
			ConversionCodeTextTip.text = "兑换码不能为空!";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
			return;
		}
		//判断兑换码错误
		if (ConvertText.Length != 8) {
			ConversionCodeTextTip.text = "输入的兑换码位数错误！";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
			return;
		}

		string url = "http://redeem.example:18407/redeemCodeCheck?";
		// The code is URL-escaped; playerId is always 1, and channel, version and game IDs come
		// from UnityHelper.
		string m_url = url +
			"redeem=" + WWW.EscapeURL (ConvertText) +
			"&playerId=1" +
			"&channelId=" + UnityHelper.Current_ChannelID +
			"&version=" + UnityHelper.strVersion +
			"&gameId=" + UnityHelper.Current_GameID +
			string.Empty;

		Debug.Log (m_url);
		//开始向服务器发送兑换码检验请求
		StartCoroutine (SendForCode (m_url));
	}

	//向服务器发出请求
	IEnumerator SendForCode (string url)
	{
		WWW www = new WWW (url);
		
		yield return www;
		
		// Any non-null error is reported with the network message, whatever its cause.
		if (www.error != null) {
			Debug.Log (www.text);
			ConversionCodeTextTip.text = "请检查您的网络是否畅通！";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
		} else {
			Debug.Log (www.text);
			ServerChangeWindow (www.text);
		}
	}

	//根据服务器返回的信息提示操作
	public void ServerChangeWindow (string ServerCode)
	{
		// Expects a JSON object whose "error" field is compared as a string; unlisted codes get
		// the generic failure message, while a missing field or non-object reply throws before any
		// branch runs.
		var dict = Json.Deserialize (ServerCode) as Dictionary<string, object>;
		//在这里判断服务器返回的验证码
		//兑换码不存在
		if (dict ["error"].ToString () == "1002") {
			ConversionCodeTextTip.text = "兑换码不存在！";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
		}
		//兑换码已使用
		else if (dict ["error"].ToString () == "1003") {
			ConversionCodeTextTip.text = "兑换码已使用！";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
		}
		//礼包不存在
		else if (dict ["error"].ToString () == "1004") {
			ConversionCodeTextTip.text = "礼包不存在！";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
		}
		//礼包已关闭
		else if (dict ["error"].ToString () == "1005") {
			ConversionCodeTextTip.text = "礼包已关闭，请留意官网！";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
		}		//礼包已过期
		else if (dict ["error"].ToString () == "1006") {
			ConversionCodeTextTip.text = "礼包已经过期！";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
		} 	//兑换码时间未到
		else if (dict ["error"].ToString () == "1007") {
			ConversionCodeTextTip.text = "兑换码还没到使用时间！";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
		} 	//超过兑换次数
		else if (dict ["error"].ToString () == "1011") {
			ConversionCodeTextTip.text = "超出该礼包领取的次数！";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
		} 	//兑换成功
		else if (dict ["error"].ToString () == "0") {
			// Only the first entry of the "data" list is used, and its itemId and value are passed
			// on as strings.
			List<object> m_list = dict ["data"] as List<object>;
			Dictionary<string, object> m_dict = m_list [0] as Dictionary<string, object>;
			ToReward (m_dict ["itemId"].ToString (), m_dict ["value"].ToString ());
		} else {
			ConversionCodeTextTip.text = "未知原因，兑换失败！";
			ConversionCodeTextTip.color=new Color (255, 0, 0);
			StartCoroutine (WaitForSeconds ());
		}
		
		
	}
	
	//时间延时3秒
	IEnumerator WaitForSeconds ()
	{
		// Restores the default prompt three seconds after starting, whichever message preceded it.
		yield return new WaitForSeconds (3.0f);
		ConversionCodeTextTip.text = "请输入兑换码:\n";
		ConversionCodeTextTip.color=new Color (0, 0, 0);
	}

	/// <summary>
	/// Applies the reward to stored PlayerPrefs values by itemId; an unmatched itemId changes
	/// nothing and shows no prompt.
	/// </summary>
	void ToReward (string itemId, string value)
	{
		//发兑换码页面提示的文字（包括解锁人物或是金币数量）
		if (itemId == "coin") {
			int temp_coin = 0;
			// An unparsable value leaves temp_coin at 0, adding nothing; e.g. value "200" with
			// 1000 stored saves 1200.
			int.TryParse (value, out temp_coin);
			int coin = PlayerPrefs.GetInt (TGLogicManager.USER_COINS, 0);
			PlayerPrefs.SetInt (TGLogicManager.USER_COINS, coin + temp_coin);
			NotificationCenter.DefaultCenter.PostNotification (this, "coinsChanged");

			RewardTip ("兑换金币" + value, value);
			//解锁所有人物
		} else if (itemId == "all molding") {
			for (int i = 0; i < TGLogicManager.Instance.charInfos.Count; i++) {
				PlayerPrefs.SetInt (TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + i, 1);
			}
			RewardTip ("解锁全部人物 ", value);
			//解锁大厨额外添加50金币
		} else if (itemId == "molding") {
			// Ignores value: always adds 50 coins and sets the unlock flag at index 1.
			int coin = PlayerPrefs.GetInt (TGLogicManager.USER_COINS, 0);
			PlayerPrefs.SetInt (TGLogicManager.USER_COINS, coin + 50);
			PlayerPrefs.SetInt (TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + 1, 1);
			NotificationCenter.DefaultCenter.PostNotification (this, "coinsChanged");
			
			RewardTip ("50金币+大厨解锁", value);
			//解锁人物
		} else if (itemId == "molding-1") {
			// Sets only the first flag still 0; the last prompt is that character's localized
			// name, or the none-left text when every flag is already set.
			for(int i=0;i<TGLogicManager.Instance.charInfos.Count;i++){
				if(PlayerPrefs.GetInt (TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + i, 0)==0){
					PlayerPrefs.SetInt (TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + i, 1);
					string m_charname =Lean.LeanLocalization.GetTranslationText( TGLogicManager.Instance.charInfos[i]._name );
					RewardTip ("解锁人物:" +m_charname, value);
					break;
				}else{
					RewardTip ("没有可解锁人物了", value);
				}
			}
		}
	}

	//更改状态界面的信息
	public void RewardTip (string tip, string value)
	{
		ConversionCodeTextTip.text = tip;
		ConversionCodeTextTip.color =new Color (255, 0, 0);
		StartCoroutine (WaitForSeconds ());
	}
}
