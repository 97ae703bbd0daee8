/*
 * Covers the preload scene's loading text and quality choice, the home building's pages and the
 * walk from the home building into the game. The first test relies on the Screen stub's default
 * 1242 by 2208 size, and the second sets 720 by 1280 before loading preload, since preload reads
 * the size.
 */
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The loading screen and the home building scene.</summary>
public class SceneTests
{
	/// <summary>
	/// At the default screen width, quality rises from 2 to 3 within 5.5 s while the text still
	/// shows a percentage. The game scene is loaded 3 s later.
	/// </summary>
	[Fact]
	public void LoadingCountsUpThenLoadsTheGameWithFullQualityOnWideScreens()
	{
		Scene("preload");
		Wait(5.5f);
		Assert.Matches(@"^LOADING\.\.\.\d+%$", Text("Canvas/LoadingWindow/Text"));
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Wait(3);
		Assert.Equal("game", Engine.LoadedScene);
		Assert.NotNull(Game);
	}

	/// <summary>
	/// Program.Start comes before SetResolution, and both come before LoadScene, so preload sees
	/// the Chinese language and the 720-wide screen. Here the quality stays at 2.
	/// </summary>
	[Fact]
	public void LoadingTextFollowsTheLanguageAndNarrowScreensKeepTheirQuality()
	{
		Program.Start(SystemLanguage.ChineseSimplified, 1);
		Screen.SetResolution(720, 1280, true);
		Engine.LoadScene("preload");
		Wait(5.5f);
		Assert.StartsWith("读取中...", Text("Canvas/LoadingWindow/Text"));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
	}

	/// <summary>
	/// Each page opens over a black layer at alpha 0.7 and closes together with that layer, each
	/// after 0.4 s.
	/// </summary>
	[Fact]
	public void HomePagesOpenOverABlackLayerAndClose()
	{
		Scene("homeBuilding");
		foreach (var (open, close, page) in new[] { ("BuildButtonTapped", "BuildCloseTapped", "BuildPage"), ("MissionsPageButtonTapped", "MissionsPageCloseTapped", "MissionsPage") })
		{
			Tap("Home", open);
			Wait(0.4f);
			Assert.True(Shown("Home/" + page));
			Assert.Equal(0.7f, Find("Home/BlackLayer(Clone)").GetComponent<UnityEngine.UI.Image>().color.a, 2);
			Tap("Home", close);
			Wait(0.4f);
			Assert.False(Shown("Home/" + page));
			Assert.False(Shown("Home/BlackLayer(Clone)"));
		}
	}

	/// <summary>
	/// At 0.6 s the hero is between the first and second points (x below 0.69, y above 1.68). At
	/// 1.15 s it is past x 0.69 toward the third point, still in homeBuilding. By 1.3 s the game
	/// scene has loaded.
	/// </summary>
	[Fact]
	public void StartWalksTheHeroThroughThreePointsThenLoadsTheGame()
	{
		Scene("homeBuilding");
		Tap("Home", "StartGameTapped");
		Wait(0.6f);
		Vector3 second = Find("Player").transform.position;
		Assert.True(second.x < 0.69f && second.y > 1.68f, "on the way from the first point to the second");
		Wait(0.55f);
		Assert.Equal("homeBuilding", Engine.LoadedScene);
		Assert.True(Find("Player").transform.position.x > 0.69f, "on the way to the third point");
		Wait(0.15f);
		Assert.Equal("game", Engine.LoadedScene);
	}
}
