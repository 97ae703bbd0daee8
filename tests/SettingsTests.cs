/*
 * Covers the settings toggles, the about panel, the gold gift lock, recording, the exit prompt, ad
 * pacing, banner time and scenery layout. Several tests read ZSwitch's state directly or through
 * Field and SetField. The ad tests depend on the local clock, and one of them sets TZ to fix the
 * local hour.
 */
using System;
using System.Collections;
using System.Linq;
using TorsaVo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>Settings, gold gift, recording, exit prompt, ads, scenery.</summary>
public class SettingsTests
{
	/// <summary>
	/// Sound off stores 1, dims its button to alpha 0.6 and mutes the listener. Music off stores 1
	/// and silences the music source. Sound back on restores the button's alpha to 1. After a
	/// replay the music stays silent, so the setting is read back from preferences.
	/// </summary>
	[Fact]
	public void SoundAndMusicSwitchAndPersist()
	{
		Scene("game");
		Wait(0.5f);
		Tap("Game", "SettingButtonTapped");
		Wait(1);
		Tap("UI/SettingsLayer/SoundButton", "ButtonTapped");
		Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_SOUND_OFF));
		Assert.Equal(0.6f, Find("UI/SettingsLayer/SoundButton").GetComponent<Image>().color.a, 3);
		Assert.Equal(0, AudioListener.volume);
		Tap("UI/SettingsLayer/MusicButton", "ButtonTapped");
		Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_MUSIC_OFF));
		Assert.Equal(0, Game.musicSource.volume);
		Tap("UI/SettingsLayer/SoundButton", "ButtonTapped");
		Assert.Equal(2, AudioListener.volume);
		Assert.Equal(1, Find("UI/SettingsLayer/SoundButton").GetComponent<Image>().color.a);
		Tap("Game", "ReplayButtonTapped");
		Wait(0.6f);
		Assert.Equal(0, Game.musicSource.volume);
	}

	/// <summary>
	/// The Weibo button shows only for Chinese. How-to-play opens a left-aligned, multi-line window
	/// without marking the tutorial as shown. The social buttons only log their address through the
	/// Application stub, which the captured output checks.
	/// </summary>
	[Fact]
	public void AboutShowsWeiboForChineseAndHowToPlayAndSocialLinks()
	{
		Scene("game", SystemLanguage.ChineseSimplified);
		Wait(0.5f);
		Tap("Game", "AboutUsButtonTapped");
		Assert.True(Game.weiboButton.gameObject.activeSelf);
		Scene("game");
		Wait(0.5f);
		Tap("Game", "AboutUsButtonTapped");
		Assert.False(Game.weiboButton.gameObject.activeSelf);
		Tap("Game", "AboutUsButtonCloseTapped");
		Tap("Game", "HowToPlayTapped");
		Assert.Equal("HOW TO PLAY", Text("UI/ConfirmWindow(Clone)/Title"));
		Assert.Contains("\n", Text("UI/ConfirmWindow(Clone)/Content"));
		Assert.Equal(TextAnchor.MiddleLeft, Find("UI/ConfirmWindow(Clone)/Content").GetComponent<Text>().alignment);
		Assert.Equal(0, PlayerPrefs.GetInt("TUT_SHOWN"));
		Assert.Contains("OpenURL https://www.facebook.com/examplepublisher", Output(() => Tap("Game", "FacebookButtonTapped")));
		Assert.Contains("OpenURL http://weibo.com/", Output(() => Tap("Game", "WeiboButtonTapped")));
	}

	/// <summary>
	/// From 1 coin the gift gives 5 or 10. A second claim within the minute gives nothing and shows
	/// another message, and the button stays darkened (red 0.2). After 59.5 s more it turns white
	/// and pays again.
	/// </summary>
	[Fact]
	public void GoldGiftGivesFiveOrTenCoinsThenLocksForAMinute()
	{
		Scene("game", SystemLanguage.English, 1, (TGLogicManager.USER_COINS, 1));
		Wait(0.5f);
		Tap("Game", "GoldGiftButtonClick");
		Assert.Contains(Coins, new[] { 6, 11 });
		Assert.Equal("获得" + (Coins - 1) + "金币", Text("UI/ConfirmWindowBuyItem(Clone)/Content"));
		Tap("UI/ConfirmWindowBuyItem(Clone)", "OkButtonTapped");
		Wait(0.6f);
		int coins = Coins;
		Tap("Game", "GoldGiftButtonClick");
		Assert.Equal(coins, Coins);
		Assert.Equal("观看视频，可获得礼包", Text("UI/ConfirmWindowBuyItem(Clone)/Content"));
		Tap("Game", "ReplayButtonTapped");
		Wait(0.6f);
		Assert.Equal(0.2f, Game.GoldGiftButton.GetComponent<Image>().color.r, 3);
		Wait(59.5f);
		Assert.Equal(Color.white, Game.GoldGiftButton.GetComponent<Image>().color);
		Tap("Game", "GoldGiftButtonClick");
		Assert.True(Coins > coins);
		Wait(60.1f);
	}

	/// <summary>
	/// The record flag toggles between 1 and 0. With it on, the first hop shows the record-start
	/// window, which has closed 2.5 s later. With it off, ShowRecordButtonTapped opens no window.
	/// </summary>
	[Fact]
	public void RecordingFlagTogglesAndARecordedRunOpensTheRecordWindow()
	{
		Scene("game");
		Wait(0.5f);
		Tap("Game", "RecordButtonTapped");
		Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_SHOULD_RECORD));
		Hop();
		Assert.Equal("Start to Record\nGet ready!", Text("UI/LoadingWindow(Clone)/Text"));
		Wait(2.5f);
		Assert.False(Shown("UI/LoadingWindow(Clone)"));
		Tap("Game", "RecordButtonTapped");
		Assert.Equal(0, PlayerPrefs.GetInt(TGLogicManager.USER_SHOULD_RECORD));
		Tap("Game", "ShowRecordButtonTapped");
		Assert.False(Shown("UI/ConfirmWindow(Clone)"));
	}

	/// <summary>
	/// "show" pauses time and opens the exit window 0.5 s later, with Chinese text for Chinese.
	/// Cancel resumes without quitting, "hide_cancel" sets enableExit, and "hide_quit" quits. In
	/// English the OK button also quits.
	/// </summary>
	[Fact]
	public void ExitPromptPausesAndItsAnswersQuitOrResume()
	{
		Scene("game", SystemLanguage.ChineseSimplified);
		Wait(0.5f);
		Tap("ZSDKAndroidReceiver", "Unity_ExitAppCallBack", "show");
		Assert.Equal(0, Time.timeScale);
		Wait(0.5f);
		Assert.Equal("退出游戏？", Text("UI/ConfirmWindow(Clone)/Content"));
		Tap("UI/ConfirmWindow(Clone)", "CancelButtonTapped");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Engine.QuitRequested);
		Tap("ZSDKAndroidReceiver", "Unity_ExitAppCallBack", "hide_cancel");
		Assert.True(ZSwitch.Instance.enableExit);
		Tap("ZSDKAndroidReceiver", "Unity_ExitAppCallBack", "hide_quit");
		Assert.True(Engine.QuitRequested);
		Scene("game");
		Wait(0.5f);
		Tap("ZSDKAndroidReceiver", "Unity_ExitAppCallBack", "show");
		Wait(0.5f);
		Assert.Equal("Exit Game？", Text("UI/ConfirmWindow(Clone)/Content"));
		Tap("UI/ConfirmWindow(Clone)", "OkButtonTapped");
		Assert.True(Engine.QuitRequested);
	}

	/// <summary>
	/// The preferences are seeded with an old date and 7 interstitials, and start-up resets the
	/// count to 0 and stores today's date. The banner is allowed only in the hours 7–10, 13–15 and
	/// 18–21. Over 30 game-overs, the first ad falls within calls 1 to 10 and then every fifth
	/// call. Without video the revive button greys to red 0.4.
	/// </summary>
	[Fact]
	public void AdsArePacedAndTheRelifeButtonGreysWithoutVideo()
	{
		Scene("game", SystemLanguage.English, 1, ("bumphero_show_ad_data", "20000101"), ("bumphero_show_interstitial_times", 7));
		Wait(0.5f);
		Assert.Equal(0, PlayerPrefs.GetInt("bumphero_show_interstitial_times"));
		Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), PlayerPrefs.GetString("bumphero_show_ad_data"));
		int hour = DateTime.Now.Hour;
		bool inSlot = hour >= 7 && hour <= 10 || hour >= 13 && hour <= 15 || hour >= 18 && hour <= 21;
		Assert.Equal(inSlot, ZSwitch.Instance.showAd_Banner());
		var pops = Enumerable.Range(1, 30).Where(i => Output(() => ZSwitch.Instance.gameOver()).Contains("Unity_PopAD")).ToList();
		Assert.InRange(pops[0], 1, 10);
		Assert.All(pops.Skip(1), p => Assert.Equal(5, p - pops[pops.IndexOf(p) - 1]));
		Assert.Contains("Unity_PopAD", Output(() => Tap("UI", "AD")));
		Assert.Contains("Unity_BannerAD", Output(() => Tap("UI", "OPEN")));
		Assert.Contains("Unity_CloseBannerAD", Output(() => Tap("UI", "CLOSE")));
		Hop();
		Tap("Game", OffPath());
		Wait(3.5f);
		Assert.Equal(0.4f, Find("UI/ReplayMenu/relifeButton").GetComponent<Image>().color.r, 3);
		Tap("Game", "RelifeCancelButtonTapped");
		Wait(0.6f);
		Assert.Equal(3, Field<ArrayList>(ZSwitch.Instance, "times").Count);
	}

	[Fact]
	public void ABannerEndedTwiceCountsItsTimeOnce()
	{
		// Picks a fixed offset so that local time is 8 o'clock, inside the first banner slot. With
		// UTC hour 18, offset (32−18)%24 = 14 becomes −10, giving Etc/GMT+10, which is UTC−10 and
		// so 8 local. Etc names carry the opposite sign.
		string tz = Environment.GetEnvironmentVariable("TZ");
		int offset = (32 - DateTime.UtcNow.Hour) % 24;
		if (offset > 12) offset -= 24;
		Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
		// Makes DateTime.Now use the new TZ where the runtime reads it. The finally block restores
		// TZ and clears the cache again.
		TimeZoneInfo.ClearCachedData();
		try
		{
			Scene("game");
			Wait(0.5f);
			// The banner is set to have started 2000 s ago. Ending it twice must record 2000
			// seconds once, as "2000/0/0", and the banner must still be allowed.
			SetField(ZSwitch.Instance, "startShowBannerTime", DateTime.Now.AddSeconds(-2000));
			ZSwitch.Instance.endShow_Banner();
			ZSwitch.Instance.endShow_Banner();
			Assert.Equal("2000/0/0", PlayerPrefs.GetString("bumphero_show_ad_banner_time"));
			Assert.True(ZSwitch.Instance.showAd_Banner());
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", tz);
			TimeZoneInfo.ClearCachedData();
		}
	}

	/// <summary>
	/// Clouds drift toward +x. A tile sorts behind the hero standing on it, and the next tile along
	/// sorts behind that one. The camera closes in on the hero within 3 s. The layout spans
	/// 2·orthographicSize in height and that times aspect in width.
	/// </summary>
	[Fact]
	public void ScenerySortsByDepthFollowsTheHeroAndFitsTheCamera()
	{
		Scene("game");
		Wait(3);
		Transform clouds = Find("Game/Smokes").transform;
		Assert.True(clouds.childCount > 0);
		float x = clouds.GetChild(0).position.x;
		Wait(0.1f);
		Assert.True(clouds.GetChild(0).position.x > x);
		for (int i = 0; i < 4; i++) Hop();
		Wait(0.5f);
		Tile under = Game.map.FindTileAt(Game.player.targetPos);
		Assert.True(under.GetComponent<SpriteRenderer>().sortingOrder < Game.player.body.sortingOrder);
		Tile farther = Game.map.FindTileAt(Game.player.targetPos + (Along() == "LeftButtonTapped" ? Vector3.up : Vector3.right));
		Assert.True(farther.GetComponent<SpriteRenderer>().sortingOrder < under.GetComponent<SpriteRenderer>().sortingOrder);
		Vector3 cam = Camera.main.transform.position, hero = Game.player.transform.position;
		Wait(3);
		Assert.True(Vector2.Distance(Camera.main.transform.position, hero) < Vector2.Distance(cam, hero));
		var layout = Find("Game/Layout").GetComponent<tk2dUILayout>();
		Assert.Equal(2 * Camera.main.orthographicSize, layout.bMin.y - layout.bMax.y, 3);
		Assert.Equal(2 * Camera.main.orthographicSize * Camera.main.aspect, layout.bMax.x - layout.bMin.x, 3);
		Tap("Game", "SettingButtonTapped");
		Wait(0.1f);
		Assert.True(Shown("UI/SettingsLayer/AboutButton") && Shown("UI/SettingsLayer/MoreButton"));
	}
}
