// Stand-in for Unity's runtime services: Time, Application, Screen, QualitySettings, PlayerPrefs
// (in memory, with a file for the example), Debug, Random (seedable) and WWW (a real HTTP GET).
// Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Advance(float frame)
		{
			frameCount++;
			unscaledDeltaTime = frame;
			deltaTime = frame * timeScale;
			time += deltaTime;
		}
		internal static void ResetClock() { timeScale = 1; deltaTime = unscaledDeltaTime = time = 0; frameCount = 0; }
	}

	public static class Application
	{
		/// <summary>False on a device; only a test's own call sets it.</summary>
		public static bool isEditor { get; set; }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>
		/// Always false in this stub; in Unity it tells whether the splash screen is still showing.
		/// </summary>
		public static bool isShowingSplashScreen => false;
		public static int targetFrameRate;
		public static void LoadLevel(string name) => Engine.RequestScene(name);
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation { scene = name };
			Engine.loads.Add(op);
			return op;
		}
		/// <summary>
		/// Only logs and raises Engine.QuitRequested, which tests read, where Unity's player would
		/// shut down.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
		/// <summary>
		/// Only logs the address for captured output; Unity opens it in a browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		internal static void Restore() { isEditor = false; systemLanguage = SystemLanguage.English; targetFrameRate = 0; }
	}

	public struct Resolution { public int width, height; }

	public static class Screen
	{
		public static int width { get; private set; } = 1242;
		public static int height { get; private set; } = 2208;
		public static Resolution currentResolution => new Resolution { width = width, height = height };
		/// <summary>
		/// The fullscreen argument is ignored here.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class QualitySettings
	{
		static int level = 2;
		public static int GetQualityLevel() => level;
		/// <summary>
		/// applyExpensiveChanges is ignored in this stub.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
	}

	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
		public static void DeleteAll() => values.Clear();

		/// <summary>Each preference as "key = value", for the example's prefs command.</summary>
		public static IEnumerable<string> Entries => values.Select(p => p.Key + " = " + p.Value);
		/// <summary>Loads the preferences the example saved: a line each, key TAB type TAB value.</summary>
		public static void LoadFile(string path)
		{
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length == 3) values[p[0]] = p[1] == "i" ? int.Parse(p[2]) : (object)p[2];
			}
		}
		public static void SaveFile(string path) =>
			File.WriteAllLines(path, values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : "s") + "\t" + p.Value));
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		/// <summary>
		/// Warnings and errors print exactly like Log, with none of the severity that Unity's
		/// console shows.
		/// </summary>
		public static void LogWarning(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine(message);
	}

	public static class Random
	{
		static System.Random random = new System.Random(0);
		public static void InitState(int seed) => random = new System.Random(seed);
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	/// <summary>A real HTTP GET; HttpClient honours the http_proxy setting.</summary>
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<(string text, string error)> request;
		public string url { get; }

		public WWW(string url)
		{
			this.url = url;
			request = Fetch(url);
		}
		static async Task<(string, string)> Fetch(string url)
		{
			try
			{
				using HttpResponseMessage r = await client.GetAsync(url);
				string body = await r.Content.ReadAsStringAsync();
				return (body, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
			}
			catch (Exception e) { return ("", e.Message); }
		}

		/// <summary>The frame that looks waits for the answer, so a run's frames stay repeatable.</summary>
		public override bool keepWaiting { get { request.Wait(); return false; } }
		public string text => request.Result.text;
		public string error => request.Result.error;
		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}

	public class AndroidJavaObject { }
}
