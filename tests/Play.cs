using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example's scenes and commands, as a player at the console would.</summary>
public static class Play
{
	/// <summary>A fresh engine with the given prefs, the scene loaded and its first frame run.</summary>
	public static void Scene(string name, SystemLanguage lang = SystemLanguage.English, int seed = 1, params (string key, object value)[] prefs)
	{
		Program.Start(lang, seed);
		foreach (var (key, value) in prefs)
			if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetString(key, (string)value);
		Engine.LoadScene(name);
		Engine.Step();
	}

	/// <summary>A typed command; the game's scripts must throw nothing.</summary>
	public static void Cmd(string line)
	{
		Program.Run(line);
		Assert.Empty(Engine.Errors);
	}
	public static void Tap(string path, string method, object arg = null) => Cmd("tap " + path + " " + method + (arg == null ? "" : " " + arg));
	public static void Wait(float seconds) => Cmd("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));

	public static TGGameController Game => TGGameController.GetInstance();
	public static GameObject Find(string path) => GameObject.Find(path);
	public static bool Shown(string path) => GameObject.Find(path) != null;
	public static string Text(string path) => Find(path).GetComponent<Text>().text;
	public static int Coins => PlayerPrefs.GetInt(TGLogicManager.USER_COINS, 0);

	/// <summary>What the console printed while the action ran.</summary>
	public static string Output(Action action)
	{
		TextWriter old = Console.Out;
		var writer = new StringWriter();
		Console.SetOut(writer);
		try { action(); } finally { Console.SetOut(old); }
		return writer.ToString();
	}

	/// <summary>A private field of the game's code, for the rules the screen shows only in part.</summary>
	public static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	public static void SetField(object o, string name, object value) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);

	/// <summary>The way along the path from the hero's tile: "Left" (+y) or "Right" (+x).</summary>
	public static string Along()
	{
		Vector3 p = TGUtility.IntlizeVector(Game.player.targetPos);
		return Game.map.FindTileAt(p + Vector3.up) != null ? "LeftButtonTapped" : "RightButtonTapped";
	}
	public static string OffPath() => Along() == "LeftButtonTapped" ? "RightButtonTapped" : "LeftButtonTapped";
	public static void Hop() { Tap("Game", Along()); Wait(0.2f); }
}
