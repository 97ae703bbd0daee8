/*
 * Covers the revive-or-end menu, pause, the hero shop and the billing and package flows in the
 * game scene. Each test calls Scene with preference pairs such as starting coins, moves the clock
 * with Wait and sends the named handlers with Tap. It then checks coins, preferences and shown
 * objects. FallAndWaitForMenu and OpenShop are shared step sequences, and the assertions that
 * follow them rely on the time those helpers have already spent. Billing answers arrive
 * synchronously in the captured output, so a purchase's effect can be asserted right after the
 * tap.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>Revive or end, pause, the hero shop, purchases and packages.</summary>
public class MenuTests
{
	/// <summary>
	/// Puts the hero into a fall after one hop and half a second of start-up. The 3.5 s wait is how
	/// long the game takes to show the replay menu after the fall. Callers may run it several times
	/// in a row, as the cancel test does.
	/// </summary>
	static void FallAndWaitForMenu()
	{
		Wait(0.5f);
		Hop();
		Tap("Game", OffPath());
		Wait(3.5f);
		Assert.True(Shown("UI/ReplayMenu"));
	}

	/// <summary>
	/// Works through the revive price with 10 starting coins. The menu asks 2 coins, and paying
	/// leaves 8. A second tap 0.3 s later is not charged again. The countdown shows "1" 2.1 s
	/// later, and the hero stays frozen for about 0.75 s more before moving again on a tile at
	/// height 1. The next fall asks 4, double the last price.
	/// </summary>
	[Fact]
	public void ReviveTakesCoinsDoublesThePriceAndPutsTheHeroBackOnATile()
	{
		Scene("game", SystemLanguage.English, 1, (TGLogicManager.USER_COINS, 10));
		FallAndWaitForMenu();
		Assert.Equal("2", Text("UI/ReplayMenu/buyButton/Text"));
		Tap("Game", "RelifeMenuTappedBuyAndGo");
		Assert.Equal(8, Coins);
		Wait(0.3f);
		Tap("Game", "RelifeMenuTappedBuyAndGo");
		Assert.Equal(8, Coins);
		Wait(2.1f);
		Assert.Equal("1", Find("UI/CountDown(Clone)").GetComponent<Text>().text);
		Wait(0.75f);
		Assert.False(Game.player.canMove);
		Wait(0.85f);
		Assert.True(Game.player.canMove);
		Assert.NotNull(Game.map.FindTileAt(Game.player.isoObject.Position));
		Assert.Equal(1, Game.player.isoObject.Position.z, 2);
		Tap("Game", "PauseButtonTapped");
		Assert.True(Shown("UI/PauseLayer"));
		Tap("Game", "PauseButtonCloseTapped");
		Tap("Game", OffPath());
		Wait(3.5f);
		Assert.Equal("4", Text("UI/ReplayMenu/buyButton/Text"));
	}

	/// <summary>
	/// With 1 coin the 2-coin revive is refused and the coin count is untouched. The no-coins
	/// window appears after a short wait, and its OK button leads on to the coin shop.
	/// </summary>
	[Fact]
	public void ReviveWithTooFewCoinsOffersTheCoinShop()
	{
		Scene("game", SystemLanguage.English, 1, (TGLogicManager.USER_COINS, 1));
		FallAndWaitForMenu();
		Tap("Game", "RelifeMenuTappedBuyAndGo");
		Assert.Equal(1, Coins);
		Wait(0.1f);
		Tap("UI/ConfirmWindowNoCoins(Clone)", "OkButtonTapped");
		Assert.True(Shown("UI/CoinsShop"));
	}

	/// <summary>
	/// The best score is seeded at 2. Ending with a score of 3 raises the stored best to 3, and the
	/// home layer shows it with the "BEST" hint and the new-record label. Ending again with a score
	/// of 1 leaves the best at 3, switches the hint to "SCORE" and shows the best separately. The
	/// home button then loads homeBuilding.
	/// </summary>
	[Fact]
	public void CancelSavesScoreAndBestThenHomeShowsThem()
	{
		Scene("game", SystemLanguage.English, 1, (TGLogicManager.USER_BEST, 2));
		FallAndWaitForMenu();
		Game.currentScore = 3;
		Tap("Game", "RelifeCancelButtonTapped");
		Wait(0.6f);
		Assert.Equal(3, PlayerPrefs.GetInt(TGLogicManager.USER_BEST));
		Assert.Equal("BEST", Text("UI/HomeLayer/ScoreHint"));
		Assert.Equal("3", Text("UI/HomeLayer/Score"));
		Assert.True(Shown("UI/HomeLayer/NewLabel"));
		FallAndWaitForMenu();
		Game.currentScore = 1;
		Tap("Game", "RelifeCancelButtonTapped");
		Wait(0.6f);
		Assert.Equal(3, PlayerPrefs.GetInt(TGLogicManager.USER_BEST));
		Assert.Equal("SCORE", Text("UI/HomeLayer/ScoreHint"));
		Assert.Equal("1", Text("UI/HomeLayer/Score"));
		Assert.Equal("BEST 3", Text("UI/HomeLayer/Top"));
		FallAndWaitForMenu();
		Tap("Game", "HomeButtonTapped");
		Wait(0.1f);
		Assert.Equal("homeBuilding", Engine.LoadedScene);
	}

	/// <summary>
	/// Pauses 40 times. Each pause must stop time (timeScale 0) and each close must restore it to
	/// 1. The 0.6 s wait between rounds lets the game run again. Ads are drawn at random, so about
	/// one in four would give 10 of 40, and the check only asks for a count within 4 to 18.
	/// </summary>
	[Fact]
	public void PauseStopsTimeAndOneInFourAsksForAnAd()
	{
		Scene("game");
		Wait(0.5f);
		int ads = 0;
		for (int i = 0; i < 40; i++)
		{
			ads += Output(() => Tap("Game", "PauseButtonTapped")).Contains("Unity_PopAD") ? 1 : 0;
			Assert.Equal(0, Time.timeScale);
			Assert.True(Shown("UI/PauseLayer"));
			Tap("Game", "PauseButtonCloseTapped");
			Assert.Equal(1, Time.timeScale);
			Wait(0.6f);
		}
		Assert.InRange(ads, 4, 18);
	}

	/// <summary>
	/// The one-second wait lets the shop finish opening before its cards and buttons are read.
	/// </summary>
	static void OpenShop()
	{
		Tap("Game", "ShopButtonTapped");
		Wait(1);
	}

	/// <summary>
	/// Starts with 150 coins. The list holds 17 hero cards: white marks an owned card and black an
	/// unowned one. The second hero costs 100, so buying it leaves 50 coins, unlocks index 1 and
	/// selects it at once. The third hero then cannot be afforded, which opens the no-coins window
	/// and the coin shop. Stepping back twice reaches the first hero, whose button reads "SELECT".
	/// Closing the shop empties the card list.
	/// </summary>
	[Fact]
	public void HeroShopShowsCardsBuysWithCoinsAndSelects()
	{
		Scene("game", SystemLanguage.English, 1, (TGLogicManager.USER_COINS, 150));
		Wait(0.5f);
		OpenShop();
		Transform content = Game.shopScrollRect.scroll.content;
		Assert.Equal(17, content.childCount);
		Assert.Equal(Color.white, content.GetChild(0).GetComponent<Image>().color);
		Assert.Equal(Color.black, content.GetChild(1).GetComponent<Image>().color);
		Assert.Equal("MINION", Text("UI/ShopLayer/Title"));
		Assert.Equal("SELECTED", Text("UI/ShopLayer/BuyButton/Text"));
		Assert.False(Shown("UI/ShopLayer/PreviousButton"));
		Tap("UI/ShopLayer", "NextButtonTapped");
		Wait(1);
		Assert.Equal("CHEF", Text("UI/ShopLayer/Title"));
		Assert.Equal("100", Text("UI/ShopLayer/BuyButton/Text"));
		Tap("UI/ShopLayer", "BuyButtonTapped");
		Wait(0.5f);
		Assert.Equal(50, Coins);
		Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + 1));
		Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX));
		Assert.Equal("SELECTED", Text("UI/ShopLayer/BuyButton/Text"));
		Assert.Equal("hero1_back", Game.player.body.sprite.name);
		Assert.Equal(Color.white, content.GetChild(1).GetComponent<Image>().color);
		Tap("UI/ShopLayer", "NextButtonTapped");
		Wait(1);
		Tap("UI/ShopLayer", "BuyButtonTapped");
		Assert.Equal(50, Coins);
		Wait(0.1f);
		Tap("UI/ConfirmWindowNoCoins(Clone)", "OkButtonTapped");
		Assert.True(Shown("UI/CoinsShop"));
		Tap("UI/CoinsShop", "CloseSelf");
		Assert.False(Shown("UI/CoinsShop"));
		Tap("UI/ShopLayer", "PreviousButtonTapped");
		Wait(1);
		Tap("UI/ShopLayer", "PreviousButtonTapped");
		Wait(1);
		Assert.Equal("SELECT", Text("UI/ShopLayer/BuyButton/Text"));
		Tap("UI/ShopLayer", "BuyButtonTapped");
		Assert.Equal(0, PlayerPrefs.GetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX));
		Tap("Game", "ShopCloseButtonTapped");
		Wait(0.1f);
		Assert.Equal(0, content.childCount);
		Assert.False(Shown("UI/ShopLayer"));
	}

	/// <summary>
	/// Items 0 to 3 go to billing as item1 to item4, and the default billing answer is 1, which
	/// grants nothing. The coins stay 5 and the ad flag stays empty even after a code-2 result
	/// message and an AddItem for the last item. Once hero 1 is owned, item 0 no longer reaches
	/// billing and shows "Purchased" instead. The coins button only opens a loading window.
	/// </summary>
	[Fact]
	public void ShopPurchasesAskBillingWhichAnswersUnpaid()
	{
		Scene("game", SystemLanguage.English, 1, (TGLogicManager.USER_COINS, 5));
		Wait(0.5f);
		OpenShop();
		for (int id = 0; id < 4; id++)
			Assert.Contains("Unity_Billing com.alvara.bumphero.item" + (id + 1) + ": answers 1", Output(() => Tap("UI/ShopLayer", "BuyItemButtonTapped", id)));
		Tap("Game", "BuyItemResult", "2|com.alvara.bumphero.item3");
		Tap("Game", "AddItem", "com.alvara.bumphero.item4");
		Assert.Equal(5, Coins);
		Assert.Equal("", PlayerPrefs.GetString("ReMoveAD"));
		PlayerPrefs.SetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + 1, 1);
		Assert.DoesNotContain("Unity_Billing", Output(() => Tap("UI/ShopLayer", "BuyItemButtonTapped", 0)));
		Assert.Equal("Purchased", Text("UI/ConfirmWindowBuyItem(Clone)/Content"));
		Tap("UI/ShopLayer", "Coins1ButtonTapped");
		Assert.True(Shown("UI/LoadingWindow(Clone)"));
		Assert.Equal(5, Coins);
	}

	/// <summary>
	/// ShowBuyItem shows only the package with the given index and its info text from
	/// AlvaraShop.itemList. Buying sends the package to billing as item(index+1) and closes the
	/// popup. PopRandItemPacket shows package 0 or 1.
	/// </summary>
	[Fact]
	public void PackagePopupShowsThePackageAskedAndBuysThroughBilling()
	{
		Scene("game");
		Wait(0.5f);
		Tap("Game", "ShowBuyItem", 2);
		Wait(0.1f);
		Assert.True(Shown("UI/ItemLayer/Name2") && Shown("UI/ItemLayer/Box2") && Shown("UI/ItemLayer/Price2"));
		Assert.False(Shown("UI/ItemLayer/Name0"));
		Assert.Equal(AlvaraShop.itemList[2, 4], Text("UI/ItemLayer/Info"));
		Tap("UI/ItemLayer", "CloseSelf");
		Tap("Game", "ShowBuyItem", 0);
		Assert.True(Shown("UI/ItemLayer/Name0"));
		Assert.False(Shown("UI/ItemLayer/Name2"));
		Assert.Contains("Unity_Billing com.alvara.bumphero.item1: answers 1", Output(() => Tap("UI/ItemLayer", "Button_Buy")));
		Assert.False(Shown("UI/ItemLayer"));
		Tap("Game", "PopRandItemPacket");
		Assert.True(Shown("UI/ItemLayer/Name0") || Shown("UI/ItemLayer/Name1"));
	}

	/// <summary>
	/// With billing answering 2, each item's grant can be traced from 5 coins. Item 0 adds 50 (55)
	/// and unlocks hero 1, item 2 adds 100 (155), item 3 sets the ad-removal flag, and item 1
	/// unlocks all 17 heroes, after which it can no longer be bought. Callbacks with codes 0, 1 and
	/// 3 grant nothing, so the coins stay 155.
	/// </summary>
	[Fact]
	public void PaidBillingGrantsEachItem()
	{
		Scene("game", SystemLanguage.English, 1, (TGLogicManager.USER_COINS, 5));
		Wait(0.5f);
		OpenShop();
		UnityHelper.SetBillingAnswerForTest(2);
		Tap("UI/ShopLayer", "BuyItemButtonTapped", 0);
		Assert.Equal(55, Coins);
		Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + 1));
		Tap("UI/ShopLayer", "BuyItemButtonTapped", 2);
		Assert.Equal(155, Coins);
		Tap("UI/ShopLayer", "BuyItemButtonTapped", 3);
		Assert.Equal("TRUE", PlayerPrefs.GetString("ReMoveAD"));
		Tap("UI/ShopLayer", "BuyItemButtonTapped", 1);
		Assert.All(Enumerable.Range(0, 17), i => Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + i)));
		Assert.False(AlvaraShop.Instance.CanBuyItem(1, out string message));
		foreach (int code in new[] { 0, 1, 3 })
			Find("ZSDKAndroidReceiver").SendMessage("BillingCallBack", code + "|com.alvara.bumphero.item3");
		Assert.Equal(155, Coins);
	}

	/// <summary>
	/// Owning hero 1 blocks item 0 and gives a message, while item 1 can still be bought. Setting
	/// the no-ads preference key blocks item 3.
	/// </summary>
	[Fact]
	public void CanBuyItemRefusesWhatIsAlreadyOwned()
	{
		Scene("game");
		Wait(0.5f);
		OpenShop();
		string message;
		Assert.True(AlvaraShop.Instance.CanBuyItem(0, out message));
		Assert.True(AlvaraShop.Instance.CanBuyItem(1, out message));
		Assert.True(AlvaraShop.Instance.CanBuyItem(2, out message));
		PlayerPrefs.SetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + 1, 1);
		Assert.False(AlvaraShop.Instance.CanBuyItem(0, out message));
		Assert.NotEmpty(message);
		Assert.True(AlvaraShop.Instance.CanBuyItem(1, out message));
		PlayerPrefs.SetInt(TGLogicManager.USER_NOADS_UNLOCKED + 1, 1);
		Assert.False(AlvaraShop.Instance.CanBuyItem(3, out message));
	}
}
