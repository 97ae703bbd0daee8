// The engine's part: builds each scene in code out of the game's real classes, with every field
// the code reads wired to an object, a prefab, a blank placeholder sprite or a blank clip.
using System;
using System.Collections.Generic;
using System.Linq;
using Lean;
using TorsaVo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder is registered under the name that --scene and Engine.LoadScene use, and creates
/// every object of its scene in code.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("preload", Preload);
		Engine.RegisterScene("homeBuilding", HomeBuilding);
		Engine.RegisterScene("game", Game);
	}

	// ---- helpers ------------------------------------------------------------------------------

	static Transform prefabs;

	/// <summary>An object under parent with the given components.</summary>
	static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		// The components are added by the GameObject constructor; parenting passes false for
		// worldPositionStays, so the new object keeps its own default local position, rotation and
		// scale under the parent.
		var go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}
	/// <summary>A UI object (RectTransform) under parent.</summary>
	static GameObject UI(string name, Transform parent, params Type[] components) =>
		Obj(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
	static T Get<T>(GameObject go) where T : Component => go.GetComponent<T>();
	static Text Label(string name, Transform parent, string text = "")
	{
		Text t = Get<Text>(UI(name, parent, typeof(Text)));
		t.text = text;
		return t;
	}
	/// <summary>A menu layer: Canvas and CanvasGroup, hidden until shown.</summary>
	static GameObject Layer(string name, Transform parent, params Type[] components)
	{
		// Canvas and CanvasGroup come ahead of the extra components, and the object is deactivated
		// last, so a layer and everything under it stays out of GameObject.Find and the show
		// listing until game code activates it.
		GameObject go = UI(name, parent, new[] { typeof(Canvas), typeof(CanvasGroup) }.Concat(components).ToArray());
		go.SetActive(false);
		return go;
	}
	/// <summary>
	/// Templates are children of the inactive Prefabs root of the current scene, so they are never
	/// active themselves; NewScene must have run first, or they would go under the previous scene's
	/// root, or become active roots while the field is still null.
	/// </summary>
	static Transform Prefab(string name, params Type[] components) => Obj(name, prefabs, components).transform;
	static Transform UIPrefab(string name, params Type[] components) => UI(name, prefabs, components).transform;
	/// <summary>
	/// Every sprite and clip is a new blank object that only carries a name, so two calls with the
	/// same name give two different objects.
	/// </summary>
	static Sprite Blank(string name) => new Sprite(name);
	static AudioClip Clip(string name) => new AudioClip(name);
	/// <summary>
	/// The sprite is named after the object unless one is given; active false is for markers that
	/// game code shows later, such as the tutorial arrows and the grave's flower.
	/// </summary>
	static Transform Sprite(string name, Transform parent, string sprite = null, bool active = true)
	{
		GameObject go = Obj(name, parent, typeof(SpriteRenderer));
		Get<SpriteRenderer>(go).sprite = Blank(sprite ?? name);
		go.SetActive(active);
		return go.transform;
	}
	static void NewScene()
	{
		// Every builder calls this first: it replaces the shared prefabs field with a fresh,
		// inactive root for this scene's templates.
		prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
	}
	static Camera MakeCamera(string name, bool main)
	{
		// Only the main camera gets the MainCamera tag, which Camera.main looks for; both cameras
		// sit at z -10 with orthographic size 8.
		GameObject go = Obj(name, null, typeof(Camera));
		if (main) go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		Get<Camera>(go).orthographicSize = 8;
		return Get<Camera>(go);
	}

	// ---- preload ------------------------------------------------------------------------------

	static void Preload()
	{
		NewScene();
		MakeCamera("Main Camera", true);
		// One canvas carries the preload script and the image quality controller; the script's
		// background, logo group and loading window are its children, and the loading text goes
		// inside the loading window.
		GameObject canvas = UI("Canvas", null, typeof(Canvas), typeof(CPreloadScript), typeof(ROImageQualityController));
		var preload = Get<CPreloadScript>(canvas);
		preload.bgImage = Get<Image>(UI("Background", canvas.transform, typeof(Image)));
		preload.logos = Get<CanvasGroup>(UI("Logos", canvas.transform, typeof(CanvasGroup)));
		preload.loadingWindow = Get<CanvasGroup>(UI("LoadingWindow", canvas.transform, typeof(CanvasGroup)));
		preload.text = Label("Text", preload.loadingWindow.transform);
	}

	// ---- homeBuilding -------------------------------------------------------------------------

	static void HomeBuilding()
	{
		NewScene();
		MakeCamera("Main Camera", true);
		// The root is 1242 by 2280, the same size as the game scene's UI root.
		GameObject home = UI("Home", null, typeof(Canvas), typeof(ROWindowsHelper), typeof(TGHomeController));
		Get<RectTransform>(home).sizeDelta = new Vector2(1242, 2280);
		WindowPrefabs(Get<ROWindowsHelper>(home));
		var controller = Get<TGHomeController>(home);
		// Both pages are hidden layers with a title label; the player is a separate root sprite
		// drawn with the hero sprite.
		controller.buildPage = Layer("BuildPage", home.transform).transform;
		controller.missionsWindowPage = Layer("MissionsPage", home.transform).transform;
		Label("Title", controller.buildPage, "BUILD");
		Label("Title", controller.missionsWindowPage, "MISSIONS");
		controller.player = Sprite("Player", null, "hero");
	}

	/// <summary>The black layer, loading and confirm-window prefabs of a windows helper.</summary>
	static void WindowPrefabs(ROWindowsHelper helper)
	{
		// Each scene that calls this gets its own copies under its own Prefabs root; the black
		// layer is 70 percent opaque black.
		helper.blackLayerPrefab = UIPrefab("BlackLayer", typeof(Canvas), typeof(Image));
		Get<Image>(helper.blackLayerPrefab.gameObject).color = new Color(0, 0, 0, 0.7f);
		helper.loadingWindowPrefab = UIPrefab("LoadingWindow", typeof(Canvas), typeof(CanvasGroup));
		Label("Text", helper.loadingWindowPrefab, "LOADING");
		Sprite("Spinner", helper.loadingWindowPrefab);
		// The five confirm windows share one layout and differ only in their names.
		helper.confirmWindowPrefab = ConfirmWindow("ConfirmWindow");
		helper.confirmWindowPrefab_buyItem = ConfirmWindow("ConfirmWindowBuyItem");
		helper.confirmWindowPrefab_noCoins = ConfirmWindow("ConfirmWindowNoCoins");
		helper.confirmWindowPrefab_buyDone = ConfirmWindow("ConfirmWindowBuyDone");
		helper.confirmWindowPrefab_Fever = ConfirmWindow("ConfirmWindowFever");
	}

	static Transform ConfirmWindow(string name)
	{
		Transform w = UIPrefab(name, typeof(Canvas), typeof(CanvasGroup), typeof(ROConfirmController));
		var c = Get<ROConfirmController>(w.gameObject);
		c.titleText = Label("Title", w);
		c.contentText = Label("Content", w);
		// The OK button is only placed in the window; the controller is given the title, the
		// content and the cancel button.
		UI("OkButton", w, typeof(Image), typeof(Button));
		c.cancelButton = UI("CancelButton", w, typeof(Image), typeof(Button)).transform;
		return w;
	}

	// ---- game ---------------------------------------------------------------------------------

	static void Game()
	{
		NewScene();
		Camera mainCam = MakeCamera("Main Camera", true);
		Camera uiCam = MakeCamera("UICamera", false);
		// Each manager sits on its own root object named after its type, e.g. a TGLogicManager
		// object holding a TGLogicManager.
		foreach (Type manager in new[] { typeof(TGLogicManager), typeof(ZSwitch), typeof(RONativeBridge), typeof(ROZPHandler), typeof(LeanLocalization) })
			Obj(manager.Name, null, manager);
		Obj("ZSDKAndroidReceiver", null, typeof(ZSDKAndroidReceiver));

		// Game
		GameObject gameObj = Obj("Game", null, typeof(TGGameController), typeof(AudioSource), typeof(TGObjectReplacer), typeof(AlvaraShop), typeof(TGSoundResources));
		var game = Get<TGGameController>(gameObj);
		game.musicSource = Get<AudioSource>(gameObj);
		var replacer = Get<TGObjectReplacer>(gameObj);
		Sprite bg = Blank("background"), tile = Blank("tile");
		// The replacer lists line up by index: 0 is the background and 1 the tile in each palette.
		// bg and tile are the very objects later put on the background image and the tile prefab.
		replacer.original = new List<Sprite> { bg, tile };
		replacer.green = new List<Sprite> { Blank("background_green"), Blank("tile_green") };
		replacer.purple = new List<Sprite> { Blank("background_purple"), Blank("tile_purple") };
		game.miscTiles = Obj("MiscTiles", gameObj.transform).transform;
		GameObject smokes = Obj("Smokes", gameObj.transform, typeof(TGSmokeEmmiter));
		var smoke = Get<TGSmokeEmmiter>(smokes);
		smoke.cloudPrefab = Prefab("Cloud", typeof(SpriteRenderer), typeof(TGCloud));
		smoke.cloudSprites = new[] { Blank("cloud1"), Blank("cloud2") };
		GameObject layout = Obj("Layout", gameObj.transform, typeof(tk2dUILayout), typeof(TGAutoSizeToCamera));
		Get<TGAutoSizeToCamera>(layout).cam = mainCam;
		GameObject deco = Obj("Decoration", gameObj.transform, typeof(IsoObject), typeof(TGSceneObject));
		Sprite("Tree", deco.transform);

		// Player
		GameObject playerObj = Obj("Player", null, typeof(IsoObject), typeof(SpriteRenderer), typeof(TGPlayer), typeof(TGCharacter));
		var player = Get<TGPlayer>(playerObj);
		Hero(player, playerObj.transform);
		// The grave, dust and step prefabs are sprites under the Prefabs root; the move-out grave
		// also gets an IsoObject and a hidden Flower child, while the hp-out grave gets only
		// TGGrave.
		player.hpOutGravePrefab = Sprite("HpOutGrave", prefabs);
		player.hpOutGravePrefab.gameObject.AddComponent<TGGrave>();
		player.moveOutGravePrefab = Sprite("MoveOutGrave", prefabs);
		player.moveOutGravePrefab.gameObject.AddComponent<IsoObject>();
		player.moveOutGravePrefab.gameObject.AddComponent<TGGrave>();
		Sprite("Flower", player.moveOutGravePrefab, null, false);
		player.moveOutGraveDustPrefab = Sprite("GraveDust", prefabs);
		player.stepDustPrefab = Sprite("StepDust", prefabs);
		game.player = player;

		// Map
		GameObject mapObj = Obj("Map", null, typeof(TGMapController));
		var map = Get<TGMapController>(mapObj);
		// The tile prefab draws the shared tile sprite, and TGTile's spriteRenderer is the
		// renderer on the same object.
		map.tilePrefab = Prefab("Tile", typeof(Tile), typeof(IsoObject), typeof(SpriteRenderer), typeof(TGTile));
		Get<SpriteRenderer>(map.tilePrefab.gameObject).sprite = tile;
		Get<TGTile>(map.tilePrefab.gameObject).spriteRenderer = Get<SpriteRenderer>(map.tilePrefab.gameObject);
		map.coinPrefab = Sprite("Coin", prefabs);
		map.coinPrefab.gameObject.AddComponent<TGCoin>();
		game.map = map;

		// Animals: 11 tiers of two variants each
		game.monsterPrefab = Prefab("Animal", typeof(IsoObject), typeof(SpriteRenderer), typeof(TGMonster));
		Hero(Get<TGMonster>(game.monsterPrefab.gameObject), game.monsterPrefab);
		// Eleven tiers, each with two variants whose sprite, shadow offset and scale share an
		// index: tier 3 variant b is animal3b with offset (0.05, -0.12) and scale 0.8.
		game.monsterSpritesClasses = Enumerable.Range(0, 11).Select(i => new TGGameController.MonsterTypeClass
		{
			prefabs = new List<Sprite> { Blank("animal" + i + "a"), Blank("animal" + i + "b") },
			shadowOffsets = new List<Vector2> { new Vector2(0, -0.1f), new Vector2(0.05f, -0.12f) },
			scales = new List<float> { 1f, 0.8f },
		}).ToArray();
		// Fronts and backs both run from 0 to 16, so index i picks a matching pair, e.g.
		// hero4_front and hero4_back.
		game.charFronts = Enumerable.Range(0, 17).Select(i => Blank("hero" + i + "_front")).ToArray();
		game.charBacks = Enumerable.Range(0, 17).Select(i => Blank("hero" + i + "_back")).ToArray();
		game.tileWhiteTapTransform = Sprite("TileWhiteTap", prefabs);
		game.tileFireTapTransform = Sprite("TileFireTap", prefabs);

		// Cameras
		var gameCam = mainCam.gameObject.AddComponent<TGGameCam>();
		gameCam.target = playerObj.transform;
		// The clips are set by field name through reflection: GetField only finds public fields,
		// and a name with no such field gives null, so SetValue would throw.
		foreach (string clip in new[] { "feverClip", "hitClip", "jumpClip", "tombClip", "failClip", "animalJumpClip", "coinClip", "buyDoneClip", "appearClip" })
			typeof(TGGameCam).GetField(clip).SetValue(gameCam, Clip(clip));
		game.cam = gameCam;
		game.uiCam = uiCam;

		// GameUI has to run last: it reads game.player for the tutorial arrows and the replacer's
		// original list for the background.
		GameUI(game);
	}

	/// <summary>Body and shadow of the hero or an animal.</summary>
	static void Hero(TGPlayer hero, Transform t)
	{
		// Body and Shadow are child sprite objects of t; the shadow is tinted half-transparent
		// black.
		hero.body = Get<SpriteRenderer>(Sprite("Body", t).gameObject);
		hero.shadow = Get<SpriteRenderer>(Sprite("Shadow", t).gameObject);
		hero.shadow.color = new Color(0, 0, 0, 0.5f);
	}

	static void GameUI(TGGameController game)
	{
		GameObject ui = UI("UI", null, typeof(Canvas), typeof(ROWindowsHelper), typeof(UI));
		Transform u = ui.transform;
		// Same size as the home root; this windows helper gets its own set of window prefabs under
		// this scene's Prefabs root.
		Get<RectTransform>(ui).sizeDelta = new Vector2(1242, 2280);
		game.uiTransform = u;
		game.windowsHelper = Get<ROWindowsHelper>(ui);
		WindowPrefabs(game.windowsHelper);

		game.bgImage = Get<Image>(UI("Background", u, typeof(Image)));
		// The background starts with original[0], the same bg object the replacer lists hold, not
		// a new blank.
		game.bgImage.sprite = Get<TGObjectReplacer>(game.gameObject).original[0];

		// Home layer
		GameObject homeObj = UI("HomeLayer", u, typeof(CanvasGroup));
		Transform home = homeObj.transform;
		game.homeLayer = home;
		Transform logo = UI("logoscene", home).transform;
		// The logo starts with the logo_en sprite; the cn and tr logos are only stored on the
		// controller.
		Get<Image>(UI("Logo", logo, typeof(Image))).sprite = Blank("logo_en");
		game.cn_logo = Blank("logo_cn");
		game.tr_logo = Blank("logo_tr");
		game.homeScoreHintText = Label("ScoreHint", home);
		game.homeScoreText = Label("Score", home);
		foreach (string deco in new[] { "DecoLeft", "DecoRight" }) UI(deco, game.homeScoreText.transform, typeof(Image)).SetActive(false);
		game.homeTopText = Label("Top", home);
		game.scoreNewLabel = Label("NewLabel", home, "NEW");
		game.scoreNewLabel.gameObject.SetActive(false);
		game.GoldGiftButton = UI("GoldGiftButton", home, typeof(Image), typeof(Button));
		game.recordingButton = Get<Image>(UI("RecordButton", home, typeof(Image), typeof(Button)));
		game.recordingStateSprite_ON = Blank("record_on");
		game.recordingStateSprite_OFF = Blank("record_off");
		game.recordFileButton = Get<Button>(UI("RecordFileButton", home, typeof(Image), typeof(Button)));
		CoinsPanel(home);

		// In-game layer
		game.gameUILayer = UI("GameUILayer", u).transform;
		// The in-game layer starts both transparent and inactive, under a GameUILayer that itself
		// stays active.
		GameObject inGame = UI("InGameUILayer", game.gameUILayer, typeof(CanvasGroup));
		Get<CanvasGroup>(inGame).alpha = 0;
		inGame.SetActive(false);
		game.inGameUILayer = inGame.transform;
		game.scoreText = Label("Score", inGame.transform, "0");
		game.gameUITopScoreText = Label("Best", inGame.transform);
		game.hpSlider = Get<Slider>(UI("HpSlider", inGame.transform, typeof(Slider)));
		UI("Background", game.hpSlider.transform, typeof(Image));
		// The slider's fill is set through fillRect; its Background is only a sibling image.
		game.hpSlider.fillRect = Get<RectTransform>(UI("Fill", game.hpSlider.transform, typeof(Image)));
		game.gameUIMeat = UI("MeatCounter", inGame.transform, typeof(Image)).transform;
		game.gameUICoin = UI("CoinCounter", inGame.transform, typeof(Image), typeof(TGCoinsPanel)).transform;
		Label("Coins", game.gameUICoin, "0");
		game.feverLabel = Label("FeverLabel", inGame.transform, "FEVER!");
		game.feverLabel.gameObject.SetActive(false);
		game.feverFire = UI("FeverFire", inGame.transform, typeof(Image), typeof(TGParticleScale)).transform;
		game.feverFire.gameObject.SetActive(false);
		game.uiObjLayer = UI("UIObjLayer", u).transform;
		// Meat, flying coin and countdown are UI templates under the Prefabs root; the countdown
		// starts with the text 3.
		game.scoreMeatPrefab = UIPrefab("Meat", typeof(Image));
		game.scoreCoinPrefab = UIPrefab("FlyingCoin", typeof(Image));
		game.countDownPrefab = UIPrefab("CountDown", typeof(Text));
		Get<Text>(game.countDownPrefab.gameObject).text = "3";

		// Tutorial
		GameObject tutObj = UI("TutLayer", u, typeof(CanvasGroup), typeof(TGTut));
		tutObj.SetActive(false);
		game.tutLayer = tutObj.transform;
		var tut = Get<TGTut>(tutObj);
		tut.fingerSprites = new[] { Blank("finger0"), Blank("finger1"), Blank("finger2") };
		tut.fingerLeft = Get<Image>(UI("FingerLeft", tutObj.transform, typeof(Image)));
		tut.fingerRight = Get<Image>(UI("FingerRight", tutObj.transform, typeof(Image)));
		tut.tutWordsText = Label("Words", tutObj.transform);
		// The tutorial arrows are hidden children of the player sprite, not of the tutorial layer.
		tut.playerArrowLeft = Sprite("ArrowLeft", game.player.transform, null, false);
		tut.playerArrowRight = Sprite("ArrowRight", game.player.transform, null, false);

		Shop(game, u);
		Menus(game, u);

		// Added after every layer, so it is the last child of the UI root.
		game.blackLayer = Get<Image>(UI("BlackLayer", u, typeof(Image)));
	}

	static void CoinsPanel(Transform parent)
	{
		// The panel shows a child Coins label starting at 0; the home layer and both shop layers
		// each get one.
		GameObject panel = UI("CoinsPanel", parent, typeof(TGCoinsPanel));
		Label("Coins", panel.transform, "0");
	}

	static void Shop(TGGameController game, Transform u)
	{
		GameObject shopObj = Layer("ShopLayer", u, typeof(TGShopLayer));
		Transform s = shopObj.transform;
		game.shopLayer = s;
		var shop = Get<TGShopLayer>(shopObj);
		shop.titleText = Label("Title", s);
		shop.buyCharButton = Get<Button>(UI("BuyButton", s, typeof(Image), typeof(Button)));
		shop.buyText = Label("Text", shop.buyCharButton.transform);
		UI("img", shop.buyCharButton.transform, typeof(Image));
		shop.nextButton = Get<Button>(UI("NextButton", s, typeof(Image), typeof(Button)));
		shop.previousButton = Get<Button>(UI("PreviousButton", s, typeof(Image), typeof(Button)));
		// ScrollRect's content is an empty Content child, and the snap component's scroll points
		// at the ScrollRect on the same object.
		GameObject carousel = UI("Carousel", s, typeof(ScrollRect), typeof(ScrollRectSnap));
		Get<ScrollRect>(carousel).content = Get<RectTransform>(UI("Content", carousel.transform));
		shop.rect = Get<ScrollRectSnap>(carousel);
		shop.rect.scroll = Get<ScrollRect>(carousel);
		game.shopScrollRect = shop.rect;
		game.shopSingleCharacterPrefab = UIPrefab("HeroCard", typeof(Image));
		CoinPacks(shop);
		shop.coin1Text = Label("Coin1", s);
		shop.coin2Text = Label("Coin2", s);
		shop.noadsText = Label("NoadsText", s);
		shop.coin1PriceText = Label("Coin1Price", s);
		shop.coin2PriceText = Label("Coin2Price", s);
		shop.noadsPriceText = Label("NoadsPrice", s);
		shop.fireworkPrefab = UIPrefab("Firework", typeof(Image));
		// A second TGShopLayer serves the coins shop; only its coin packs are built, so its
		// titles, buttons and price labels stay unset.
		GameObject coinsShop = Layer("CoinsShop", u, typeof(TGShopLayer));
		game.coinsShop = coinsShop.transform;
		CoinPacks(Get<TGShopLayer>(coinsShop));
	}

	/// <summary>The ad removal entries UpdateNoadsState switches, and the coins, of a shop layer.</summary>
	static void CoinPacks(TGShopLayer shop)
	{
		// Noads, Restore and NoadsDone are plain entries under the shop, followed by its coins
		// panel.
		Transform s = shop.transform;
		shop.noadsTransform = UI("Noads", s, typeof(Button)).transform;
		shop.restoreTransform = UI("Restore", s, typeof(Button)).transform;
		shop.noadsDoneTransform = UI("NoadsDone", s).transform;
		CoinsPanel(s);
	}

	static void Menus(TGGameController game, Transform u)
	{
		GameObject settings = Layer("SettingsLayer", u, typeof(SettingHome));
		game.settingsLayer = settings.transform;
		UI("SoundButton", settings.transform, typeof(Image), typeof(Button), typeof(TGSoundButton));
		UI("MusicButton", settings.transform, typeof(Image), typeof(Button), typeof(TGMusicButton));
		// about and more are given the button objects themselves, not their Button components.
		Get<SettingHome>(settings).about = UI("AboutButton", settings.transform, typeof(Button));
		Get<SettingHome>(settings).more = UI("MoreButton", settings.transform, typeof(Button));

		game.aboutusLayer = Layer("AboutUsLayer", u).transform;
		game.weiboButton = Get<Button>(UI("WeiboButton", game.aboutusLayer, typeof(Button)));
		game.aboutUsCloseButton = Get<Button>(UI("CloseButton", game.aboutusLayer, typeof(Button)));
		game.pauseLayer = Layer("PauseLayer", u).transform;

		GameObject relife = Layer("ReplayMenu", u, typeof(ReplayWindow));
		Transform r = relife.transform;
		// replayMenu and replayWindow are the same transform.
		game.replayMenu = r;
		game.replayWindow = r;
		Label("Text", UI("buyButton", r, typeof(Button)).transform);
		Get<ReplayWindow>(relife).ReLifeButton = UI("relifeButton", r, typeof(Image), typeof(Button));
		UI("rateButton", r, typeof(Button));
		UI("shareButton", r, typeof(Button));
		Label("countDown", r, "3");
		// The score panel is nested under a blackOverlay child, with its score and top labels
		// inside it; the score's two decorations start hidden.
		Transform panel = UI("scorePanel", UI("blackOverlay", r).transform, typeof(TGScorePanel)).transform;
		Text score = Label("score", panel);
		foreach (string deco in new[] { "DecoLeft", "DecoRight" }) UI(deco, score.transform, typeof(Image)).SetActive(false);
		Label("top", panel);

		GameObject item = Layer("ItemLayer", u, typeof(TGItemLayer));
		game.itemLayer = item.transform;
		var itemLayer = Get<TGItemLayer>(item);
		// The four packages read AlvaraShop.itemList, column 1 for the name and column 3 for the
		// price: a price of "1" shows as 1 yuan and anything else as 2 yuan, so the list needs at
		// least four rows.
		itemLayer.package_name = Enumerable.Range(0, 4).Select(i => Label("Name" + i, item.transform, AlvaraShop.itemList[i, 1]).gameObject).ToArray();
		itemLayer.package_box = Enumerable.Range(0, 4).Select(i => UI("Box" + i, item.transform, typeof(Image))).ToArray();
		itemLayer.package_price = Enumerable.Range(0, 4).Select(i => Label("Price" + i, item.transform, AlvaraShop.itemList[i, 3] == "1" ? "1 yuan" : "2 yuan").gameObject).ToArray();
		itemLayer.itemInfo = Label("Info", item.transform);

		GameObject convert = Layer("ConvertLayer", u, typeof(ConvertLayer));
		game.ConvertLayer = convert.transform;
		var c = Get<ConvertLayer>(convert);
		c.InputPanel = UI("InputPanel", convert.transform);
		// The code field lives at UI/ConvertLayer/InputPanel/CodeInput, the path a command such as
		// type UI/ConvertLayer/InputPanel/CodeInput ABC needs once the layer is active.
		c.ConversionCodeText = Get<InputField>(UI("CodeInput", c.InputPanel.transform, typeof(InputField)));
		c.StatePanel = UI("StatePanel", convert.transform);
		c.ConversionCodeTextTip = Label("Tip", convert.transform);
	}
}
