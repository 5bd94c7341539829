/*
 * Checks that the player's progress and settings survive between launches, and that GameData's
 * coin and level rules hold. Each test starts from ResetHost with a new temporary data folder and
 * changes data through GameData or the settings manager. To play a relaunch, a test saves, then
 * clears the cached statics, so the next GameData.Instance reads the file back from disk. One test
 * uses the Game Center binding's test sign-in to check what is sent, and what is restored, once a
 * player signs in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
	/// <summary>
	/// The folder is a new GUID under the temp path, so no test can read another's save.
	/// ProcessStatics.Reset runs last and drops GameData's cached instance. The first
	/// GameData.Instance afterwards then loads against this folder.
	/// </summary>
	private static void ResetHost()
	{
		Host.Reset();
		ServicesAssets.Register();
		Host.DataFolder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		ProcessStatics.Reset();
	}

	/// <summary>
	/// The tests treat persistentDataPath as the folder that Host.DataFolder names. The settings
	/// test reads it back to point a reset host at the same data.
	/// </summary>
	private static string SavePath()
	{
		return Path.Combine( Application.persistentDataPath, "savegamedata.xml" );
	}

	[Fact]
	public void ProgressSavedIsReadBackOnTheNextLaunch()
	{
		ResetHost();
		// The first GameData.Instance on an empty folder counts as launch 1 and writes the save
		// file at once, as the next assert checks.
		Assert.Equal( 1, GameData.Instance.CurrentPlayerData.LaunchCount );
		Assert.True( File.Exists( SavePath() ) );
		GameData.Instance.AddCoins( 120, false );
		// Exactly the first threshold's score lifts the player from level 0 to level 1, as the
		// reload asserts expect.
		GameData.Instance.AddScore( GameManager.ScoreToLevelUp[0] );
		GameData.Instance.CurrentPlayerData.UnlockedScareCards.Add( ScareCard.JoeRanft );
		GameData.Save();

		// Save has written the file; dropping the cached GameData makes the next Instance load it
		// as a second launch, which is why LaunchCount reads 2.
		ProcessStatics.Reset();

		Assert.Equal( 120, GameData.Instance.CurrentPlayerData.Coins );
		Assert.Equal( 1, GameData.Instance.PlayerLevel );
		Assert.Equal( GameManager.ScoreToLevelUp[0], GameData.Instance.CurrentCharacterLevelProgression.CumulativeScore );
		Assert.Equal( new List<ScareCard> { ScareCard.JoeRanft }, GameData.Instance.CurrentPlayerData.UnlockedScareCards );
		Assert.Equal( 2, GameData.Instance.CurrentPlayerData.LaunchCount );
	}

	[Fact]
	public void ACorruptSaveStartsANewGameThatCanBeSaved()
	{
		ResetHost();
		// The file stops inside an open element, so it cannot be parsed. The asserts then expect a
		// new player: no coins, and only the first of four characters unlocked.
		File.WriteAllText( SavePath(), "<GameData><CurrentPlayerData>" );

		Assert.Equal( 0, GameData.Instance.CurrentPlayerData.Coins );
		Assert.Equal( new List<bool> { true, false, false, false }, GameData.Instance.CurrentPlayerData.CharacterLockStatus );
		GameData.Instance.AddCoins( 10, false );
		// Saving and reloading reads back 10 coins, so the new game's save replaced the unreadable
		// file.
		GameData.Save();
		ProcessStatics.Reset();

		Assert.Equal( 10, GameData.Instance.CurrentPlayerData.Coins );
	}

	[Fact]
	public void SpendingMoreCoinsThanHeldLeavesNone()
	{
		ResetHost();
		// With its default arguments AddCoins credits both the balance and the run's tally.
		// SpendCoins takes only from the balance, hence 70 against 100.
		GameData.Instance.AddCoins( 100 );
		GameData.Instance.SpendCoins( 30 );
		Assert.Equal( 70, GameData.Instance.CurrentPlayerData.Coins );
		Assert.Equal( 100, GameData.Instance.CurrentRunData.Coins );

		// Spending 500 out of 70 floors the balance at 0 rather than going negative. TotalCoins
		// keeps the 100 earned over the player's lifetime.
		GameData.Instance.SpendCoins( 500 );

		Assert.Equal( 0, GameData.Instance.CurrentPlayerData.Coins );
		Assert.Equal( 100, GameData.Instance.CurrentPlayerData.TotalCoins );
	}

	[Fact]
	public void ScoreRaisesTheLevelAtEachThresholdAndUnlocksWhatTheLevelUnlocks()
	{
		ResetHost();
		// One point short of the first threshold leaves level 0 and no level-up flag; the next
		// single point crosses it.
		GameData.Instance.AddScore( GameManager.ScoreToLevelUp[0] - 1 );
		Assert.Equal( 0, GameData.Instance.PlayerLevel );
		Assert.False( GameData.Instance.CurrentRunData.HasLevelledUp );

		GameData.Instance.AddScore( 1 );

		Assert.Equal( 1, GameData.Instance.PlayerLevel );
		Assert.True( GameData.Instance.CurrentRunData.HasLevelledUp );
		// Right on a threshold, progress toward the next level restarts at 0.
		Assert.Equal( 0.0f, GameManager.GetPercentToNextLevelUp( GameManager.ScoreToLevelUp[0] ) );
		// The first magnet level unlocks at level 1 and is free.
		Assert.Equal( 0, GameData.Instance.CurrentPlayerData.BoostUnlockLevel[(int)PowerupType.Magnet] );
		Assert.False( GameData.Instance.CurrentPlayerData.HasNewCharacterUnlocked );

		// Sulley unlocks at level 6 counted from 1, that is level 5.
		GameData.Instance.AddScore( GameManager.GetCumulativeScoreForLevel( 5 ) - GameManager.GetCumulativeScoreForLevel( 1 ) );
		Assert.True( GameData.Instance.CurrentPlayerData.HasNewCharacterUnlocked );
		// The second magnet level, at level 7, costs coins: it is not given.
		GameData.Instance.AddScore( GameManager.GetCumulativeScoreForLevel( 7 ) - GameManager.GetCumulativeScoreForLevel( 5 ) );
		Assert.Equal( 7, GameData.Instance.PlayerLevel );
		Assert.Equal( 0, GameData.Instance.CurrentPlayerData.BoostUnlockLevel[(int)PowerupType.Magnet] );
	}

	[Fact]
	public void NoLevelUpPastTheLevelCap()
	{
		ResetHost();
		// The cumulative score for level 40 at least reaches the cap, as the assert shows: the
		// level stops at kMaxPlayerLevel.
		GameData.Instance.AddScore( GameManager.GetCumulativeScoreForLevel( 40 ) );
		Assert.Equal( GameManager.kMaxPlayerLevel, GameData.Instance.PlayerLevel );
		// The flag is cleared by hand, so the next assert only sees what the extra score does at
		// the cap.
		GameData.Instance.CurrentRunData.HasLevelledUp = false;

		GameData.Instance.AddScore( GameManager.ScoreToLevelUp[0] );

		Assert.False( GameData.Instance.CurrentRunData.HasLevelledUp );
		Assert.Equal( GameManager.kMaxPlayerLevel, GameData.Instance.PlayerLevel );
	}

	[Fact]
	public void VolumesSetInTheSettingsAreAppliedSavedAndReloaded()
	{
		ResetHost();
		string lz_Folder = Application.persistentDataPath;
		SettingsManager lo_Settings = ManagerSingleton<SettingsManager>.Instance;
		lo_Settings.GameSettings.MusicVolume = 0.25f;
		lo_Settings.GameSettings.SFXVolume = 0.5f;
		// ApplyGameSettings pushes the settings' volumes into AudioManager; the music factor is
		// checked before any relaunch.
		lo_Settings.ApplyGameSettings();
		Assert.Equal( 0.25f, ManagerSingleton<AudioManager>.Instance.MusicVolumeFactorForSettings );

		// Resetting the host and pointing it at the same folder plays a relaunch on existing data.
		// The volumes can only come back from what was written to disk.
		Host.Reset();
		Host.DataFolder = lz_Folder;

		Assert.Equal( 0.25f, ManagerSingleton<SettingsManager>.Instance.GameSettings.MusicVolume );
		Assert.Equal( 0.25f, ManagerSingleton<AudioManager>.Instance.MusicVolumeFactorForSettings );
		Assert.Equal( 0.5f, ManagerSingleton<AudioManager>.Instance.SFXVolumeFactorForSettings );
	}

	[Fact]
	public void GameCenterGetsWhatIsReportedWhileSignedInAndRestoresTheCounters()
	{
		ResetHost();
		// A fresh random identity means the server has no earlier progress for this player.
		string lz_Player = Guid.NewGuid().ToString();
		GameData.Instance.AddCoins( 2000, false );
		// Reported while signed out; the later check that BigBucks is at 100% shows it was held
		// and sent on sign-in.
		UnityService<GameCenterService>.Instance.SendAchievementsAndScores();
		// Progress kept on the server by another device; another player has a score on a board this one has none on.
		GameCenterBinding.SignInForTest( Guid.NewGuid().ToString() );
		GameCenterBinding.reportScore( 10, "ToxicityChallengeScore" );
		// Progress this player already has on the server: half of one achievement and a board
		// score.
		GameCenterBinding.SignInForTest( lz_Player );
		GameCenterBinding.reportAchievement( "Bazillionnaire", 50.0f );
		GameCenterBinding.reportScore( 900, "CatchBelnonoScore" );
		try
		{
			Host.Step( 10 );

			Assert.True( UnityService<GameCenterService>.Instance.IsLogged );
			// Counters are rebuilt from the server: 50% of the achievement reads back as 50000
			// total coins, and the board score as 900. The spendable balance stays at its local
			// 2000.
			Assert.Equal( 50000, GameData.Instance.CurrentPlayerData.TotalCoins );
			Assert.Equal( 900.0f, GameData.Instance.CurrentPlayerData.TotalCatchBelnonoScore );
			Assert.Equal( 2000, GameData.Instance.CurrentPlayerData.Coins );

			List<GameCenterAchievement> lk_Sent = null;
			Action<List<GameCenterAchievement>> lo_Loaded = a => lk_Sent = a;
			// The handler is attached for one frame and removed, so it does not outlive the test
			// in process-wide event state.
			GameCenterManager.achievementsLoaded += lo_Loaded;
			GameCenterBinding.getAchievements();
			Host.Step();
			GameCenterManager.achievementsLoaded -= lo_Loaded;
			// Reported before sign-in and sent on it.
			Assert.Equal( 100.0f, lk_Sent.Find( a => a.identifier == "BigBucks" ).percentComplete );
			Assert.Equal( 50.0f, lk_Sent.Find( a => a.identifier == "Bazillionnaire" ).percentComplete );
		}
		finally
		{
			// Signing out in finally keeps a failed assert from leaving the binding signed in for
			// the tests that run after this one.
			GameCenterBinding.SignInForTest( null );
		}
	}
}
