// Stand-in for the Lean Localization library: the current language and the phrases of the data
// file that ships with the game (src/Phrases.tsv: a line a phrase, a column a language).
// Not the library's code.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Lean
{
	public class LeanLocalization : MonoBehaviour
	{
		public static LeanLocalization Instance;
		public string CurrentLanguage = "English";
		static string[] languages;
		static Dictionary<string, string[]> phrases;

		void OnEnable() { Instance = this; }

		public static LeanLocalization GetInstance()
		{
			if (Instance == null) Instance = new GameObject("LeanLocalization").AddComponent<LeanLocalization>();
			return Instance;
		}

		public void SetLanguage(string newLanguage) => CurrentLanguage = newLanguage;

		/// <summary>The phrase's text in the current language, or null when there is none.</summary>
		public static string GetTranslationText(string phraseName)
		{
			if (phrases == null) Load();
			int column = Array.IndexOf(languages, GetInstance().CurrentLanguage);
			return phrases.TryGetValue(phraseName, out string[] texts) && column > 0 && column < texts.Length ? texts[column] : null;
		}

		static void Load()
		{
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Phrases.tsv"));
			languages = lines[0].Split('\t');
			phrases = new Dictionary<string, string[]>();
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split('\t');
				phrases[cells[0]] = cells;
			}
		}
	}
}
