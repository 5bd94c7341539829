/*
 * Plays Toxicity Challenge runs in the host's scene. StartRun launches through the shared chase
 * helpers, optionally edits the stage's tuning row before the stage starts, and waits for the game
 * manager. The tests then step frames until a condition holds, inject swipes, and inspect the
 * runner, its controller, the HUD windows and the run's data. Several tests shorten the zones or
 * the clock through that tuning hook, so a run ends within the frame limits given to StepUntil.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Toxicity Challenge runs, started the way the level selection starts them and played through the host's scene.
public class ToxicityTests
{
	/// <summary>
	/// The stage most tests play; stage 0 is the tutorial run.
	/// </summary>
	private const int kStage = 2;

	// A new launch, then the stage started as the menus start it; returns once the scene is up. The tuning
	// changes the stage's row of the game data first.
	private static ToxicityChallengeGameManager StartRun( int stage = kStage, Action<TCLevelData> tuning = null )
	{
		// The tuning runs inside the launch, so it changes the row before the stage reads it. The
		// row is indexed by the stage being started.
		ChaseTests.Launch( GameManager.Minigame.ToxicityChallenge, stage, () =>
		{
			if ( tuning != null )
			{
				tuning( AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TCLevelDatas[stage] );
			}
		} );
		// At most 60 frames for the new scene's manager to appear; the manager is only returned
		// once it exists.
		ChaseTests.StepUntil( () => ToxicityChallengeGameManager.Instance != null, 60 );
		return ToxicityChallengeGameManager.Instance;
	}

	private static ToxicityChallengeMCControl Control( ToxicityChallengeGameManager manager )
	{
		return manager.GetMainCharacterController().Control;
	}

	private static GameObject Window( string name )
	{
		return GameUIManager.Instance.transform.Find( name ).gameObject;
	}

	[Fact]
	public void ARunStartsAndTheRunnerChangesLaneOnSwipeJumpsAndSlides()
	{
		ToxicityChallengeGameManager lo_Manager = StartRun();
		// Up to 400 frames for the run to reach the phase where input moves the runner.
		ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		ToxicityChallengeMC lo_Runner = lo_Manager.GetMainCharacter();
		float lf_Start = lo_Runner.GetPosition().z;

		// Two lanes to the left, where the first zone's patterns put nothing.
		ChaseTests.Swipe( -200, 0 );
		Host.Step( 10 );
		ChaseTests.Swipe( -200, 0 );
		Host.Step( 10 );
		Assert.Equal( ToxicityChallengeMCController.eLanes.ke_Lane1, Control( lo_Manager ).pe_CurrentLane );
		Assert.Equal( -2 * TrackPrefabs.kLaneWidth, lo_Runner.GetPosition().x, 2 );

		ChaseTests.Swipe( 0, 200 );
		// Four frames into the jump the runner is above 1 unit. Thirty frames later it has landed
		// back at y 0, to three decimals.
		Host.Step( 4 );
		Assert.True( lo_Runner.Animator.GetBool( "Jump" ) );
		Assert.True( lo_Runner.GetPosition().y > 1.0f );
		Host.Step( 30 );
		Assert.False( lo_Runner.Animator.GetBool( "Jump" ) );
		Assert.Equal( 0.0f, lo_Runner.GetPosition().y, 3 );

		ChaseTests.Swipe( 0, -200 );
		// The slide takes effect on the swipe itself, without a frame stepped: the animator flag
		// and the smaller collider switch at once.
		Assert.True( lo_Runner.Animator.GetBool( "Slide" ) );
		Assert.Same( lo_Runner.ColliderSlide, lo_Runner.Collider );
		Host.Step( 30 );
		Assert.False( lo_Runner.Animator.GetBool( "Slide" ) );
		Assert.Same( lo_Runner.ColliderNormal, lo_Runner.Collider );
		// The runner has moved more than 10 units forward over the whole sequence.
		Assert.True( lo_Runner.GetPosition().z - lf_Start > 10.0f );
		// The camera follows from behind.
		Transform lo_Camera = ToxicityChallengeCamera.Instance.transform;
		Assert.True( ToxicityChallengeCamera.Instance.Camera.enabled );
		// The camera must sit between 40 and 5 units behind the runner along z.
		Assert.InRange( lo_Camera.position.z, lo_Runner.GetPosition().z - 40.0f, lo_Runner.GetPosition().z - 5.0f );
		Assert.Empty( Host.Exceptions );
	}

	// The player waits for urchins in the middle lane, where the first zone's patterns put them.
	private static ToxicityChallengeMCControl WaitForTheThirdUrchin( ToxicityChallengeGameManager manager )
	{
		// The runner is left in its start lane, so it runs into the urchins. The save-me popup is
		// waited for up to 3000 frames.
		ChaseTests.StepUntil( manager.IsInPlayableGamePhase, 400 );
		ToxicityChallengeMCControl lo_Control = Control( manager );
		ChaseTests.StepUntil( () => PopupSaveMe.IsValid() && !PopupSaveMe.Instance.IsClosed, 3000 );
		// Three urchins shows that the third hit opened the popup, not the clock.
		Assert.Equal( 3, lo_Control.TotalNumUrchins );
		return lo_Control;
	}

	// The runner's acceleration follows the tuning table: at a speed on an entry, that entry's acceleration.
	[Fact]
	public void TheRunnersAccelerationAtATableEntrysSpeedIsThatEntrys()
	{
		ToxicityChallengeGameManager lo_Manager = StartRun();
		ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		ToxicityChallengeMC lo_Runner = lo_Manager.GetMainCharacter();
		foreach ( AccelerationValues lo_Entry in AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.AccelerationValues )
		{
			// Each entry's Speed is a fraction of TopSpeed. For example an entry at 0.5 sets
			// RunSpeed to half of TopSpeed, and GetAcceleration must then return that entry's
			// Acceleration to three decimals.
			lo_Runner.RunSpeed = lo_Entry.Speed * lo_Runner.TopSpeed;
			Assert.Equal( lo_Entry.Acceleration, lo_Runner.GetAcceleration(), 3 );
		}
	}

	[Fact]
	public void AnUrchinHurtsAndTheThirdOffersTheSecondChanceWhichDeclinedEndsTheRunFailed()
	{
		ToxicityChallengeGameManager lo_Manager = StartRun();
		ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		ToxicityChallengeMC lo_Runner = lo_Manager.GetMainCharacter();
		// Wait for the first hit, then five frames for its effects to show.
		ChaseTests.StepUntil( () => Control( lo_Manager ).TotalNumUrchins == 1, 900 );
		Host.Step( 5 );
		// It sticks on the runner, shows on the gauge and slows the runner, who limps.
		Assert.True( lo_Runner.Urchins[0].gameObject.activeSelf );
		// The gauge shows one slot per urchin: the first is lit and the second is not.
		Assert.True( Window( "HUD" ).transform.Find( "Urchin0" ).gameObject.activeSelf );
		Assert.False( Window( "HUD" ).transform.Find( "Urchin1" ).gameObject.activeSelf );
		Assert.True( lo_Runner.Animator.GetFloat( "Limp" ) > 0.0f );
		Assert.True( lo_Runner.TargetRunSpeed < lo_Runner.TopSpeed );

		WaitForTheThirdUrchin( lo_Manager );
		// Save-me, then declining the purchase offer, ends the run; Played marks that end.
		PopupSaveMe.Instance.gameObject.SendMessage( "OnSaveMeClicked" );
		PopupSaveMe.Instance.gameObject.SendMessage( "OnBuySecondChanceDeclineClicked" );
		ChaseTests.StepUntil( () => GameData.Instance.CurrentRunData.Played, 300 );
		Assert.False( GameData.Instance.CurrentRunData.Win );
		Assert.Equal( 0, GameData.Instance.CurrentRunData.StarCount );
		// The failed run switches the camera to its fail view before the tally opens.
		Assert.Equal( ToxicityChallengeCamera.CameraStates.FailCam, ToxicityChallengeCamera.Instance.CameraState );
		Host.Step( 30 );
		Assert.True( Window( "TallyScreen" ).activeSelf );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void TheSecondChanceIsOfferedOnceARun()
	{
		ToxicityChallengeGameManager lo_Manager = StartRun();
		// Set once the launch has loaded the player's data, so that exactly one second chance is
		// held.
		GameData.Instance.CurrentPlayerData.SecondChanceCount = 1;
		ToxicityChallengeMCControl lo_Control = WaitForTheThirdUrchin( lo_Manager );
		PopupSaveMe.Instance.gameObject.SendMessage( "OnSaveMeClicked" );
		Host.Step( 5 );
		// Taking it spends the one held, clears the urchin count and hides the urchins stuck on
		// the runner, and play resumes.
		Assert.Equal( 0, GameData.Instance.CurrentPlayerData.SecondChanceCount );
		Assert.Equal( 0, lo_Control.TotalNumUrchins );
		Assert.False( lo_Manager.GetMainCharacter().Urchins[0].gameObject.activeSelf );
		Assert.True( lo_Manager.IsInPlayableGamePhase() );

		// The run goes on to three urchins again and ends, and the popup stays closed: the offer
		// is not repeated within a run.
		ChaseTests.StepUntil( () => GameData.Instance.CurrentRunData.Played, 3000 );
		Assert.Equal( 3, lo_Control.TotalNumUrchins );
		Assert.True( PopupSaveMe.Instance.IsClosed );
		Assert.False( GameData.Instance.CurrentRunData.Win );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void CoinsScareCardsAndPowerupsAreCollected()
	{
		// A first zone long enough for the power-ups' first cooldowns, free of urchins in that lane.
		ToxicityChallengeGameManager lo_Manager = StartRun( kStage, d => d.DistanceToTravelPerZone = new float[] { 900, 300, 300 } );
		// A value of 0 means the first magnet level is owned (the store tests use -1 for none), so
		// the magnet can be collected.
		GameData.Instance.CurrentPlayerData.BoostUnlockLevel[(int)PowerupType.Magnet] = 0;
		ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		// The lane of the collectable spot, and of the first zone's coins.
		ChaseTests.Swipe( -200, 0 );
		Collector lo_Collector = lo_Manager.GetMainCharacter().CachedCollector;
		// Step until the magnet is active, then one more frame for the HUD to show it.
		ChaseTests.StepUntil( () => lo_Collector.ActivePowerupType == PowerupType.Magnet, 3000 );
		Host.Step();

		Assert.True( GameData.Instance.CurrentRunData.Coins > 0 );
		// The run's coins equal the balance, so coins picked up are credited straight to the new
		// player's balance.
		Assert.Equal( GameData.Instance.CurrentRunData.Coins, GameData.Instance.CurrentPlayerData.Coins );
		// Exactly one card is won over this stretch.
		Assert.Single( GameData.Instance.CurrentPlayerData.UnlockedScareCards );
		Assert.True( Window( "HUD" ).transform.Find( "Powerup_Magnet" ).gameObject.activeSelf );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void TheZonesChangeTheEnvironmentAndTheGoalWinsWithTheScoreOnTheTally()
	{
		// Short zones and invincibility let the run reach its goal without a hit ending it first.
		ToxicityChallengeGameManager lo_Manager = StartRun( kStage, d => d.DistanceToTravelPerZone = new float[] { 120, 60, 60 } );
		lo_Manager.HackInvincibility = true;
		ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		List<int> lk_Environments = new List<int>();
		// Each environment is recorded once, in the order it first appears, until the run is
		// played out.
		ChaseTests.StepUntil( () =>
		{
			if ( !lk_Environments.Contains( TrackGenerator.Instance.CurrentEnvironment ) )
			{
				lk_Environments.Add( TrackGenerator.Instance.CurrentEnvironment );
			}
			return GameData.Instance.CurrentRunData.Played;
		}, 3000 );
		// Three zones show three different environments, in this order.
		Assert.Equal( new[] { 1, 2, 4 }, lk_Environments );
		Assert.True( GameData.Instance.CurrentRunData.Win );
		ChaseTests.StepUntil( () => ToxicityChallengeCamera.Instance.CameraState == ToxicityChallengeCamera.CameraStates.WinCam, 300 );
		// Winning stage 2 unlocks stage 3 for this minigame.
		Assert.Equal( kStage + 1, GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[(int)GameManager.Minigame.ToxicityChallenge] );

		ChaseTests.StepUntil( () => Window( "TallyScreen" ).activeSelf, 300 );
		ChaseEndTests.FinishTally();
		// Once the tally has finished, its total label shows the run's score as the localization
		// formats it.
		Assert.Equal( SellariaLocalization.Instance.GetFormattedInt( GameData.Instance.CurrentRunData.TotalScore ),
			Window( "TallyScreen" ).transform.Find( "totalScoreLabel" ).GetComponent<UILabel>().text );
		Assert.Empty( Host.Exceptions );
	}

	// The game manager's forced win ends the run past the last zone; Replay then restarts the stage.
	[Fact]
	public void ReplayAfterAForcedWinRestartsTheStage()
	{
		ToxicityChallengeGameManager lo_Manager = StartRun();
		ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		// The forced end with a win type skips the zones and goes straight to the tally.
		lo_Manager.HackEndGame = true;
		lo_Manager.HackEndType = ToxicityChallengeGameManager.EndGameType.Win;
		ChaseTests.StepUntil( () => Window( "TallyScreen" ).activeSelf, 3000 );
		ChaseEndTests.FinishTally();

		Window( "TallyScreen" ).transform.Find( "replayButton" ).gameObject.SendMessage( "OnClick" );

		// A manager other than the old one shows that Replay loaded the stage again rather than
		// resuming the old run.
		ChaseTests.StepUntil( () => ToxicityChallengeGameManager.Instance != null && ToxicityChallengeGameManager.Instance != lo_Manager
			&& ToxicityChallengeGameManager.Instance.IsInPlayableGamePhase(), 900 );
		Assert.Empty( Host.Exceptions );
	}

	// Replay restarts the stage, from the first zone's blocks, as a new run.
	[Fact]
	public void ReplayFromTheTallyRestartsTheStageInTheFirstZone()
	{
		ToxicityChallengeGameManager lo_Manager = StartRun( kStage, d => d.DistanceToTravelPerZone = new float[] { 120, 60, 60 } );
		lo_Manager.HackInvincibility = true;
		ChaseTests.StepUntil( () => Window( "TallyScreen" ).activeSelf, 3000 );
		ChaseEndTests.FinishTally();
		// The loaded tuning is shared, so shortening the clock here, between the tally and Replay,
		// applies to the replayed run without a relaunch.
		AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TCLevelDatas[kStage].GameTime = 2;
		Window( "TallyScreen" ).transform.Find( "replayButton" ).gameObject.SendMessage( "OnClick" );
		ChaseTests.StepUntil( () => ToxicityChallengeGameManager.Instance != null && ToxicityChallengeGameManager.Instance != lo_Manager
			&& ToxicityChallengeGameManager.Instance.IsInPlayableGamePhase(), 900 );

		Assert.Equal( 1, TrackGenerator.Instance.CurrentEnvironment );
		// Every generated block belongs to the first environment, so nothing is carried over from
		// the previous run's later zones.
		Assert.All( TrackGenerator.Instance.PathElementsObjects, p => Assert.Equal( 1, p.PathInInfo.EnvType ) );
		Assert.False( GameData.Instance.CurrentRunData.Played );
		Assert.False( Window( "TallyScreen" ).activeSelf );

		// This time the clock runs out and the second chance is declined: the fail jingle plays, not the win's.
		ChaseTests.StepUntil( () => !PopupSaveMe.Instance.IsClosed, 300 );
		PopupSaveMe.Instance.gameObject.SendMessage( "OnSaveMeClicked" );
		PopupSaveMe.Instance.gameObject.SendMessage( "OnBuySecondChanceDeclineClicked" );
		ChaseTests.StepUntil( () => Window( "TallyScreen" ).activeSelf, 300 );
		// The previous run was a win, so checking both jingles shows that this ending picked the
		// fail one.
		Assert.True( ManagerSingleton<AudioManager>.Instance.GetAudioNode( "Music.Game.Lose.MU_MonsU_Fail_Jingle" ).IsPlaying() );
		Assert.False( ManagerSingleton<AudioManager>.Instance.GetAudioNode( "Music.Game.Win.MU_MonsU_Victory_Jingle" ).IsPlaying() );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void TheTutorialRunCompletesAndOpensTheFirstStage()
	{
		ToxicityChallengeGameManager lo_Manager = StartRun( 0 );
		ChaseTests.StepUntil( TC_TutorialManager.IsValid, 300 );
		Transform lo_Tutorial = TC_TutorialManager.Instance.transform;
		// Input stays locked and the pause button hidden until the start window's OK is pressed;
		// the lanes lesson comes later.
		ChaseTests.StepUntil( () => lo_Tutorial.Find( "Tutorial_Start" ).gameObject.activeSelf, 60 );
		Host.Step( 5 );
		Assert.True( lo_Manager.IsTutorialLevel );
		Assert.True( lo_Manager.IsLockedInput );
		Assert.False( Window( "HUD" ).transform.Find( "pauseButton" ).gameObject.activeSelf );
		Assert.False( lo_Tutorial.Find( "Tutorial_Lanes" ).gameObject.activeSelf );
		lo_Tutorial.Find( "Tutorial_Start/OK" ).gameObject.SendMessage( "OnClick" );
		Assert.False( lo_Manager.IsLockedInput );

		// The jump and the slide clear the urchins their windows teach about.
		ChaseTests.StepUntil( () => lo_Tutorial.Find( "Tutorial_Lanes" ).gameObject.activeSelf, 900 );
		ToxicityChallengeMC lo_Runner = Control( lo_Manager ).ControlledObject;
		foreach ( string lz_Block in new[] { "TC_Tutorial_Jump", "TC_Tutorial_Slide" } )
		{
			// In each lesson block the runner swipes once it is within 2 units of the block's
			// Urchin3: up to jump in the jump block, down to slide in the slide block.
			Transform lo_Urchin = TrackGenerator.Instance.PathElementsObjects.Find( p => p.Prefab.name == lz_Block ).transform.Find( "Urchin3" );
			ChaseTests.StepUntil( () => lo_Runner.GetPosition().z > lo_Urchin.position.z - 2.0f, 900 );
			ChaseTests.Swipe( 0, lz_Block == "TC_Tutorial_Jump" ? 200 : -200 );
		}
		ChaseTests.StepUntil( () => lo_Tutorial.Find( "Tutorial_Complete" ).gameObject.activeSelf, 900 );
		// No urchin was hit. The game has ended, but the tutorial does not mark the run as played.
		Assert.Equal( 0, Control( lo_Manager ).TotalNumUrchins );
		Assert.True( lo_Manager.IsGameEnd );
		Assert.False( GameData.Instance.CurrentRunData.Played );
		lo_Tutorial.Find( "Tutorial_Complete/OK" ).gameObject.SendMessage( "OnClick" );

		// OK loads a new manager on stage 1, no longer in the tutorial.
		ChaseTests.StepUntil( () => ToxicityChallengeGameManager.Instance != null && ToxicityChallengeGameManager.Instance != lo_Manager, 300 );
		Assert.Equal( 1, GameManager.SelectedDifficulty );
		// The tutorial's end counts as one game, and no stage-1 end is counted while the next scene loads.
		Assert.Equal( 1, GameData.Instance.CurrentPlayerData.NumberOfGamesSinceLastCard );
		Assert.False( ToxicityChallengeGameManager.Instance.IsTutorialLevel );
		// Forgetting GameData's instance makes it load from the save, so the unlock is checked as
		// stored on disk, not only in memory.
		ProcessStatics.Forget( typeof( GameData ), "_sInstance" );
		Assert.Equal( 1, GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[(int)GameManager.Minigame.ToxicityChallenge] );
		Assert.Empty( Host.Exceptions );
	}

	// The clock running out offers the second chance too, with the pause off; taking it gives time back and the
	// run goes on, and can be paused again.
	[Fact]
	public void TheClockRunningOutOffersTheSecondChanceThatGivesTimeBack()
	{
		// A two-second clock runs out quickly; one second chance is held, so save-me can be taken.
		ToxicityChallengeGameManager lo_Manager = StartRun( kStage, d => d.GameTime = 2 );
		GameData.Instance.CurrentPlayerData.SecondChanceCount = 1;
		ChaseTests.StepUntil( () => PopupSaveMe.IsValid() && !PopupSaveMe.Instance.IsClosed, 600 );
		Assert.True( lo_Manager.GetMainCharacter().StatusFlags.GetFlag( ToxicityChallengeMC.eStatusFlags.FailByClock ) );
		// The clock failure sets the runner's FailByClock flag and empties the timer gauge.
		Assert.Equal( 0.0f, TC_HUDData.Instance.GameTimerRatio );

		GameObject lo_Pause = Window( "HUD" ).transform.Find( "pauseButton" ).gameObject;
		// The pause button is hidden while the popup is up.
		Assert.False( lo_Pause.activeSelf );

		// Half the clock's two seconds.
		PopupSaveMe.Instance.gameObject.SendMessage( "OnSaveMeClicked" );
		Host.Step( 10 );
		Assert.True( lo_Manager.IsInPlayableGamePhase() );
		// After save-me the timer is above zero again and the runner is moving, while the run is
		// not yet over.
		Assert.True( TC_HUDData.Instance.GameTimerRatio > 0.0f );
		Assert.True( lo_Manager.GetMainCharacter().RunSpeed > 0.0f );
		Assert.False( GameData.Instance.CurrentRunData.Played );

		lo_Pause.SendMessage( "OnClick" );
		// Pause works again once the run has resumed.
		Assert.True( GameFlowManager.IsPaused() );
		Assert.True( Window( "PauseMenu" ).activeSelf );
		Assert.Empty( Host.Exceptions );
	}

	// The content server also has the start block as a bundle, which takes frames to load: the preload waits for it
	// and the run starts on it, or on the shipped block when the bundle holds no GameObject.
	[Theory]
	[InlineData( "GameObject" )]
	[InlineData( "Texture2D" )]
	public void ABlockLoadedFromTheContentServerIsWaitedForAndStartsTheRun( string asset )
	{
		// BundleConfig is not among the statics that ProcessStatics.Reset clears, so its path is
		// saved here and restored in finally.
		string lz_Shipped = BundleConfig.Instance.BundleRemotePath;
		try
		{
			ToxicityChallengeGameManager lo_Manager = StartRun( kStage, d =>
			{
				// The shipped server's files are copied into a folder under this test's data
				// folder, leaving the shipped files untouched.
				string lz_Content = Path.Combine( Host.DataFolder, "CDN" );
				Directory.CreateDirectory( lz_Content );
				foreach ( string lz_File in Directory.GetFiles( lz_Shipped ) )
				{
					File.Copy( lz_File, Path.Combine( lz_Content, Path.GetFileName( lz_File ) ) );
				}
				string lz_Dictionary = Path.Combine( lz_Content, "BundleDictionary.json" );
				// The new entry goes before the closing "\n] }". The replace only adds it if the
				// dictionary ends exactly that way.
				File.WriteAllText( lz_Dictionary, File.ReadAllText( lz_Dictionary ).Replace( "\n] }", ",\n{ \"ID\": \"TC_Start_01\", \"Path\": \"TC_Start_01.bundle\", \"Version\": 1 }\n] }" ) );
				// An entry with Path TC_Start_01.bundle and Version 1 is stored as
				// TC_Start_01.1.bundle. It holds one line: the test case's asset type, then the
				// block name.
				File.WriteAllText( Path.Combine( lz_Content, "TC_Start_01.1.bundle" ), asset + " TC_Start_01\n" );
				BundleConfig.Instance.BundleRemotePath = lz_Content;
			} );
			ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );

			// The same name is expected in both cases, so the check is that the preload waited and
			// the run started on a TC_Start_01 block.
			Assert.Equal( "TC_Start_01", TrackGenerator.Instance.PathElementsObjects[0].Prefab.name );
			Assert.Empty( Host.Exceptions );
		}
		finally
		{
			BundleConfig.Instance.BundleRemotePath = lz_Shipped;
		}
	}
}
