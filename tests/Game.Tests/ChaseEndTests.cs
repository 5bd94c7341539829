using System;
using UnityEngine;
using Xunit;

// The end of a Chase Belnono run and what surrounds the run: the tally, the level-up, the tutorial, the pause
// menu and the second-chance popup, through the host's scene as a player meets them.
public class ChaseEndTests
{
	// A run won as ChaseTests wins one (pounce, keep the balance till the ride timer ends); before runs on
	// the stage's row of the game data once the new launch is up.
	private static ChaseBelnonoGameManager WinRun( Action<DifficultyLevel> before = null )
	{
		ChaseBelnonoGameManager lo_Manager = ChaseTests.StartRun( d =>
		{
			d.GameTime = 20;
			d.TimeToRideBelnono = 2;
			d.TimeToRideBelnonoVariation = 0;
			if ( before != null )
			{
				before( d );
			}
		} );
		ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		ChaseTests.PounceWhenInReach( lo_Manager );
		ChaseTests.Balance( ChaseTests.Control( lo_Manager ), () => GameData.Instance.CurrentRunData.Played, 3000 );
		return lo_Manager;
	}

	private static Transform Find( string window, string path = null )
	{
		Transform lo_Window = GameUIManager.Instance.transform.Find( window );
		return path == null ? lo_Window : lo_Window.Find( path );
	}

	private static void Click( Transform button )
	{
		button.gameObject.SendMessage( "OnClick" );
	}

	private static string Text( string window, string path )
	{
		return Find( window, path ).GetComponent<UILabel>().text;
	}

	private static string Formatted( float value )
	{
		return SellariaLocalization.Instance.GetFormattedInt( value );
	}

	// Waits for the tally's final screen, answering OK to an unlock popup on the way.
	internal static void FinishTally()
	{
		ChaseTests.StepUntil( () => PopupDialogBuy.PopupActive || Find( "TallyScreen", "homeIcon" ).gameObject.activeSelf, 900 );
		if ( PopupDialogBuy.PopupActive )
		{
			Click( PopupDialogBuy.Instance.transform.Find( "ButtonOk" ) );
			ChaseTests.StepUntil( () => Find( "TallyScreen", "homeIcon" ).gameObject.activeSelf, 60 );
		}
	}

	[Fact]
	public void AWonRunShowsTheTallyWithTheScoreTheStarsAndTheCoinsAndSavesThem()
	{
		// A player halfway through level 2, who won't level up; this stage gives two stars for any score.
		WinRun( d =>
		{
			GameData.Instance.AddScore( 250000 );
			d.ScoreForOneStar = 1;
			d.ScoreForTwoStar = 2;
			d.ScoreForThreeStar = 10000000;
		} );
		GameData.RunData lo_Run = GameData.Instance.CurrentRunData;
		Assert.True( lo_Run.Win );
		Assert.False( lo_Run.HasLevelledUp );
		Assert.Equal( 2, lo_Run.StarCount );
		Assert.True( lo_Run.Coins > 0 );

		FinishTally();

		Assert.Equal( Formatted( lo_Run.TotalScore ), Text( "TallyScreen", "totalScoreLabel" ) );
		Assert.Equal( Formatted( lo_Run.DifficultyBonus ), Text( "TallyScreen", "difficultyBonusLabel" ) );
		Assert.Equal( Formatted( lo_Run.TimeBonus ), Text( "TallyScreen", "timeBonusLabel" ) );
		Assert.Equal( Formatted( lo_Run.Coins * GameManager.kCoinScore ), Text( "TallyScreen", "coinsLabel" ) );
		for ( int i = 0; i < 3; i++ )
		{
			Assert.Equal( i < 2, Find( "TallyScreen", "Star" + i ).GetComponent<UISprite>().enabled );
		}
		int li_Coins = GameData.Instance.CurrentPlayerData.Coins;
		Assert.Equal( lo_Run.Coins, li_Coins );
		Assert.Equal( Formatted( li_Coins ), Text( "TallyScreen", "statusBarCoinLabel" ) );

		// What the next launch reads back.
		ProcessStatics.Forget( typeof( GameData ), "_sInstance" );
		Assert.Equal( li_Coins, GameData.Instance.CurrentPlayerData.Coins );
		Assert.Equal( lo_Run.TotalScore, GameData.Instance.CurrentPlayerData.RunsBestData[0].LevelData[1].TotalScore );
		Assert.Equal( 2, GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0] );
		Assert.Empty( Host.Exceptions );
	}

	// A new player's first win reaches level 1 (shown as 2), which unlocks the magnet.
	[Fact]
	public void EnoughXPForALevelShowsTheLevelUpAndItsUnlocks()
	{
		WinRun();
		Assert.True( GameData.Instance.CurrentRunData.HasLevelledUp );

		ChaseTests.StepUntil( () => PopupDialogBuy.PopupActive, 900 );

		Assert.True( Find( "TallyScreen", "levelUpPanel" ).gameObject.activeSelf );
		Assert.Equal( "2", Text( "TallyScreen", "levelUpPanel/labelLevel" ) );
		Assert.Equal( "2", Text( "TallyScreen", "levelLabel" ) );
		Assert.Equal( "You reached\n[FAE002]Level 2", Text( "TallyScreen", "levelUpPanel/UnlockText0" ) );
		Assert.Equal( "magnet I unlocked!", Text( "TallyScreen", "levelUpPanel/UnlockText1" ) );
		Assert.Equal( "Next boost\nLevel 3", Text( "TallyScreen", "levelUpPanel/UnlockText2" ) );
		Assert.Equal( "CONGRATULATIONS!", PopupDialogBuy.Instance.LabelTitle.text );

		Click( PopupDialogBuy.Instance.transform.Find( "ButtonOk" ) );
		ChaseTests.StepUntil( () => Find( "TallyScreen", "homeIcon" ).gameObject.activeSelf, 60 );
		Assert.Contains( (int)PowerupType.Magnet + "_0", GameData.Instance.CurrentPlayerData.NewUnlockedBoostLevel );
		Assert.Empty( Host.Exceptions );
	}

	// Level 7 (8 shown) puts the magnet's second level on sale; level 19 (20 shown), with no boost, unlocks Squishie.
	[Theory]
	[InlineData( 7, "PopupMenuBuySingleton", 2000 )]
	[InlineData( 19, "PopupMenuBuyMonsterSingleton", 5000 )]
	public void ALevelUpOffersItsBoostOrMonsterForSaleAndYesBuysIt( int level, string popup, int price )
	{
		WinRun( d =>
		{
			GameData.Instance.AddScore( GameManager.GetCumulativeScoreForLevel( level ) - 1000 );
			GameData.Instance.AddCoins( 6000, false );
		} );
		ChaseTests.StepUntil( () => GameObject.Find( popup ) != null, 900 );
		int li_Coins = GameData.Instance.CurrentPlayerData.Coins;

		Click( GameObject.Find( popup ).transform.Find( "ButtonYes" ) );

		Assert.Equal( level, GameData.Instance.PlayerLevel );
		Assert.Equal( li_Coins - price, GameData.Instance.CurrentPlayerData.Coins );
		Assert.True( level == 7 ? GameData.Instance.CurrentPlayerData.BoostUnlockLevel[(int)PowerupType.Magnet] == 1
			: GameData.Instance.CurrentPlayerData.CharacterLockStatus[(int)GameManager.Characters.Squishie] );
		Assert.Empty( Host.Exceptions );
	}

	[Theory]
	[InlineData( "Store" )]
	[InlineData( "replayButton" )]
	public void TheTallysStoreButtonOpensTheStoreOnTheUnlockedBoostAndReplayRestartsTheStage( string button )
	{
		ChaseBelnonoGameManager lo_Manager = WinRun();
		Host.Scenes["Store"] = () => { };
		FinishTally();

		Click( Find( "TallyScreen", button ) );
		Host.Step( 10 );

		// The post-game interstitial showed nothing and let the tally go on.
		Assert.Equal( 1, AdsManager.Instance.BurstlyPostGameInterstitialShowCount );
		if ( button == "Store" )
		{
			Assert.Equal( "Store", Application.loadedLevelName );
			Assert.Equal( PowerupType.Magnet, StoreMenu.StartBoostToShow );
			Assert.Equal( 0, StoreMenu.StartBoostToShowLevel );
		}
		else
		{
			Assert.False( GameData.Instance.CurrentRunData.Played );
			Assert.False( Find( "TallyScreen" ).gameObject.activeSelf );
			Assert.False( Find( "HUD" ).GetComponent<UIWindow>().IsClosedOrClosing );
			ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
			Assert.Equal( 1, GameManager.SelectedDifficulty );
		}
		Assert.Empty( Host.Exceptions );
	}

	// The tutorial run up to the ride. The start window's OK is pressed while the runners start, before the game
	// sends Belnono off-screen, and the player taps a second after the tap to ride shows.
	private static ChaseBelnonoGameManager RideInTheTutorial( bool tilt = false )
	{
		ChaseBelnonoGameManager lo_Manager = ChaseTests.StartRun( d =>
		{
			d.TimeToRideBelnono = 2;
			d.TimeToRideBelnonoVariation = 0;
			ManagerSingleton<SettingsManager>.Instance.GameSettings.UseAccelerometer = tilt;
		}, 0 );
		ChaseTests.StepUntil( () => CA_TutorialManager.IsValid() && !CA_TutorialManager.Instance.transform.Find( CA_TutorialManager.kStartWindow ).GetComponent<UIWindow>().IsClosedOrClosing, 400 );
		Host.Step( 50 );
		CA_TutorialManager lo_Tutorial = CA_TutorialManager.Instance;

		Click( lo_Tutorial.transform.Find( CA_TutorialManager.kStartWindow + "/OK" ) );
		ChaseTests.StepUntil( () => !lo_Tutorial.transform.Find( CA_TutorialManager.kTapToRideWindow ).GetComponent<UIWindow>().IsClosedOrClosing, 900 );
		Host.Step( 30 );
		ChaseTests.PounceWhenInReach( lo_Manager );
		return lo_Manager;
	}

	[Fact]
	public void TheTutorialRunCompletesAndUnlocksStage1()
	{
		ChaseBelnonoGameManager lo_Manager = RideInTheTutorial();
		CA_TutorialManager lo_Tutorial = CA_TutorialManager.Instance;
		ChaseTests.Balance( ChaseTests.Control( lo_Manager ), () => GameData.Instance.CurrentRunData.Played, 3000 );
		Transform lo_Complete = lo_Tutorial.transform.Find( CA_TutorialManager.kCompleteWindow );
		ChaseTests.StepUntil( () => lo_Complete.gameObject.activeSelf, 300 );
		Click( lo_Complete.Find( "OK" ) );
		ChaseTests.StepUntil( () => ChaseBelnonoGameManager.Instance != null && ChaseBelnonoGameManager.Instance != lo_Manager, 60 );

		Assert.Equal( 1, GameManager.SelectedDifficulty );
		Assert.False( ChaseBelnonoGameManager.Instance.IsTutorialLevel );
		ProcessStatics.Forget( typeof( GameData ), "_sInstance" );
		Assert.Equal( 1, GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0] );
		Assert.Empty( Host.Exceptions );
	}

	// With the tilt on, Belnono's lean stays within the ride indicator's range while the ride's start waits.
	[Fact]
	public void ATiltedTutorialRideReachesTheTapLeftWindow()
	{
		RideInTheTutorial( true );
		Transform lo_TapLeft = CA_TutorialManager.Instance.transform.Find( CA_TutorialManager.kTapLeftWindow );
		ChaseTests.StepUntil( () => lo_TapLeft.gameObject.activeSelf, 300 );

		Assert.True( lo_TapLeft.gameObject.activeSelf );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void PauseStopsTheRunAndQuitToMenuLoadsTheMainMenu()
	{
		ChaseBelnonoGameManager lo_Manager = ChaseTests.StartRun();
		ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );

		Click( Find( "HUD", "pauseButton" ) );
		Host.Step();
		float lf_Score = GameData.Instance.CurrentRunData.DistanceScore;
		Host.Step( 30 );
		Assert.True( GameFlowManager.IsPaused() );
		Assert.Equal( lf_Score, GameData.Instance.CurrentRunData.DistanceScore );

		// The settings, which leave the game's music on, and back to the pause menu.
		Click( Find( "PauseMenu", "Settings" ) );
		Host.Step( 10 );
		Assert.False( ManagerSingleton<AudioManager>.Instance.GetAudioNode( "Music.Menu.MU_MonsU_MainMenu" ).IsPlaying() );
		Click( Find( "SettingsMenu", "Back" ) );
		Host.Step( 10 );
		Assert.False( Find( "SettingsMenu" ).gameObject.activeSelf );
		Assert.True( Find( "PauseMenu" ).gameObject.activeSelf );

		Click( Find( "PauseMenu", "Quit" ) );
		Host.Step( 10 );
		Assert.Equal( "MainMenu", Application.loadedLevelName );
		Assert.False( GameFlowManager.IsPaused() );
		Assert.Empty( Host.Exceptions );
	}

	// ----- The rules these rest on -----

	// With too few coins the popup offers the first coin pack that covers the cost, bought through the store.
	[Theory]
	[InlineData( 500, false, true )]
	[InlineData( 0, true, true )]
	[InlineData( 0, false, false )]
	public void ASecondChanceIsBoughtWithCoinsOrWithACoinPackFirst( int coins, bool pay, bool saved )
	{
		ChaseBelnonoGameManager lo_Manager = ChaseTests.StartRun( d => d.GameTime = 3 );
		ChaseTests.StepUntil( () => PopupSaveMe.IsValid() && !PopupSaveMe.Instance.IsClosed, 600 );
		GameData.Instance.CurrentPlayerData.Coins = coins;
		GameObject lo_Popup = PopupSaveMe.Instance.gameObject;

		lo_Popup.SendMessage( "OnSaveMeClicked" );
		lo_Popup.SendMessage( "OnBuySecondChanceClicked" );
		if ( coins < 500 )
		{
			if ( pay )
			{
				GoogleIAB.SucceedNextPurchaseForTest();
			}
			lo_Popup.SendMessage( "OnBuyCoinPackClicked" );
		}
		Host.Step( 5 );

		Assert.Equal( saved, lo_Manager.IsInPlayableGamePhase() );
		Assert.Equal( saved ? coins + ( pay ? 2500 : 0 ) - 500 : coins, GameData.Instance.CurrentPlayerData.Coins );
		Assert.Equal( 0, GameData.Instance.CurrentPlayerData.SecondChanceCount );
		if ( !saved )
		{
			lo_Popup.SendMessage( "OnBuyCoinPackDeclineClicked" );
		}
		Assert.Empty( Host.Exceptions );
	}

	// The manager awards the star of a threshold the score is exactly on; the tally lights it.
	[Fact]
	public void AScoreExactlyOnAStarThresholdLightsThatStar()
	{
		ChaseBelnonoGameManager lo_Manager = ChaseTests.StartRun();
		ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		GameData.RunData lo_Run = GameData.Instance.CurrentRunData;
		lo_Run.Win = true;
		lo_Run.TotalScore = lo_Manager.GetScoreForStar( 1 );
		lo_Run.StarCount = lo_Manager.GetStarCountForScore( lo_Run.TotalScore );

		GameUIManager.Instance.ShowTallyScreen();
		ChaseTests.StepUntil( () => Find( "TallyScreen", "flipToLevelUpButton" ).gameObject.activeSelf, 600 );

		Assert.Equal( 2, lo_Run.StarCount );
		Assert.True( Find( "TallyScreen", "Star1" ).GetComponent<UISprite>().enabled );
		Assert.False( Find( "TallyScreen", "Star2" ).GetComponent<UISprite>().enabled );
	}

	// The platform's receivers send these to the named objects the HUD made.
	[Theory]
	[InlineData( "HUD", "OnAudioDeviceUnplugged" )]
	[InlineData( "LowBatteryHandler", "OnLowBattery" )]
	[InlineData( "ShutdownHandler", "OnShutdownMenu" )]
	public void UnpluggedHeadphonesALowBatteryOrTheShutdownMenuPauseTheRun( string receiver, string message )
	{
		ChaseBelnonoGameManager lo_Manager = ChaseTests.StartRun();
		ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );

		GameObject.Find( receiver ).SendMessage( message, "" );
		Host.Step();

		Assert.True( GameFlowManager.IsPaused() );
		Assert.True( Find( "PauseMenu" ).gameObject.activeSelf );
	}

	// A ride holds the power-up's timer (the collector pauses it); its HUD indicator hides till it runs again.
	[Fact]
	public void APausedPowerupHidesItsHudIndicator()
	{
		ChaseBelnonoGameManager lo_Manager = ChaseTests.StartRun();
		ChaseTests.StepUntil( lo_Manager.IsInPlayableGamePhase, 400 );
		Collector lo_Collector = ChaseTests.Control( lo_Manager ).ControlledObject.CachedCollector;
		GameObject lo_Indicator = Find( "HUD", "Powerup_" + PowerupType.Invulnerability ).gameObject;

		lo_Collector.StartPowerup( PowerupType.Invulnerability, 10.0f );
		Host.Step( 2 );
		Assert.True( lo_Indicator.activeSelf );
		lo_Collector.Pause( true );
		Host.Step( 2 );
		Assert.False( lo_Indicator.activeSelf );
		lo_Collector.Pause( false );
		Host.Step( 2 );
		Assert.True( lo_Indicator.activeSelf );
	}
}
