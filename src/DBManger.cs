/*
 * Stores game settings and progress in Unity PlayerPrefs behind a small API keyed by SaveType.
 * Writes go through updateValue, which turns coins and lives into running totals clamped at zero,
 * then saveInPlayerPref, which stores each value with an MD5 digest after a '^'. Reads go through
 * getValue, which returns the value only when its digest matches and otherwise falls back to a
 * per-type default. Level data for game type 1 is one comma-joined string that is parsed into a
 * dictionary, edited and written back whole. Sound and music flags skip the digest and are cached
 * in static fields.
 */
using UnityEngine;
using Gapi.Constants;
using Gapi;
using System.Security.Cryptography;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;

public class DBManger : MonoBehaviour
{
	/// <summary>
	/// These are the PlayerPrefs keys, and getKeyForType maps each SaveType to one of them, while
	/// KEY_MUSIC and KEY_SOUNDS are used directly as int prefs.
	/// </summary>
	const string KEY_MUSIC = "E_E_1",
	KEY_SOUNDS = "A_O_2",
	KEY_CUR_LVL = "B_D_3",
	KEY_SCORE = "D_M_4",
	KEY_LIVES = "C_D_5",
	KEY_COINS = "B_E_6",
	KEY_G_T_1_LVLS = "C_Z_7",
	KEY_FREE_LIFE_T = "M_A_8",
	KEY_S1_BEST_SCORE = "I_L_9",
	KEY_S2_BEST_SCORE = "B_H_10",
	KEY_S3_BEST_SCORE = "C_J_11",
	KEY_SHOW_ADS = "M_A_12",
	KEY_SHOW_TUT = "D_A_13",
	KEY_SHOW_CC = "D_A_14",
	KEY_SHOW_CW = "D_A_15";


	public static bool isSoundsOn;
	public static bool isMusicOn;
	/// <summary>
	/// Caches the last lives value read by getFreeLiveCount, and the increment and decrement
	/// methods refresh it after each change.
	/// </summary>
	public static string livesCount;

	/// <summary>
	/// This is the format of one level entry: the unlocked flag, then the progress, so 1 and 0 give
	/// "1_0".
	/// </summary>
	const string ISUNLOCKED_PROGRESS = "{0}_{1}";

	// Use this for initialization
	public static void version1_0Schema ()
	{
		// An existing level-list key marks an install that has already been seeded, so the
		// defaults below are written only once.
		if (PlayerPrefs.HasKey (KEY_G_T_1_LVLS)) {
			return;
		} 

		// This seed holds no '=' pair, so getGameType1LevelsDict reads it as an empty level list.
		updateValue ("kadi", SaveType.gameType1Levels);

		updateValue ("0", SaveType.coins);
		// Lives and coins are added as deltas, so on a fresh install 0 + 1 stores 1 life.
		updateValue ("1", SaveType.lives);

		updateValue ("0", SaveType.gameStyle1BestScore);
		updateValue ("0", SaveType.gameStyle2BestScore);
		updateValue ("0", SaveType.gameStyle3BestScore);

		updateValue ("1", SaveType.showAds);
		updateValue ("1", SaveType.showTutorial);
		updateValue ("1", SaveType.showCCircleBtn);
		updateValue ("1", SaveType.showCWheelBtn);

		saveFreeLifeTimer();
	}

	public static void saveFreeLifeTimer ()
	{
		// Stores the Unix time 1200 seconds (20 minutes) from now.
		updateValue(Util.convertToUnixTime (DateTime.Now.AddSeconds (20 * 60)).ToString(), SaveType.freeLifeTimer);
	}

	public static string getFreeLiveCount() {
		livesCount = getValue (SaveType.lives);
		return livesCount;
	}


	public static void incrementFreeLiveCount() {
		// updateValue treats "1" as a delta and adds one life, and the read after it refreshes
		// livesCount.
		updateValue("1", SaveType.lives);
		getFreeLiveCount ();
	}

	public static void decrementFreeLiveCount(int count) {
		// The negated count is a delta, and a result below zero is stored as 0, so 2 lives minus 3
		// gives 0.
		updateValue( (-count).ToString(), SaveType.lives);
		getFreeLiveCount ();
	}


	//GameType 1 related functions

	public static int getGameType1BestScoreForLevel(int level) {
		Dictionary<string, string> levels = getGameType1LevelsDict ();
		// A level that is not in the stored list makes the indexer throw KeyNotFoundException.
		string info = levels [level.ToString ()];
		string[] infoSplit = info.Split ('_');

		// This takes index 1 of "unlocked_progress", so "1_40" gives 40.
		return int.Parse(infoSplit [1]);
	}

	public static int getGameType1IsLevelUnlocked(int level) {
		Dictionary<string, string> levels = getGameType1LevelsDict ();
		string info = levels [level.ToString ()];
		string[] infoSplit = info.Split ('_');

		return int.Parse(infoSplit [0]);
	}


	public static Dictionary<string, string> getGameType1LevelsDict ()
	{
		var s = getValue (SaveType.gameType1Levels);

		// Format is "level=unlocked_progress" pairs joined by commas, e.g. "1=1_0,2=0_0". An entry
		// without an '=' is skipped; a duplicate level key makes ToDictionary throw.
		return s.Split (new[]{ ',' }, StringSplitOptions.RemoveEmptyEntries).Where (m => m.Contains ('=')).ToDictionary (m => m.Split ('=')[0], m => m.Split ('=')[1]);
	}

	public static void updateGameType1LevelInfo(int lvlNo, int isUnlocked, int progress) {
		Dictionary<string, string> levels = getGameType1LevelsDict ();
		// This adds the level or overwrites its entry, and then the whole list is rejoined in
		// dictionary order and saved.
		levels [lvlNo.ToString()] = string.Format (ISUNLOCKED_PROGRESS, isUnlocked, progress);
		string output = string.Join(",", levels.Select(m=>m.Key + "=" + m.Value).ToArray());

		updateValue (output, SaveType.gameType1Levels);
	}

	public static void updateValue (string val, SaveType saveType)
	{
		if (saveType == SaveType.coins || saveType == SaveType.lives) {
			// The delta is applied to the digest-checked current value, which is the default 0
			// when the entry is missing or fails its check.
			int oldVal = int.Parse(getValue (saveType));
			int newVal = int.Parse(val);

			if (oldVal + newVal < 0) {
				val = "0";
			} else {
				val = (oldVal + newVal).ToString();
			}
		}
		saveInPlayerPref(getKeyForType(saveType), val);
	}

	public static string getValue (SaveType saveType)
	{
		return retrieveValueFromPlayerPrefForKey (getKeyForType (saveType), saveType);
	}

	private static void saveInPlayerPref (string key, string value)
	{
		// A null key, which comes from a SaveType with no key, or an empty value writes nothing.
		if (string.IsNullOrEmpty (key) || string.IsNullOrEmpty (value)) {
			return;
		}

		string hash = Md5Sum (value);
		// The entry is stored as value^digest, so a value that contains '^' splits into more than
		// two parts on read and is deleted there.
		string valueString = value + '^' + hash;
		PlayerPrefs.SetString (key, valueString);
	}

	private static string retrieveValueFromPlayerPrefForKey (string key, SaveType saveType)
	{
		if (string.IsNullOrEmpty (key)) {
			return getDefaultValue (saveType);
		}

		string value = PlayerPrefs.GetString (key);
		
		if (string.IsNullOrEmpty (value)) {
			return getDefaultValue (saveType);
		}


		string[] valueArray = value.Split ('^');
		
		// A two-part entry with a wrong digest is kept but read as the default, while an entry of
		// any other shape is removed.
		if (valueArray.Length == 2) {
			string val = valueArray [0];
			string hash = valueArray [1];
			string calculatedHash = Md5Sum (val);
			
			if (calculatedHash.Equals (hash)) {
				return val;
			}
		} else {
			deleteKeyFromPlayerPrefs(key);
		}
		
		return getDefaultValue (saveType);
	}
	
	private static string getDefaultValue (SaveType saveType)
	{
		if (saveType == SaveType.coins) {
			return "0";
		} else if (saveType == SaveType.curLvl) {
			return "1";
		}else if (saveType == SaveType.lives) {
			return "0";
		} else if (saveType == SaveType.score) {
			return "0";
		}else if (saveType == SaveType.gameStyle1BestScore) {
			return "0";
		}else if (saveType == SaveType.gameStyle2BestScore) {
			return "0";
		}else if (saveType == SaveType.gameStyle3BestScore) {
			return "0";
		}else if (saveType == SaveType.showAds) {
			return "0";
		}else if (saveType == SaveType.showCCircleBtn) {
			return "1";
		}else if (saveType == SaveType.showCWheelBtn) {
			return "1";
		}

		// Types not listed here, such as showTutorial, gameType1Levels and freeLifeTimer, default
		// to empty.
		return string.Empty;
	}

	private static string getKeyForType (SaveType saveType)
	{
		string key = null;

		if (saveType == SaveType.curLvl) {
			key = KEY_CUR_LVL;
		}else if (saveType == SaveType.score) {
			key = KEY_SCORE;
		}else if (saveType == SaveType.lives) {
			key = KEY_LIVES;
		}else if (saveType == SaveType.coins) {
			key = KEY_COINS;
		}else if (saveType == SaveType.gameType1Levels) {
			key = KEY_G_T_1_LVLS;
		}else if (saveType == SaveType.freeLifeTimer) {
			key = KEY_FREE_LIFE_T;
		}else if (saveType == SaveType.gameStyle1BestScore) {
			key = KEY_S1_BEST_SCORE;
		}else if (saveType == SaveType.gameStyle2BestScore) {
			key = KEY_S2_BEST_SCORE;
		}else if (saveType == SaveType.gameStyle3BestScore) {
			key = KEY_S3_BEST_SCORE;
		}else if (saveType == SaveType.showAds) {
			key = KEY_SHOW_ADS;
		}else if (saveType == SaveType.showTutorial) {
			key = KEY_SHOW_TUT;
		}else if (saveType == SaveType.showCCircleBtn) {
			key = KEY_SHOW_CC;
		}else if (saveType == SaveType.showCWheelBtn) {
			key = KEY_SHOW_CW;
		}

		// This returns null for any unmatched type, which makes saves write nothing and reads
		// return the default.
		return key;
	}

	private static string Md5Sum (string s)
	{
		// A fixed suffix is appended before hashing, so the digest differs from a plain MD5 of the
		// value.
		s += "SALT_PLACEHOLDER";

		MD5 md5 = MD5.Create ();
		byte[] bytes = md5.ComputeHash (Encoding.Default.GetBytes (s));
		
		StringBuilder sb = new StringBuilder ();
		for (int i = 0; i < bytes.Length; i++) {
			// Each byte becomes two lowercase hex characters, which gives a 32-character digest.
			sb.Append (bytes [i].ToString ("x2"));
		}
		
		return sb.ToString ();
	}

	//Delete marked keys in playerPref
	public static void deleteKeyFromPlayerPrefs (string key)
	{
		PlayerPrefs.DeleteKey (key);
	}
	
	public static void deleteAllDataInPlayerPrefs ()
	{
		PlayerPrefs.DeleteAll ();
	}



	public static void getSoundsSavedData ()
	{
		// 0 means on, and an unset key reads as 0, so both flags default to on.
		isMusicOn = PlayerPrefs.GetInt (KEY_MUSIC) == 0;
		isSoundsOn = PlayerPrefs.GetInt (KEY_SOUNDS) == 0;
	}
	
	public static void saveMusicState (bool isOn)
	{
		isMusicOn = isOn;
		// The inverted encoding matches what getSoundsSavedData reads.
		PlayerPrefs.SetInt (KEY_MUSIC, isOn ? 0 : 1);
	}
	
	public static void saveSoundsState (bool isOn)
	{
		isSoundsOn = isOn;
		PlayerPrefs.SetInt (KEY_SOUNDS, isOn ? 0 : 1);
	}



}
