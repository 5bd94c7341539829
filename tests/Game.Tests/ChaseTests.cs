/*
 * Plays Chase Belnono runs frame by frame through the host and checks scoring, movement,
 * power-ups, the ride and the second chance, and it also serves as the helper library that
 * ChaseEndTests calls. Every run starts with Launch, which resets the host and the process-wide
 * statics and points saved data at a new temp folder, so no test sees another's player data.
 * StartRun wraps Launch, and the tuning callback edits the stage's row of the game data before the
 * game starts. After that, tests drive input with Swipe, Tap, Tilt and the Balance and
 * PounceWhenInReach helpers, and wait on the game with StepUntil.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Chase Belnono runs, started the way the level selection starts them and played through the host's scene.
public class ChaseTests
{
	/// <summary>
	/// The default stage. The win test expects a difficulty bonus of kScorePerDifficultyLevel times
	/// this value and an unlock of the next stage, 2.
	/// </summary>
	private const int kStage = 1;

	// A new launch, then the stage started as the menus start it; returns once the scene is up. The tuning
	// changes the stage's row of the game data first.
	internal static ChaseBelnonoGameManager StartRun( Action<DifficultyLevel> tuning = null, int stage = kStage )
	{
		Launch( GameManager.Minigame.ChaseBelnono, stage, () =>
		{
			if ( tuning != null )
			{
				// The stage number indexes DifficultyLevels directly, so stage 0 (the tutorial run
				// in ChaseEndTests) edits row 0.
				tuning( AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[stage] );
			}
		} );
		// The manager only exists after frames have been stepped, so StartRun returns after up to
		// 60 frames and fails the test if it never appears.
		StepUntil( () => ChaseBelnonoGameManager.Instance != null, 60 );
		return ChaseBelnonoGameManager.Instance;
	}

	// A new launch, then the minigame's stage started as the menus start it, once the tuning has run.
	internal static void Launch( GameManager.Minigame minigame, int stage, Action tuning )
	{
		Host.Reset();
		// A new GUID folder per launch, so saved player data, such as coins, unlocks and fall
		// counts, always starts empty.
		Host.DataFolder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		ProcessStatics.Reset();
		Program.Register();
		// The tuning runs after the reset and registration, so it edits the fresh data, and before
		// StartGame, so the stage starts with the edited values.
		tuning();
		GameManager.CurrentMinigame = minigame;
		GameManager.SelectedDifficulty = stage;
		GameManager.StartGame();
	}

	internal static void StepUntil( Func<bool> condition, int maxFrames )
	{
		// The condition is checked before each frame, so a condition that already holds costs no
		// frame. At most maxFrames frames are stepped.
		for ( int i = 0; i < maxFrames && !condition(); i++ )
		{
			Host.Step();
		}
		// The condition is evaluated once more here, so a condition with side effects, like the
		// offer counter in the second-chance test, runs one extra time. A timeout fails the test
		// at this assert.
		Assert.True( condition() );
	}

	internal static ChaseBelnonoMCControl Control( ChaseBelnonoGameManager manager )
	{
		// Returns null while the main character controller is missing, which is why the coin test
		// waits for the controller before calling this.
		return manager.GetMainCharacterController().Control;
	}

	internal static void Swipe( float dx, float dy )
	{
		// From the lower left of the screen, away from Belnono, whose tap zone would take the touch.
		Vector2 lv2_Start = new Vector2( Screen.width * 0.2f, Screen.height * 0.2f );
		// Four frames after the gesture give the game time to handle it, so callers can assert on
		// its effect right after Swipe returns.
		Host.Swipe( lv2_Start, lv2_Start + new Vector2( dx, dy ), 3 );
		Host.Step( 4 );
	}

	[Fact]
	public void TheRunStartsAfterTheCountdownAndScoresTheDistanceRun()
	{
		ChaseBelnonoGameManager lo_Manager = StartRun();
		float lf_Loaded = Time.time;
		StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		// Time is measured from the moment the manager appears, so the gap to the playable phase
		// must cover at least the countdown delay.
		Assert.True( Time.time - lf_Loaded >= AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DelayBeforeGameStart );
		Assert.True( lo_Manager.GetMainCharacterController().gameObject.activeInHierarchy );

		ChaseBelnonoMCControl lo_Control = Control( lo_Manager );
		Vector3 lv3_Start = lo_Control.ControlledObject.GetPosition();
		ChaseBelnonoMC_Data lo_Data = AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance;
		for ( int i = 0; i < 30; i++ )
		{
			float lf_Before = GameData.Instance.CurrentRunData.DistanceScore;
			Host.Step();
			// The nearer Belnono the more a second is worth, times the time-left multiplier, fractions kept.
			float lf_Near = Tools.ToClampedPercent( lo_Control.GetDistanceToBelnono(), lo_Data.DistanceFromBelnonoForMaxScore, lo_Data.DistanceFromBelnonoForMinScore );
			// Example: when lf_Near is 0.5, PercentToRange receives 1 − 0.25 = 0.75. Squaring
			// before inverting makes the rate fall off faster as the runner drops back.
			float lf_PerSecond = lo_Data.ConstantScorePerSecond + Tools.PercentToRange( 1.0f - lf_Near * lf_Near, lo_Data.MinScorePerSecond, lo_Data.MaxScorePerSecond );
			// The per-frame gain must match the rate times deltaTime to two decimals, so no
			// rounding happens between frames.
			Assert.Equal( lo_Control.pf_ScoreMultiplier * lf_PerSecond * Time.deltaTime, GameData.Instance.CurrentRunData.DistanceScore - lf_Before, 2 );
		}
		Assert.True( GameData.Instance.CurrentRunData.DistanceScore > 0 );
		Vector3 lv3_End = lo_Control.ControlledObject.GetPosition();
		Assert.True( lv3_End.z - lv3_Start.z > 10.0f );
		// With no input, the runner stays on the centre line.
		Assert.Equal( 0.0f, lv3_End.x, 3 );
		Assert.Empty( Host.Exceptions );
	}

	// The runner's acceleration follows the tuning table: at a speed on an entry, that entry's acceleration.
	[Fact]
	public void TheRunnersAccelerationAtATableEntrysSpeedIsThatEntrys()
	{
		ChaseBelnonoMC lo_Runner = Control( StartRun() ).ControlledObject;
		foreach ( AccelerationValues lo_Entry in AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.AccelerationValues )
		{
			// Entry speeds are fractions of TopSpeed, so this sets the runner exactly on the entry
			// and leaves no interpolation between neighbours.
			lo_Runner.RunSpeed = lo_Entry.Speed * lo_Runner.TopSpeed;
			Assert.Equal( lo_Entry.Acceleration, lo_Runner.GetAcceleration(), 3 );
		}
	}

	[Fact]
	public void AMinigameWithNoSceneOfItsOwnHereLeavesTheNextOneFreeToStart()
	{
		Launch( GameManager.Minigame.AvoidTheParent, kStage, () => { } );
		GameManager.CurrentMinigame = GameManager.Minigame.HideAndSneek;
		// One frame with HideAndSneek pending. The ChaseBelnono start below must still work
		// afterwards.
		GameManager.StartGame();
		Host.Step();

		GameManager.CurrentMinigame = GameManager.Minigame.ChaseBelnono;
		GameManager.StartGame();

		StepUntil( () => ChaseBelnonoGameManager.Instance != null, 60 );
	}

	[Fact]
	public void SwipesStrafeJumpAndSlide()
	{
		ChaseBelnonoGameManager lo_Manager = StartRun();
		StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		ChaseBelnonoMCControl lo_Control = Control( lo_Manager );
		ChaseBelnonoMC lo_Runner = lo_Control.ControlledObject;
		float lf_Lane = AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeDistance;

		// The runner eases out aside: part of the way on the strafe's first step, then the whole distance.
		Swipe( 200, 0 );
		// After the swipe's frames, the runner is only partway out: more than 0.1 but short of 98%
		// of the strafe distance.
		Assert.InRange( lo_Runner.GetPosition().x, 0.1f, 0.98f * lf_Lane );
		Host.Step();
		Assert.Equal( lf_Lane, lo_Runner.GetPosition().x, 1 );
		Host.Step( 30 );
		// Thirty frames later the runner is back on the centre line, so the left swipe below also
		// starts from x = 0.
		Assert.Equal( 0.0f, lo_Runner.GetPosition().x, 2 );
		Swipe( -200, 0 );
		Host.Step();
		Assert.Equal( -lf_Lane, lo_Runner.GetPosition().x, 1 );
		Host.Step( 30 );

		Swipe( 0, 200 );
		Host.Step( 4 );
		Assert.True( lo_Runner.po_Animator.GetBool( "Jump" ) );
		// Four frames into the jump, the runner is above 1 unit. By 30 frames he has landed at
		// exactly 0.
		Assert.True( lo_Runner.GetPosition().y > 1.0f );
		Host.Step( 30 );
		Assert.False( lo_Runner.po_Animator.GetBool( "Jump" ) );
		Assert.Equal( 0.0f, lo_Runner.GetPosition().y, 3 );

		Swipe( 0, -200 );
		// The slide flag is already set once Swipe's own frames have passed.
		Assert.True( lo_Runner.po_Animator.GetBool( "Slide" ) );
		Host.Step( 30 );
		Assert.False( lo_Runner.po_Animator.GetBool( "Slide" ) );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void CoinsCountForTheRunAndTheWalletAndTheMagnetEndsOnTime()
	{
		// The player has the magnet from the store; the first power-up may be picked up before the run is playable.
		ChaseBelnonoGameManager lo_Manager = StartRun();
		// Level 0 means the player owns the magnet's first level. It is set before the playable
		// phase because a power-up can be picked up that early.
		GameData.Instance.CurrentPlayerData.BoostUnlockLevel[(int)PowerupType.Magnet] = 0;
		StepUntil( () => lo_Manager.GetMainCharacterController() != null, 60 );
		Collector lo_Collector = Control( lo_Manager ).ControlledObject.CachedCollector;
		float lf_Started = -1.0f;
		// Records only the first power-up start. Later starts keep the first time.
		lo_Collector.OnPowerupStartDelegate += p => lf_Started = lf_Started < 0.0f ? Time.time : lf_Started;
		StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		int li_Wallet = GameData.Instance.CurrentPlayerData.Coins;
		int li_Run = GameData.Instance.CurrentRunData.Coins;

		StepUntil( () => GameData.Instance.CurrentRunData.Coins > li_Run, 300 );
		Assert.Equal( li_Run + 1, GameData.Instance.CurrentRunData.Coins );
		// One coin adds exactly one to both the run's count and the wallet.
		Assert.Equal( li_Wallet + 1, GameData.Instance.CurrentPlayerData.Coins );

		StepUntil( () => lf_Started >= 0.0f, 600 );
		Assert.Equal( PowerupType.Magnet, lo_Collector.ActivePowerupType );
		Assert.True( Control( lo_Manager )._coinVaccum.gameObject.activeSelf );
		StepUntil( () => lo_Collector.ActivePowerupType == PowerupType.None, 600 );
		// The magnet lasts its configured duration, to one decimal of game time.
		Assert.Equal( Powerup.GetPowerupDuration( PowerupType.Magnet ), Time.time - lf_Started, 1 );
		Assert.False( Control( lo_Manager )._coinVaccum.gameObject.activeSelf );
		Assert.Empty( Host.Exceptions );
	}

	// With the accelerometer on, the ride is balanced by tilting the device toward the side opposite the lean.
	[Fact]
	public void WithTheAccelerometerOnTiltingBalancesTheRide()
	{
		ChaseBelnonoGameManager lo_Manager = StartRun( d =>
		{
			d.GameTime = 20;
			d.TimeToRideBelnono = 2;
			d.TimeToRideBelnonoVariation = 0;
			ManagerSingleton<SettingsManager>.Instance.GameSettings.UseAccelerometer = true;
		} );
		StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		PounceWhenInReach( lo_Manager );
		ChaseBelnonoMCState_RideBelnono lo_Ride = Control( lo_Manager ).GetComponent<ChaseBelnonoMCState_RideBelnono>();
		for ( int i = 0; i < 3000 && !GameData.Instance.CurrentRunData.Played; i++ )
		{
			// Every frame the tilt flips by the lean: y = +1 when the lean is past the middle, −1
			// otherwise. The lean must stay within 0 to 1 on every frame.
			Host.Tilt( new Vector3( 0, lo_Ride.mf_CurrentLean > 0.5f ? 1 : -1, 0 ) );
			Host.Step();
			Assert.InRange( lo_Ride.mf_CurrentLean, 0.0f, 1.0f );
		}

		Assert.True( GameData.Instance.CurrentRunData.Win );
		Assert.Empty( Host.Exceptions );
	}

	// The road blocks spawn obstacles, counted as dodged, and the collectables the game picks: a first card, then the
	// power-ups the player has from the store.
	[Fact]
	public void ARunMeetsSpawnedObstaclesAScareCardAndPowerups()
	{
		StartRun();
		GameData.Instance.CurrentPlayerData.BoostUnlockLevel[(int)PowerupType.SpeedBoost] = 0;
		GameObject lo_Collectables = GameObject.Find( "MultiCollectablePrefabs" );
		// Waits for both a power-up under MultiCollectablePrefabs and exactly one unlocked scare
		// card, for up to 1500 frames.
		StepUntil( () => lo_Collectables.GetComponentsInChildren<Powerup>().Length > 0 && GameData.Instance.CurrentPlayerData.UnlockedScareCards.Count == 1, 1500 );

		Assert.NotEmpty( UnityEngine.Object.FindObjectsOfType( typeof( SimpleObjectSpawnable ) ) );
		Assert.True( GameData.Instance.CurrentPlayerData.TotalCatchBelnonoObstacleDodged > 0 );
		Assert.Empty( Host.Exceptions );
	}

	// A block's multi-collectable spawner set to always spawn places one of the collectables at its spot.
	[Fact]
	public void AnAlwaysSpawnedMultiCollectableSpawnerPlacesACollectable()
	{
		StepUntil( StartRun().IsInPlayableGamePhase, 400 );
		GameObject lo_Collectables = GameObject.Find( "MultiCollectablePrefabs" );
		foreach ( CollectableSpawner lo_Each in lo_Collectables.GetComponentsInChildren<CollectableSpawner>() )
		{
			// The other spawners are disabled so that the spawn below is the only thing that can
			// place a collectable.
			lo_Each.DisableSpawner();
		}
		MultiCollectableSpawner lo_Spawner = (MultiCollectableSpawner)UnityEngine.Object.FindObjectOfType( typeof( MultiCollectableSpawner ) );
		lo_Spawner.IsAlwaysSpawned = true;

		lo_Spawner.Spawn();

		// Only an exact position match counts.
		Assert.Contains( lo_Collectables.GetComponentsInChildren<Collectable>(), c => c.transform.position == lo_Spawner.transform.position );
	}

	// A ride that ends with the power-up it paused (as a won ride does) must not leave the next power-up paused.
	[Fact]
	public void APowerupEndedDuringARideDoesNotFreezeTheNextOne()
	{
		ChaseBelnonoGameManager lo_Manager = StartRun();
		StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		Collector lo_Collector = Control( lo_Manager ).ControlledObject.CachedCollector;

		lo_Collector.StartPowerup( PowerupType.Magnet, 1.0f );
		lo_Collector.Pause( true );
		// The power-up is ended while the collector is paused. The unpause that follows must leave
		// nothing paused for the next power-up.
		lo_Collector.EndCurrentPowerup();
		lo_Collector.Pause( false );
		lo_Collector.StartPowerup( PowerupType.Invulnerability, 1.0f );
		Host.Step( 40 );

		// Forty frames later the one-second invulnerability must have ended, which it could not do
		// if its timer stayed paused.
		Assert.Equal( PowerupType.None, lo_Collector.ActivePowerupType );
	}

	// Plays the ride: taps the side opposite to the lean whenever it leaves the middle.
	internal static void Balance( ChaseBelnonoMCControl control, Func<bool> until, int maxFrames )
	{
		ChaseBelnonoMCState_RideBelnono lo_Ride = control.GetComponent<ChaseBelnonoMCState_RideBelnono>();
		for ( int i = 0; i < maxFrames && !until(); i++ )
		{
			// Leans between 0.4 and 0.6 get no tap. Outside that band, one tap plus two frames
			// follow, then the loop's own frame.
			if ( lo_Ride.mf_CurrentLean > 0.6f || lo_Ride.mf_CurrentLean < 0.4f )
			{
				// Example: a lean of 0.7 taps at 10% of the width (the left side); a lean of 0.3
				// taps at 90%. Both taps land at 10% of the height.
				Host.Tap( new Vector2( Screen.width * ( lo_Ride.mf_CurrentLean > 0.5f ? 0.1f : 0.9f ), Screen.height * 0.1f ) );
				Host.Step( 2 );
			}
			Host.Step();
		}
	}

	internal static void PounceWhenInReach( ChaseBelnonoGameManager manager )
	{
		ChaseBelnonoMCControl lo_Control = Control( manager );
		StepUntil( lo_Control.CanPounce, 1500 );
		// The tap lands on the screen projection of the centre of Belnono's tap-zone collider.
		Host.Tap( Camera.main.WorldToScreenPoint( manager.BelnonoControl.ControlledObject.po_TapZone.GetCollider().bounds.center ) );
		// The ride must start within 60 frames of the tap.
		StepUntil( () => lo_Control.StatusFlags.GetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono ), 60 );
	}

	[Fact]
	public void PouncingStartsTheRideAndHoldingTheBalanceTillTheRideTimerEndsWins()
	{
		// A two-second ride with no variation ends long before the 20-second game timer, so the
		// run ends in a win.
		ChaseBelnonoGameManager lo_Manager = StartRun( d => { d.GameTime = 20; d.TimeToRideBelnono = 2; d.TimeToRideBelnonoVariation = 0; } );
		StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		PounceWhenInReach( lo_Manager );

		Balance( Control( lo_Manager ), () => GameData.Instance.CurrentRunData.Played, 3000 );
		// The end camera, ahead of the runner, looks back at him.
		Transform lo_Camera = GameObject.Find( "ChaseCamera" ).transform;
		Host.Step( 120 );
		// A positive dot product means the runner lies in front of the camera's forward direction.
		Assert.True( Vector3.Dot( lo_Camera.forward, Control( lo_Manager ).ControlledObject.GetPosition() - lo_Camera.position ) > 0.0f );

		GameData.RunData lo_Run = GameData.Instance.CurrentRunData;
		Assert.True( lo_Run.Win );
		Assert.Equal( ChaseBelnonoGameManager.kScorePerDifficultyLevel * kStage, lo_Run.DifficultyBonus );
		Assert.True( lo_Run.TimeBonus > 0 );
		// The total is the truncated sum of the four parts.
		Assert.Equal( (int)( lo_Run.DistanceScore + lo_Run.CoinScore + lo_Run.DifficultyBonus + lo_Run.TimeBonus ), lo_Run.TotalScore );
		// Index 0 is this minigame's unlock slot. Winning stage 1 unlocks stage 2.
		Assert.Equal( kStage + 1, GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0] );
		Assert.False( GameUIManager.Instance.transform.Find( "TallyScreen" ).GetComponent<UIWindow>().IsClosedOrClosing );
		Assert.Empty( Host.Exceptions );
	}

	// The coins hide while the runner rides Belnono; one collected before stays collected.
	[Fact]
	public void ACoinCollectedBeforeARideStaysCollectedWhenTheCoinsHide()
	{
		ChaseBelnonoGameManager lo_Manager = StartRun();
		StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		Coin lo_Coin = null;
		// Remembers the latest coin collected and ignores other collectables.
		Control( lo_Manager ).ControlledObject.CachedCollector.OnCollectDelegate += c => lo_Coin = c as Coin ?? lo_Coin;
		StepUntil( () => lo_Coin != null, 300 );
		// The flag is set directly, without a pounce, to hide the coins.
		Control( lo_Manager ).StatusFlags.SetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono );
		Host.Step();

		Assert.True( lo_Coin.IsCollected );
		Assert.False( lo_Coin.ObjectsToDeactivateOnCollect[0].activeSelf );
	}

	[Fact]
	public void FallingOffBelnonoReturnsToTheChase()
	{
		// The 30-second ride timer outlasts the fall, so the ride cannot end in a win before
		// Belnono leans him off.
		ChaseBelnonoGameManager lo_Manager = StartRun( d => { d.GameTime = 20; d.TimeToRideBelnono = 30; } );
		StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		PounceWhenInReach( lo_Manager );
		ChaseBelnonoMCControl lo_Control = Control( lo_Manager );

		// No taps: Belnono leans him off.
		StepUntil( () => lo_Control.StatusFlags.GetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_FallingOffBelnono ), 900 );
		Assert.False( lo_Control.StatusFlags.GetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono ) );
		// Exactly one fall, because the launch began with empty saved data.
		Assert.Equal( 1, GameData.Instance.CurrentPlayerData.TotalFallOffOfBelnono );
		StepUntil( () => !lo_Control.StatusFlags.GetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_FallingOffBelnono ), 60 );
		float lf_Z = lo_Control.ControlledObject.GetPosition().z;
		Host.Step( 10 );
		// Forward progress after 10 frames shows the chase has resumed.
		Assert.True( lo_Control.ControlledObject.GetPosition().z > lf_Z );
		Assert.True( lo_Manager.IsInPlayableGamePhase() );
		Assert.Empty( Host.Exceptions );
	}

	[Theory]
	[InlineData( "OnSaveMeClicked" )]
	[InlineData( "OnBuySecondChanceDeclineClicked" )]
	[InlineData( null )]
	public void TheTimerRunningOutOffersTheSecondChanceOnce( string answer )
	{
		ChaseBelnonoGameManager lo_Manager = StartRun( d => d.GameTime = 3 );
		// Only the accepting answer gets a stored second chance to spend. The decline path and the
		// no-answer path start with none.
		GameData.Instance.CurrentPlayerData.SecondChanceCount = answer == "OnSaveMeClicked" ? 1 : 0;
		StepUntil( () => PopupSaveMe.IsValid() && !PopupSaveMe.Instance.IsClosed, 600 );
		Assert.True( GameFlowManager.IsPaused() );

		if ( answer == "OnBuySecondChanceDeclineClicked" )
		{
			// Declining the purchase first needs the save-me click to open the purchase panel,
			// which happens because the count is 0.
			PopupSaveMe.Instance.gameObject.SendMessage( "OnSaveMeClicked" );
		}
		if ( answer != null )
		{
			PopupSaveMe.Instance.gameObject.SendMessage( answer );
		}
		if ( answer == "OnSaveMeClicked" )
		{
			Host.Step();
			Assert.False( GameFlowManager.IsPaused() );
			Assert.True( lo_Manager.IsInPlayableGamePhase() );
			Assert.Equal( 0, GameData.Instance.CurrentPlayerData.SecondChanceCount );
		}

		// Never offered again: the run ends at the next time-out.
		int li_Offers = 0;
		bool lb_Open = true;
		StepUntil( () =>
		{
			// Counts transitions from closed to open. lb_Open starts true, so the popup already
			// showing is not counted.
			li_Offers += !lb_Open && !PopupSaveMe.Instance.IsClosedOrClosing ? 1 : 0;
			lb_Open = !PopupSaveMe.Instance.IsClosedOrClosing;
			return GameData.Instance.CurrentRunData.Played;
		}, 3000 );
		Assert.Equal( 0, li_Offers );
		Assert.False( GameData.Instance.CurrentRunData.Win );
		// The run ends with the popup closed, so its last time-out skipped the offer.
		Assert.True( PopupSaveMe.Instance.IsClosedOrClosing );
		Assert.Empty( Host.Exceptions );
	}
}
