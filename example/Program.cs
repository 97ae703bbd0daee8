// The example that does the engine's part: loads a scene, runs the frame loop and takes typed
// commands in place of taps, one a line from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Options are read as name and value pairs; an unknown name prints an error and returns 2
	/// before the engine starts, and a bad --lang or --seed value throws from Enum.Parse or
	/// int.Parse.
	/// </summary>
	public static int Main(string[] args)
	{
		string scene = "preload", prefs = null;
		int seed = 0;
		var lang = SystemLanguage.English;
		// The bound i + 1 < args.Length skips a last option that has no value: for --scene game
		// --seed only the scene is taken and the seed stays 0.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--scene": scene = args[i + 1]; break;
				case "--lang": lang = Enum.Parse<SystemLanguage>(args[i + 1], true); break;
				case "--seed": seed = int.Parse(args[i + 1]); break;
				case "--prefs": prefs = args[i + 1]; break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		Console.OutputEncoding = Encoding.UTF8;
		Start(lang, seed);
		if (prefs != null) PlayerPrefs.LoadFile(prefs);
		Engine.LoadScene(scene);
		Engine.Step();
		string line;
		// Reading stops at end of input, at a line that trims to quit, or once the engine sets
		// QuitRequested; prefs are saved after any of the three.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			Run(line);
		}
		if (prefs != null) PlayerPrefs.SaveFile(prefs);
		return 0;
	}

	/// <summary>A fresh engine with the scenes registered, the language and the seed set.</summary>
	public static void Start(SystemLanguage lang, int seed)
	{
		Engine.Reset();
		Scenes.Register();
		Application.systemLanguage = lang;
		UnityEngine.Random.InitState(seed);
	}

	/// <summary>Runs one typed command.</summary>
	public static void Run(string line)
	{
		// Splitting on single spaces and dropping empty entries collapses runs of spaces; a blank
		// line or one whose first word starts with # does nothing.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		string rest = string.Join(" ", words.Skip(1));
		switch (words[0])
		{
			case "tap":
				if (words.Length < 3) { Console.WriteLine("usage: tap PATH METHOD [ARG]"); return; }
				if (words[2] == "BillingCallBack" || words[2] == "BuyItemResult" || words[2] == "AddItem") { Console.WriteLine(words[2] + " takes the billing SDK's answer, not a tap"); return; }
				GameObject target = GameObject.Find(words[1]);
				if (target == null) { Console.WriteLine("no active object at " + words[1]); return; }
				// A fourth word that parses as an int is passed as that int and later words are
				// dropped; otherwise all words from the fourth on become one string, so tap P M 5
				// passes 5 and tap P M big coin passes "big coin". No fourth word passes null.
				object arg = words.Length > 3 ? (int.TryParse(words[3], out int n) ? n : (object)string.Join(" ", words.Skip(3))) : null;
				target.SendMessage(words[2], arg);
				break;
			case "type":
				InputField field = words.Length > 1 ? GameObject.Find(words[1])?.GetComponent<InputField>() : null;
				if (field == null) { Console.WriteLine("no active input field at " + (words.Length > 1 ? words[1] : "")); return; }
				field.text = string.Join(" ", words.Skip(2));
				break;
			case "wait":
				// A missing or non-numeric value makes float.Parse throw, and nothing here catches
				// it.
				Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "show":
				Show(rest);
				break;
			case "prefs":
				foreach (string entry in PlayerPrefs.Entries) Console.WriteLine(entry);
				break;
			default:
				Console.WriteLine("commands: tap PATH METHOD [ARG], type PATH TEXT, wait SECONDS, show [PATH], prefs, quit");
				break;
		}
	}

	/// <summary>Prints the active objects under path (every root when empty), indented.</summary>
	public static void Show(string path)
	{
		if (path.Length > 0)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) Console.WriteLine("no active object at " + path);
			else Show(go.transform, 0);
			return;
		}
		foreach (GameObject root in Engine.Roots()) Show(root.transform, 0);
	}

	static void Show(Transform t, int depth)
	{
		// Only the object's own flag is checked; an inactive object hides its whole subtree, so
		// the scenes' Prefabs roots and hidden layers never print.
		if (!t.gameObject.activeSelf) return;
		var line = new StringBuilder(new string(' ', depth * 2) + t.name);
		// Newlines are escaped so every object stays on one output line.
		if (t.GetComponent<Text>() is Text text) line.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
		if (t.GetComponent<InputField>() is InputField input) line.Append(" [" + input.text + "]");
		if (t.GetComponent<Image>() is Image image && image.color != Color.white) line.Append(" " + image.color);
		if (t.GetComponent<IsoObject>() is IsoObject iso) line.Append(" iso" + iso.Position);
		if (t.GetComponent<AudioSource>() is AudioSource audio) line.Append(" volume " + audio.volume.ToString("0.00", CultureInfo.InvariantCulture));
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
	}
}
