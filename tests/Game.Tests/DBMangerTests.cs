using System;
using System.Reflection;
using Gapi.Constants;
using UnityEngine;
using Xunit;

// PlayerPrefs is one shared store, so every test stays in this class and starts from an empty one.
public class DBMangerTests
{
	public DBMangerTests ()
	{
		DBManger.deleteAllDataInPlayerPrefs ();
	}

	// The stored key of a type, read from DBManger's own constant.
	static string key (string constName)
	{
		// The constants are not public, so reflection reads them; a renamed constant makes
		// GetField return null and this line throw.
		return (string)typeof(DBManger).GetField (constName, BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue ();
	}

	[Fact]
	public void firstRunSetupWritesTheDefaults ()
	{
		DBManger.version1_0Schema ();

		Assert.Equal ("kadi", DBManger.getValue (SaveType.gameType1Levels));
		Assert.Equal ("0", DBManger.getValue (SaveType.coins));
		Assert.Equal ("1", DBManger.getFreeLiveCount ());
		foreach (var type in new[]{ SaveType.gameStyle1BestScore, SaveType.gameStyle2BestScore, SaveType.gameStyle3BestScore }) {
			Assert.Equal ("0", DBManger.getValue (type));
		}
		foreach (var type in new[]{ SaveType.showAds, SaveType.showTutorial, SaveType.showCCircleBtn, SaveType.showCWheelBtn }) {
			Assert.Equal ("1", DBManger.getValue (type));
		}
		// The timer depends on the clock, so only its presence is checked.
		Assert.NotEqual (string.Empty, DBManger.getValue (SaveType.freeLifeTimer));
	}

	[Fact]
	public void freeLifeTimerIsTwentyMinutesFromNowInUnixTime ()
	{
		// Taken before the call, so the two-second window covers the time between.
		long expected = DateTimeOffset.UtcNow.ToUnixTimeSeconds () + 20 * 60;
		DBManger.saveFreeLifeTimer ();

		long saved = long.Parse (DBManger.getValue (SaveType.freeLifeTimer));
		Assert.InRange (saved, expected - 2, expected + 2);
	}

	[Fact]
	public void livesCountGoesUpAndDown ()
	{
		DBManger.incrementFreeLiveCount ();
		DBManger.incrementFreeLiveCount ();
		Assert.Equal ("2", DBManger.livesCount);

		DBManger.decrementFreeLiveCount (1);
		Assert.Equal ("1", DBManger.livesCount);
		Assert.Equal ("1", DBManger.getFreeLiveCount ());
	}

	[Fact]
	public void coinsAreARunningTotal ()
	{
		DBManger.updateValue ("5", SaveType.coins);
		DBManger.updateValue ("3", SaveType.coins);
		DBManger.updateValue ("-2", SaveType.coins);

		// 5 + 3 - 2 = 6.
		Assert.Equal ("6", DBManger.getValue (SaveType.coins));
	}

	[Fact]
	public void scoresLevelAndFlagsEachKeepTheirOwnValueOrDefault ()
	{
		var types = new[]{ SaveType.score, SaveType.curLvl, SaveType.gameStyle1BestScore, SaveType.gameStyle2BestScore,
			SaveType.gameStyle3BestScore, SaveType.showAds, SaveType.showTutorial, SaveType.showCCircleBtn, SaveType.showCWheelBtn };
		// Matches types by index; curLvl defaults to "1" and showTutorial to an empty string when
		// unset.
		var defaults = new[]{ "0", "1", "0", "0", "0", "0", "", "1", "1" };

		for (int i = 0; i < types.Length; i++) {
			Assert.Equal (defaults [i], DBManger.getValue (types [i]));
			// Distinct values per type reveal any two types sharing one entry.
			DBManger.updateValue ((100 + i).ToString (), types [i]);
		}
		for (int i = 0; i < types.Length; i++) {
			Assert.Equal ((100 + i).ToString (), DBManger.getValue (types [i]));
		}
	}

	[Fact]
	public void levelProgressChangesOneLevelAndKeepsTheOthers ()
	{
		DBManger.version1_0Schema ();
		DBManger.updateGameType1LevelInfo (1, 1, 0);
		Assert.Equal ("1=1_0", DBManger.getValue (SaveType.gameType1Levels));

		DBManger.updateValue ("1=1_0,2=0_0", SaveType.gameType1Levels);
		DBManger.updateGameType1LevelInfo (2, 1, 40);

		Assert.Equal (2, DBManger.getGameType1LevelsDict ().Count);
		Assert.Equal (1, DBManger.getGameType1IsLevelUnlocked (1));
		Assert.Equal (0, DBManger.getGameType1BestScoreForLevel (1));
		Assert.Equal (1, DBManger.getGameType1IsLevelUnlocked (2));
		Assert.Equal (40, DBManger.getGameType1BestScoreForLevel (2));
	}

	[Fact]
	public void clearingDeletesOneKeyOrEverything ()
	{
		DBManger.updateValue ("9", SaveType.coins);
		DBManger.saveMusicState (false);
		DBManger.deleteKeyFromPlayerPrefs (key ("KEY_COINS"));
		Assert.Equal ("0", DBManger.getValue (SaveType.coins));
		Assert.True (PlayerPrefs.HasKey (key ("KEY_MUSIC")));

		DBManger.deleteAllDataInPlayerPrefs ();
		DBManger.getSoundsSavedData ();
		Assert.True (DBManger.isMusicOn);
	}

	[Fact]
	public void soundAndMusicSettingsAreSavedAndOnWhenUnset ()
	{
		DBManger.getSoundsSavedData ();
		Assert.True (DBManger.isMusicOn);
		Assert.True (DBManger.isSoundsOn);

		DBManger.saveMusicState (false);
		DBManger.saveSoundsState (true);
		// Set opposite to the saved states, so the assertions prove the load overwrote them.
		DBManger.isMusicOn = true;
		DBManger.isSoundsOn = false;
		DBManger.getSoundsSavedData ();
		Assert.False (DBManger.isMusicOn);
		Assert.True (DBManger.isSoundsOn);
	}

	[Fact]
	public void editedValueGivesDefaultAndStaysInPlace ()
	{
		DBManger.updateValue ("7", SaveType.coins);
		// Keeps the part after '^' and swaps only the value before it.
		string edited = "999^" + PlayerPrefs.GetString (key ("KEY_COINS")).Split ('^') [1];
		PlayerPrefs.SetString (key ("KEY_COINS"), edited);

		// An entry whose value no longer matches its second part reads as the default and stays
		// stored.
		Assert.Equal ("0", DBManger.getValue (SaveType.coins));
		Assert.Equal (edited, PlayerPrefs.GetString (key ("KEY_COINS")));
	}

	[Fact]
	public void entryNotSplittingInTwoIsDeletedAndGivesDefault ()
	{
		// A value holding '^' leaves the entry in three parts; it is removed and reads as the
		// default.
		DBManger.updateValue ("1^2", SaveType.score);

		Assert.Equal ("0", DBManger.getValue (SaveType.score));
		Assert.False (PlayerPrefs.HasKey (key ("KEY_SCORE")));
	}

	[Fact]
	public void coinsAndLivesNeverGoBelowZero ()
	{
		DBManger.updateValue ("3", SaveType.coins);
		// 3 - 5 clamps to 0.
		DBManger.updateValue ("-5", SaveType.coins);
		Assert.Equal ("0", DBManger.getValue (SaveType.coins));

		DBManger.incrementFreeLiveCount ();
		// Lives go from 1, and 1 - 4 clamps to 0.
		DBManger.decrementFreeLiveCount (4);
		Assert.Equal ("0", DBManger.livesCount);
	}

	[Fact]
	public void firstRunSetupWritesNothingOnceLevelsExist ()
	{
		DBManger.version1_0Schema ();
		DBManger.updateValue ("4", SaveType.coins);
		// Levels now exist, so this writes nothing and the 4 coins survive.
		DBManger.version1_0Schema ();

		Assert.Equal ("4", DBManger.getValue (SaveType.coins));
		Assert.Equal ("1", DBManger.getFreeLiveCount ());
	}

	[Fact]
	public void emptyValueIsNeverWritten ()
	{
		DBManger.updateValue ("5", SaveType.score);
		// An empty value is skipped, so 5 stays.
		DBManger.updateValue (string.Empty, SaveType.score);

		Assert.Equal ("5", DBManger.getValue (SaveType.score));
	}
}
