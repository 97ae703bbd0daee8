// Stand-in for the ad, billing and channel SDK (UnityHelper, ZSDKAndroidEvent, ZSDK, ZNetwork,
// Logger): each call prints one line and shows nothing. No video is ever cached, and billing
// answers unpaid as the native side would; only a test's own call makes it answer paid.
using System;
using UnityEngine;

public static class UnityHelper
{
	public static event Action<string> CacheVideoEvent;
	public static string Current_ChannelID = "zy003";
	public static string Current_GameID = "1001";
	public static string strVersion = "1.0";
	public static string Current_PlatformType = "JD";
	internal static bool network = true;
	internal static int billingAnswer = 1;

	/// <summary>For tests: whether the device has a network.</summary>
	public static void SetNetworkForTest(bool available) => network = available;
	/// <summary>For tests: the code billing answers with (1 unpaid, 2 paid).</summary>
	public static void SetBillingAnswerForTest(int code) => billingAnswer = code;
	internal static void Restore() { network = true; billingAnswer = 1; CacheVideoEvent = null; }

	static void Print(string call) => Debug.Log("[SDK] " + call);
	public static bool IsNetWork() => network;
	public static void Unity_PopAD() => Print("Unity_PopAD: interstitial");
	public static void Unity_BannerAD() => Print("Unity_BannerAD: banner");
	public static void Unity_CloseBannerAD() => Print("Unity_CloseBannerAD");
	public static void Unity_GetVideoAD()
	{
		Print("Unity_GetVideoAD: no video cached");
		CacheVideoEvent?.Invoke("FALSE");
	}
	public static void Unity_PlayVideoAD(string type) => Print("Unity_PlayVideoAD " + type + ": no video, no reward");
	public static void Unity_Billing(string productId)
	{
		Print("Unity_Billing " + productId + ": answers " + billingAnswer);
		GameObject receiver = GameObject.Find("ZSDKAndroidReceiver");
		if (receiver != null) receiver.SendMessage("BillingCallBack", billingAnswer + "|" + productId);
	}
}

public class ZSDKAndroidEvent
{
	public static ZSDKAndroidEvent Instance = new ZSDKAndroidEvent();
	public bool showAD = true;
	public bool showPop = true;
}

public static class ZSDK
{
	public static void HideAd_Banner() => Debug.Log("[SDK] HideAd_Banner");
}

public class ZNetwork
{
	public static ZNetwork Instance = new ZNetwork();
	public void GetConfig() => Debug.Log("[SDK] GetConfig");
}

public static class Logger
{
	public static void LogError(string message) => Debug.Log(message);
}
