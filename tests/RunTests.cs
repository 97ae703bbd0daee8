/*
 * Covers a run in the game scene, from start-up through hops and the draining bar to deaths by
 * empty bar, a wrong hop or a crumbling tile, plus catches, fever and coins. Tests reach into
 * Game's fields, and into private ones through Field and SetField, to set up positions or bar
 * values. The assertions depend on the game's own timings. Along gives the tap that follows the
 * path, and that choice sets the step used in later position checks: LeftButtonTapped moves along
 * +y and the other tap along +x.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>Start-up, hops, the bar, falls, animals, fever, coins, revive.</summary>
public class RunTests
{
	/// <summary>
	/// Chinese language with best 7, 12 coins and hero 3. The top score text, coin count, hero
	/// sprite and logo must all follow those settings. The background sprite follows the map theme,
	/// with "original" using the bare name. Start-up also asks the SDK for its config.
	/// </summary>
	[Fact]
	public void StartUpShowsBestCoinsHeroThemeAndFirstAnimal()
	{
		string output = Output(() =>
		{
			Scene("game", SystemLanguage.ChineseSimplified, 1, (TGLogicManager.USER_BEST, 7), (TGLogicManager.USER_COINS, 12), (TGLogicManager.USER_SELECTED_CHARACTER_INDEX, 3));
			Wait(1.5f);
		});
		Assert.Equal("最高分 7", Game.gameUITopScoreText.text);
		Assert.Equal("12", Text("UI/HomeLayer/CoinsPanel/Coins"));
		Assert.Equal("hero3_back", Game.player.body.sprite.name);
		string theme = Game.map.currentObjectType;
		Assert.Equal(theme == "original" ? "background" : "background_" + theme, Game.bgImage.sprite.name);
		Assert.False(Game.blackLayer.gameObject.activeSelf);
		Assert.Equal("logo_cn", Find("UI/HomeLayer/logoscene/Logo").GetComponent<Image>().sprite.name);
		Assert.Single(Game.monsters);
		Assert.Contains("[SDK] GetConfig", output);
	}

	/// <summary>
	/// One hop along the path moves the hero exactly one tile and starts the run, leaving a tap
	/// mark on the last tile. After two more hops the farthest map tile is 19 tiles (rounded
	/// Manhattan distance) from the hero. Tapping the tutorial hides it and records TUT_SHOWN as 1.
	/// </summary>
	[Fact]
	public void HopsMoveTheHeroStartTheRunAndGrowThePath()
	{
		Scene("game");
		Wait(0.5f);
		Vector3 start = Game.player.targetPos;
		string way = Along();
		Tap("Game", way);
		Wait(0.3f);
		Vector3 step = way == "LeftButtonTapped" ? Vector3.up : Vector3.right;
		Assert.Equal(start + step, Game.player.isoObject.Position);
		Assert.NotNull(Game.lastTile.Find("TileWhiteTap(Clone)"));
		Assert.True(Game.isGaming && Game.gameStarted);
		Assert.False(Shown("UI/HomeLayer"));
		Assert.True(Shown("UI/GameUILayer/InGameUILayer"));
		Assert.True(Shown("UI/TutLayer"));
		Hop();
		Hop();
		Assert.Equal(19, Enumerable.Range(0, Game.map.transform.childCount).Max(i => TGUtility.ManhatonRoundedDistanceWith(Game.map.transform.GetChild(i).GetComponent<IsoObject>().Position, Game.player.targetPos)));
		Tap("Game", "TutLayerTapped");
		Wait(0.4f);
		Assert.False(Shown("UI/TutLayer"));
		Assert.Equal(1, PlayerPrefs.GetInt("TUT_SHOWN"));
	}

	/// <summary>Six hops ahead of the crumbling path, then the bar runs out (20 a second).</summary>
	static void HopSixThenWait(float seconds)
	{
		Wait(0.5f);
		for (int i = 0; i < 6; i++) Hop();
		Wait(seconds);
	}

	/// <summary>
	/// With a score of 0 the hero is still alive 2.3 s after the six hops and dead 0.5 s later.
	/// deadBlock stays null, which separates this death from a crumbled tile. A grave is left, the
	/// hero is squashed to zero height, and after 0.7 s more the menu shows score 0 and the seeded
	/// best 9.
	/// </summary>
	[Fact]
	public void EmptyBarKillsTheHeroAndOpensTheRelifeMenu()
	{
		Scene("game", SystemLanguage.English, 1, (TGLogicManager.USER_BEST, 9));
		HopSixThenWait(2.3f);
		Assert.True(Game.player.canMove);
		Wait(0.5f);
		Assert.False(Game.player.canMove);
		Assert.Null(Game.deadBlock);
		Assert.NotNull(Game.lastGrave);
		Wait(0.3f);
		Assert.Equal(0, Game.player.transform.localScale.y);
		Wait(0.7f);
		Assert.True(Shown("UI/ReplayMenu"));
		Assert.Equal("0", Text("UI/ReplayMenu/blackOverlay/scorePanel/score"));
		Assert.Equal("BEST 9", Text("UI/ReplayMenu/blackOverlay/scorePanel/top"));
	}

	/// <summary>
	/// With a score of 5 the hero is already dead at 1.8 s, where a score of 0 still lives at 2.3
	/// s, so the bar drains faster.
	/// </summary>
	[Fact]
	public void HigherScoreTiersDrainTheBarFaster()
	{
		Scene("game");
		Game.currentScore = 5;
		HopSixThenWait(1.8f);
		Assert.False(Game.player.canMove);
		Assert.Null(Game.deadBlock);
	}

	/// <summary>
	/// Shows a fall in stages: after 0.5 s the hero is dropping below height 1, then a grave with
	/// an IsoObject appears, and then the replay menu.
	/// </summary>
	[Fact]
	public void HopOffThePathFallsWithAGraveAndTheRelifeMenu()
	{
		Scene("game");
		Wait(0.5f);
		Hop();
		Tap("Game", OffPath());
		Wait(0.5f);
		Assert.True(Game.player.isDropingToDown);
		Assert.True(Game.player.isoObject.Position.z < 1);
		Wait(1.2f);
		Assert.NotNull(Game.lastGrave.GetComponent<IsoObject>());
		Wait(2);
		Assert.True(Shown("UI/ReplayMenu"));
	}

	/// <summary>
	/// After one hop and 1.2 s, tiles behind the hero have moved under miscTiles and the drop timer
	/// is below 2 s. By 2 s the hero's own tile falls, which sets deadBlock and drops the hero. A
	/// paid revive puts the hero back at height 1 on a tile and clears deadBlock.
	/// </summary>
	[Fact]
	public void PathCrumblesBehindTheHeroUntilItsTileFallsAndARevivePutsBoth()
	{
		Scene("game", SystemLanguage.English, 1, (TGLogicManager.USER_COINS, 10));
		Wait(0.5f);
		int tiles = Game.map.transform.childCount;
		Hop();
		Wait(1.2f);
		Assert.True(Game.miscTiles.childCount >= 1);
		Assert.True(Game.targetTimeToDropTiles < 2f);
		Wait(0.8f);
		Assert.NotNull(Game.deadBlock);
		Assert.False(Game.player.canMove);
		Assert.True(Game.player.isoObject.Position.z < 1);
		Wait(3.5f);
		Tap("Game", "RelifeMenuTappedBuyAndGo");
		Wait(3.3f);
		Assert.False(Game.player.canMove);
		Wait(0.5f);
		Assert.True(Game.player.canMove);
		Assert.Equal(1, Game.player.isoObject.Position.z, 2);
		Assert.NotNull(Game.map.FindTileAt(Game.player.isoObject.Position));
		Assert.Null(Game.deadBlock);
	}

	/// <summary>
	/// Moves the first animal onto the next tile along the path at height 0.7 and slows its move so
	/// it stays there. Hopping onto it removes it and scores 1. Beating a best of 0 turns the top
	/// score red. Half a second later the score is still 1, and the spawner keeps one or two
	/// animals.
	/// </summary>
	[Fact]
	public void CatchingAnAnimalScoresOnceAndBeatingTheBestTurnsItRed()
	{
		Scene("game");
		Wait(0.5f);
		Hop();
		TGMonster animal = Game.monsters[0];
		Vector3 next = TGUtility.IntlizeVector(Game.player.targetPos) + (Along() == "LeftButtonTapped" ? Vector3.up : Vector3.right);
		animal.isoObject.Position = new Vector3(next.x, next.y, 0.7f);
		animal.targetMoveDuration = 100;
		Hop();
		Wait(0.7f);
		Assert.True(animal == null);
		Assert.Equal(1, Game.currentScore);
		Assert.Equal("1", Game.scoreText.text);
		Assert.Equal(new Color(239f / 255f, 67f / 255f, 67f / 255f, 1f).r, Game.gameUITopScoreText.color.r);
		Wait(0.5f);
		Assert.Equal(1, Game.currentScore);
		Assert.InRange(Game.monsters.Count(m => m != null), 1, 2);
	}

	/// <summary>
	/// Holds the bar at 100 for 45 frames (0.75 s at 60 per second) to start fever. The hint pauses
	/// time until OK. Fever spawns 6 animals every 0.5 s. Hopping every 0.3 s, at most 12 times,
	/// ends fever, which drops the count back to 2 and leaves the bar between 70 and 80. The hint
	/// is recorded as shown.
	/// </summary>
	[Fact]
	public void FullBarStartsFeverWithItsHintOnceThenEndsAtEightyPercent()
	{
		Scene("game");
		Wait(0.5f);
		Hop();
		for (int i = 0; i < 45; i++)
		{
			SetField(Game, "targetCurrentValue", 100f);
			Wait(1 / 60f);
		}
		Assert.True(Game.isOnFeverMode);
		Assert.True(Game.feverFire.gameObject.activeSelf);
		Wait(0.9f);
		Assert.True(Game.feverLabel.gameObject.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Tap("UI/ConfirmWindowFever(Clone)", "OkButtonTapped");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0.5f, Game.targetTimeToGenerateMonsters);
		Assert.Equal(6, Field<int>(Game, "targetMonstersNumber"));
		for (int i = 0; i < 12 && Game.isOnFeverMode; i++)
		{
			Hop();
			Wait(0.3f);
		}
		Assert.False(Game.isOnFeverMode);
		Assert.Equal(2, Field<int>(Game, "targetMonstersNumber"));
		Wait(0.45f);
		Assert.InRange(Field<float>(Game, "targetCurrentValue"), 70f, 80f);
		Assert.Equal(1, PlayerPrefs.GetInt(TGLogicManager.USER_SHOWN_TUT_FEVER));
	}

	/// <summary>
	/// Places a fresh coin on the next tile along the path, following that tile's IsoObject.
	/// Landing there destroys the coin and raises the count from 3 to 4, both in prefs and on the
	/// counter.
	/// </summary>
	[Fact]
	public void ACoinOnTheNextTileFliesToTheCounter()
	{
		Scene("game", SystemLanguage.English, 1, (TGLogicManager.USER_COINS, 3));
		Wait(0.5f);
		Hop();
		Tile next = Game.map.FindTileAt(TGUtility.IntlizeVector(Game.player.targetPos) + (Along() == "LeftButtonTapped" ? Vector3.up : Vector3.right));
		Transform coin = Object.Instantiate(Game.map.coinPrefab);
		coin.parent = next.transform;
		coin.GetComponent<TGCoin>().followIso = next.GetComponent<IsoObject>();
		Hop();
		Wait(0.7f);
		Assert.True(coin == null);
		Assert.Equal(4, Coins);
		Assert.Equal("4", Text("UI/GameUILayer/InGameUILayer/CoinCounter/Coins"));
	}
}
