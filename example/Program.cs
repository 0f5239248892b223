// Plays the game's part: calls DBManger as the game's scripts would and prints what comes back.
using System;
using Gapi.Constants;
using UnityEngine;

// The schema call comes first, before any value below is read or written.
DBManger.version1_0Schema ();
Console.WriteLine ("coins " + DBManger.getValue (SaveType.coins) + ", lives " + DBManger.getFreeLiveCount ()
	+ ", show ads " + DBManger.getValue (SaveType.showAds));
Console.WriteLine ("free life due at " + DBManger.getValue (SaveType.freeLifeTimer));

DBManger.incrementFreeLiveCount ();
DBManger.decrementFreeLiveCount (5);
Console.WriteLine ("lives after +1 and -5: " + DBManger.livesCount);

// Amounts go in as strings, and the second call passes a negative number; the next label reads
// them as +120 and -20.
DBManger.updateValue ("120", SaveType.coins);
DBManger.updateValue ("-20", SaveType.coins);
Console.WriteLine ("coins after +120 and -20: " + DBManger.getValue (SaveType.coins));

DBManger.updateValue ("4", SaveType.curLvl);
DBManger.updateValue ("2500", SaveType.gameStyle1BestScore);
DBManger.updateValue ("0", SaveType.showTutorial);
Console.WriteLine ("level " + DBManger.getValue (SaveType.curLvl) + ", best score " + DBManger.getValue (SaveType.gameStyle1BestScore)
	+ ", tutorial " + DBManger.getValue (SaveType.showTutorial) + ", score " + DBManger.getValue (SaveType.score));

// The whole gameType1Levels string is written directly, before the two updateGameType1LevelInfo
// calls below run.
DBManger.updateValue ("1=1_0,2=0_0,3=0_0", SaveType.gameType1Levels);
DBManger.updateGameType1LevelInfo (1, 1, 75);
DBManger.updateGameType1LevelInfo (2, 1, 0);
Console.WriteLine ("levels " + string.Join (",", DBManger.getGameType1LevelsDict ()) + "; level 1 best "
	+ DBManger.getGameType1BestScoreForLevel (1) + ", level 2 unlocked " + DBManger.getGameType1IsLevelUnlocked (2));

DBManger.saveMusicState (false);
DBManger.saveSoundsState (true);
// getSoundsSavedData runs after both saves and before isMusicOn and isSoundsOn are read.
DBManger.getSoundsSavedData ();
Console.WriteLine ("music " + DBManger.isMusicOn + ", sounds " + DBManger.isSoundsOn);

// The in-memory PlayerPrefs stores this string under lastScene, so the HasKey check below shows
// whether deleteKeyFromPlayerPrefs removed the key.
PlayerPrefs.SetString ("lastScene", "level2");
DBManger.deleteKeyFromPlayerPrefs ("lastScene");
Console.WriteLine ("lastScene kept after deleting it: " + PlayerPrefs.HasKey ("lastScene"));

DBManger.deleteAllDataInPlayerPrefs ();
// Called again after the clear, so the music flag printed next is read after it.
DBManger.getSoundsSavedData ();
Console.WriteLine ("after clearing: coins " + DBManger.getValue (SaveType.coins) + ", music " + DBManger.isMusicOn);
