/*
 * Holds app-wide state for the game: PlayerPrefs key names, ad and score counters, and the
 * character roster. It derives from PersistentSingleton, and Awake calls the base Awake first.
 * After that, Awake marks character 0 as unlocked and builds the seventeen-entry charInfos list.
 * Coin reading and the recording flag read and write PlayerPrefs directly. UpadteLanguage maps the
 * device language onto a LeanLocalization language name.
 */
using System.Collections.Generic;
using Lean;
using UnityEngine;

public class TGLogicManager : PersistentSingleton<TGLogicManager>
{

	public static string USER_SELECTED_CHARACTER_INDEX = "selectedCharacterIndex";
	/// <summary>
	/// This key is used as a prefix: the character index is appended to it, so character 0 is
	/// stored under this string followed by "0".
	/// </summary>
	public static string USER_UNLOCK_CHARACTER_AT_INDEX = "unlockedCharacterAtIndex:";
	public static string USER_COINS = "userCoins";
	public static string USER_BEST = "userBest";
	public static string USER_SOUND_OFF = "USER_SOUND_OFF";
	public static string USER_MUSIC_OFF = "USER_MUSIC_OFF";
	public static string USER_NOADS_UNLOCKED = "USER_NOADS_UNLOCKED";
	public static string USER_SHOWN_TUT = "USER_SHOWN_TUT";
	public static string USER_SHOWN_TUT_FEVER = "USER_SHOWN_TUT_FEVER";
	public static string USER_SHOULD_RECORD = "USER_SHOULD_RECORD";
	/// <summary>
	/// This static value is shared by all instances and stays "English" until UpadteLanguage sets
	/// it.
	/// </summary>
	public static string language = "English";
	/// <summary>
	/// Awake fills this list once. Each entry's last constructor argument equals its position in
	/// the list, from 0 to 16.
	/// </summary>
	public List<TGCharacterInfo> charInfos = new List<TGCharacterInfo> ();
	public int getCoinsButtonRequestTimes = -1;
	public bool hasPlayedThisEnter = false;
	public int lastScore;
	public int showingFullAdState;
	public int adShowTimesInterval = 5;
	public int adStateCounter = 0;
	public int adStateCounterTarget = 5;
	public int adInterAfterTarget = 10;
	public int attemptShowAdTimes = 0;
	public bool isNewBest;
	public bool hasRecordFile = false;
	public bool hasRecordFailed = false;
	public bool bannerShown;

	void Awake ()
	{
		base.Awake ();

		SetupDatas ();
		SetupCharacters ();

	}

	/// <summary>
	/// Returns 0 when no coin count has ever been saved.
	/// </summary>
	public int GetUserCoins ()
	{
		return PlayerPrefs.GetInt (USER_COINS, 0);
	}

	/// <summary>
	/// Returns false when the native bridge answers "yes" to the systemVersionBelowIOS9 query.
	/// Otherwise it returns true only if the stored flag equals 1. An unset key reads as 0, so
	/// recording is off until SetRecording(true) is called.
	/// </summary>
	public bool GetRecording ()
	{
//		IOS9 below not supported
		if (RONativeBridge.Instance.CallFromUnity ("systemVersionBelowIOS9", string.Empty) == "yes") {
			return false;
		}

		bool soundPurchased = true;
		if (!soundPurchased) {
			return false;
		}
		return PlayerPrefs.GetInt (USER_SHOULD_RECORD, 0) == 1;
	}

	public void SetRecording (bool v)
	{
		// PlayerPrefs has no bool type, so true is stored as 1 and false as 0, matching the check
		// in GetRecording.
		PlayerPrefs.SetInt (USER_SHOULD_RECORD, v ? 1 : 0);
		
	}

	public void TryShowBanner ()
	{

	}

	public void TryHideBanner ()
	{
	
	}

	void SetupDatas ()
	{

		// This runs on every Awake, so character 0 is unlocked again on each launch even if its
		// key was deleted.
		PlayerPrefs.SetInt (USER_UNLOCK_CHARACTER_AT_INDEX + 0, 1);

	}

	void SetupCharacters ()
	{
		// Entries are added in index order, and each is given its own bodyOffset after
		// construction. The second argument is 0 for character 0, 100 for characters 1 to 13, and
		// 150 for characters 14 to 16.
		TGCharacterInfo minion = new TGCharacterInfo ("MINION", 0, string.Empty, string.Empty, 0);
		minion.bodyOffset = new Vector2 (-0.27f, -0.2f);
		charInfos.Add (minion);

		TGCharacterInfo chef = new TGCharacterInfo ("CHEF", 100, string.Empty, string.Empty, 1);
		chef.bodyOffset = new Vector2 (-0.18f, -0.15f);
		charInfos.Add (chef);
		
		TGCharacterInfo soldier = new TGCharacterInfo ("SOLDIER", 100, string.Empty, string.Empty, 2);
		soldier.bodyOffset = new Vector2 (-0.15f, -0.31f);
		charInfos.Add (soldier);

		TGCharacterInfo uncle = new TGCharacterInfo ("UNCLE", 100, string.Empty, string.Empty, 3);
		uncle.bodyOffset = new Vector2 (-0.17f, -0.33f);
		charInfos.Add (uncle);
		
		TGCharacterInfo queen = new TGCharacterInfo ("QUEEN", 100, string.Empty, string.Empty, 4);
		queen.bodyOffset = new Vector2 (-0.2f, -0.29f);
		charInfos.Add (queen);

		TGCharacterInfo lemon = new TGCharacterInfo ("LEMON", 100, string.Empty, string.Empty, 5);
		lemon.bodyOffset = new Vector2 (-0.21f, -0.33f);
		charInfos.Add (lemon);

		TGCharacterInfo sailor = new TGCharacterInfo ("SAILOR", 100, string.Empty, string.Empty, 6);
		sailor.bodyOffset = new Vector2 (-0.18f, -0.32f);
		charInfos.Add (sailor);
		
		TGCharacterInfo kate = new TGCharacterInfo ("KATE", 100, string.Empty, string.Empty, 7);
		kate.bodyOffset = new Vector2 (-0.17f, -0.35f);
		charInfos.Add (kate);

		TGCharacterInfo james = new TGCharacterInfo ("JAMES", 100, string.Empty, string.Empty, 8);
		james.bodyOffset = new Vector2 (-0.21f, -0.28f);
		charInfos.Add (james);
		
		TGCharacterInfo sand = new TGCharacterInfo ("SAND", 100, string.Empty, string.Empty, 9);
		sand.bodyOffset = new Vector2 (-0.21f, -0.28f);
		charInfos.Add (sand);

		
		TGCharacterInfo bad_guy = new TGCharacterInfo ("BADGUY", 100, string.Empty, string.Empty, 10);
		bad_guy.bodyOffset = new Vector2 (-0.09f, -0.08f);
		charInfos.Add (bad_guy);

		TGCharacterInfo zombie = new TGCharacterInfo ("ZOMBIE", 100, string.Empty, string.Empty, 11);
		zombie.bodyOffset = new Vector2 (-0.19f, -0.33f);
		charInfos.Add (zombie);

		TGCharacterInfo bat = new TGCharacterInfo ("BAT", 100, string.Empty, string.Empty, 12);
		bat.bodyOffset = new Vector2 (-0.17f, -0.24f);
		charInfos.Add (bat);
		
		TGCharacterInfo rabbit = new TGCharacterInfo ("RABBIT", 100, string.Empty, string.Empty, 13);
		rabbit.bodyOffset = new Vector2 (-0.18f, -0.16f);
		charInfos.Add (rabbit);

		// This name contains a space, unlike the other entries.
		TGCharacterInfo longHair = new TGCharacterInfo ("LONG HAIR", 150, string.Empty, string.Empty, 14);
		longHair.bodyOffset = new Vector2 (-0.08f, -0.36f);
		charInfos.Add (longHair);

		TGCharacterInfo dama = new TGCharacterInfo ("DAMA", 150, string.Empty, string.Empty, 15);
		dama.bodyOffset = new Vector2 (-0.11f, -0.33f);
		charInfos.Add (dama);


		TGCharacterInfo green = new TGCharacterInfo ("GREEN", 150, string.Empty, string.Empty, 16);
		green.bodyOffset = new Vector2 (-0.08f, -0.41f);
		charInfos.Add (green);
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	/// <summary>
	/// Simplified Chinese maps to "Chinese" and Traditional Chinese maps to "Traditional". Every
	/// other system language, English included, falls back to "English". Each branch keeps the
	/// static language field equal to the name passed to LeanLocalization.
	/// </summary>
	public void UpadteLanguage ()
	{
		if (Application.systemLanguage == SystemLanguage.ChineseSimplified) {
			LeanLocalization.Instance.SetLanguage ("Chinese");
			language = "Chinese";
		} else if (Application.systemLanguage == SystemLanguage.ChineseTraditional) {
			LeanLocalization.Instance.SetLanguage ("Traditional");
			language = "Traditional";
		} else if (Application.systemLanguage == SystemLanguage.English) {
			LeanLocalization.Instance.SetLanguage ("English");
			language = "English";
		} else {
			LeanLocalization.Instance.SetLanguage ("English");
			language = "English";
		}
	}
	// Update is called once per frame
	void Update ()
	{
	
	}

	void UpdateOnlineSettings ()
	{

	}

	public void AttemptToShowFullAd ()
	{

	}
}
