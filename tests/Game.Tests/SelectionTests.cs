using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The selection screens, reached as a player reaches them from the main menu.
public class SelectionTests
{
	// A new launch in its own data folder with the save given, up to the main menu.
	private static void Launch( Action<GameData.PlayerData> save = null )
	{
		MenuTests.Launch();
		Host.Step( 10 );
		save?.Invoke( GameData.Instance.CurrentPlayerData );
		GameFlowManager.LoadScene( "MainMenu", "LoadingScreen_Black" );
		Host.Step( 10 );
	}

	// The main menu's Play, which checks the content server first.
	private static void Play()
	{
		Click( "Play", "OnClick", 0 );
		StepUntilScene( "GameSelection" );
		Host.Step( 10 );
	}

	private const string kSulleyButton = "UIRoot/CharacterSelection/CapsuleObject/CharacterSulley/UnlockObject/ButtonObject";

	private static void Click( string button, string message = "OnClick", int frames = 10 )
	{
		GameObject.Find( button ).SendMessage( message );
		Host.Step( frames );
	}

	private static void TapCentre( int frames = 10 )
	{
		Host.Tap( new Vector2( Screen.width / 2, Screen.height / 2 ) );
		Host.Step( frames );
	}

	// Returns the scenes passed through on the way.
	private static List<string> StepUntilScene( string scene )
	{
		List<string> lk_Scenes = new List<string>();
		do
		{
			Host.Step();
			lk_Scenes.Add( Application.loadedLevelName );
		}
		while ( lk_Scenes.Count < 100 && Application.loadedLevelName != scene );
		Assert.Equal( scene, Application.loadedLevelName );
		return lk_Scenes;
	}

	// The tutorial movie, as the content download leaves it.
	private static void DownloadMovie( string movie )
	{
		ManagerSingleton<LocalAssetPathManager>.Instance.GetLocalAssetPathInfo( movie ).FilePath = Path.Combine( Application.persistentDataPath, movie + ".mp4" );
	}

	private static string PopupTitle()
	{
		GameObject lo_Popup = GameObject.Find( "PopupMenuSingleton" );
		return lo_Popup == null ? null : lo_Popup.transform.Find( "titleLabel" ).GetComponent<UILabel>().text;
	}

	private static string Text( string key )
	{
		return SellariaLocalization.Instance.GetValue( key );
	}

	[Fact]
	public void ChoosingChaseThenAnOpenLevelStartsItAndALockedLevelShowsThePopup()
	{
		Launch( p => p.MiniGamesUnlockDifficultyLevel[(int)GameManager.Minigame.ChaseBelnono] = 3 );
		Play();

		TapCentre();
		Assert.Equal( "LevelSelection", Application.loadedLevelName );

		Click( "Level4", "OnButtonClick" );
		Assert.Equal( Text( "PopupLockedLevel_Title" ), PopupTitle() );
		Click( "Ok" );
		Click( "Level3", "OnButtonClick" );

		StepUntilScene( "ChaseBelnono_GameplaySetup" );
		Assert.Equal( GameManager.Minigame.ChaseBelnono, GameManager.CurrentMinigame );
		Assert.Equal( 3, GameManager.SelectedDifficulty );
		Assert.Empty( Host.Exceptions );
	}

	// A swipe up the screen leaves the row where it is; a swipe to the left brings the next page or capsule.
	[Theory]
	[InlineData( "LevelSelection", "Level1" )]
	[InlineData( "ScareCards", "BettyStevenson" )]
	[InlineData( "Store", "StoreBoostCapsule(Clone)" )]
	public void AnUpwardSwipeKeepsTheRowAndALeftSwipeMovesIt( string screen, string item )
	{
		Launch( p => p.MiniGamesUnlockDifficultyLevel[(int)GameManager.Minigame.ChaseBelnono] = 1 );
		if ( screen == "LevelSelection" )
		{
			Play();
			TapCentre();
		}
		else
		{
			Click( screen );
		}
		Host.Step( 30 );
		Transform lo_Item = GameObject.Find( item ).transform;
		float lf_Start = lo_Item.position.x;

		Host.Swipe( new Vector2( 500, 150 ), new Vector2( 500, 450 ), 5 );
		Host.Step( 60 );
		Assert.Equal( lf_Start, lo_Item.position.x, 1 );

		Host.Swipe( new Vector2( 800, 320 ), new Vector2( 300, 320 ), 5 );
		Host.Step( 60 );
		Assert.True( lo_Item.position.x < lf_Start - 50 );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void BuyingACharacterUnlocksItForGoodAndTheNextTapSelectsIt()
	{
		Launch( p => p.Coins = 700 );
		// Below the character's unlock level there is no button to buy it.
		Click( "LittleCard" );
		Assert.Equal( "CharacterSelect", Application.loadedLevelName );
		Assert.Null( GameObject.Find( kSulleyButton ) );
		GameData.Instance.GetCurrentCharacterLevelProgression().Level = GameSettings_Data.GetUnlockedLevelOfCharacter( GameManager.Characters.Sulley );
		Host.LoadScene( "CharacterSelect" );
		Host.Step( 10 );

		Click( kSulleyButton );
		Assert.Equal( 200, GameData.Instance.CurrentPlayerData.Coins );
		Assert.Equal( GameManager.Characters.Mike, GameManager.SelectedCharacter );

		// The app is closed and opened again.
		ProcessStatics.Reset();
		Host.LoadScene( "CharacterSelect" );
		Host.Step( 10 );
		Assert.True( GameData.Instance.CurrentPlayerData.CharacterLockStatus[(int)GameManager.Characters.Sulley] );
		Click( "CharacterSulley", "OnSelectClicked" );
		StepUntilScene( "MainMenu" );
		Host.Step( 10 );

		Assert.Equal( GameManager.Characters.Sulley, GameManager.SelectedCharacter );
		Assert.Equal( string.Empty, MainMenu.voToPlay );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void TheScareCardGalleryShowsWonCardsAndHidesLockedOnes()
	{
		// The shipped content server holds the cards' thumbnails, and the app their full views.
		Launch( p => { p.UnlockedScareCards.Add( ScareCard.HankKnapp ); p.NewUnlockedScareCards.Add( ScareCard.HankKnapp ); } );
		Click( "ScareCards" );

		GameObject lo_Won = GameObject.Find( "HankKnapp" ), lo_Locked = GameObject.Find( "BettyStevenson" );
		Assert.False( lo_Won.GetComponent<UISprite>().enabled );
		Assert.True( lo_Won.transform.Find( "New" ).gameObject.activeSelf );
		Assert.True( lo_Locked.GetComponent<UISprite>().enabled );
		Assert.False( lo_Locked.GetComponent<BoxCollider>().enabled );

		Click( "BettyStevenson" );
		Click( "HankKnapp" );
		Assert.Equal( "ScareCard_HankKnapp", GameObject.Find( "UIRoot/ScareCardsSelection/CardTransform/Picture" ).GetComponent<UITexture>().mainTexture.name );
		Click( "Close" );
		Assert.Null( GameObject.Find( "UIRoot/ScareCardsSelection/CardTransform" ) );
		Assert.Empty( Host.Exceptions );
	}

	// A minigame whose tutorial is not done plays its tutorial movie if it has one, then the tutorial (level 0).
	[Theory]
	[InlineData( true )]
	[InlineData( false )]
	public void AMinigameNotYetPlayedStartsItsTutorialAfterItsMovie( bool movieDownloaded )
	{
		Launch();
		Play();
		if ( movieDownloaded )
		{
			DownloadMovie( "Video_Tutorial_CA" );
		}

		TapCentre( 0 );

		Assert.Equal( movieDownloaded, StepUntilScene( "ChaseBelnono_GameplaySetup" ).Contains( "PreTutorialMovie" ) );
		Assert.Equal( 0, GameManager.SelectedDifficulty );
		Assert.Empty( Host.Exceptions );
	}

	// The intro watched from the level screen's info popup comes back to the level screen with the popup open.
	[Fact]
	public void TheIntroWatchedFromTheLevelScreenReturnsToItWithTheInfoPopupOpen()
	{
		Launch( p => p.MiniGamesUnlockDifficultyLevel[(int)GameManager.Minigame.ChaseBelnono] = 3 );
		Play();
		TapCentre();
		DownloadMovie( "Video_Tutorial_CA" );
		Click( "Info" );
		Click( "WatchIntro", "OnClick", 0 );

		Assert.Contains( "PreTutorialMovie", StepUntilScene( "LevelSelection" ) );
		Host.Step( 10 );
		Assert.True( GameObject.Find( "PopupInfoSingleton" ).activeInHierarchy );
		Assert.Empty( Host.Exceptions );
	}

	// Offline, accepting to download the intro shows the no-network popup that the answer opens.
	[Fact]
	public void AcceptingToDownloadTheIntroOfflineShowsTheNoNetworkPopup()
	{
		Launch( p => p.MiniGamesUnlockDifficultyLevel[(int)GameManager.Minigame.ChaseBelnono] = 3 );
		Play();
		TapCentre();
		Click( "Info" );
		Click( "WatchIntro" );
		Assert.Equal( Text( "ItemNotDownloadedTitle" ), PopupTitle() );
		Host.SetOnline( false );

		Click( "Yes" );

		Assert.Equal( Text( "StoreIapViewNoInternetErrorTitle" ), PopupTitle() );
		Assert.False( PopupMenu.Instance.IsClosedOrClosing );
		Assert.Empty( Host.Exceptions );
	}

	// Toxicity Challenge, next to Chase Belnono, is in a scene bundle the device lacks: choosing it offers to
	// download it with its movie, and then comes back.
	[Fact]
	public void AMinigameNotDownloadedIsOfferedForDownload()
	{
		Launch();
		Play();
		Host.Swipe( new Vector2( 800, 320 ), new Vector2( 300, 320 ), 5 );
		Host.Step( 40 );
		TapCentre();
		Assert.Equal( Text( "ItemNotDownloadedTitle" ), PopupTitle() );

		Click( "Yes" );

		Assert.Equal( "DownloadScene", Application.loadedLevelName );
		Assert.Equal( "GameSelection", DownloadingScreen.sNextSceneName );
	}

	[Fact]
	public void ACharacterCostingMoreThanTheCoinsIsRefused()
	{
		Launch( p => p.Coins = 499 );
		Click( "LittleCard" );

		Click( "CharacterSulley", "OnSelectClicked" );

		Assert.Equal( Text( "StoreNoEnoughCoinTitle" ), PopupTitle() );
		Assert.Equal( 499, GameData.Instance.CurrentPlayerData.Coins );
		Assert.False( GameData.Instance.CurrentPlayerData.CharacterLockStatus[(int)GameManager.Characters.Sulley] );
		Click( "Ok" );
	}

	[Fact]
	public void TheCharacterScreenDebugMenuRaisesAndLowersThePlayersLevel()
	{
		Launch();
		BuildConfig_Data.Instance.CharacterSelectDebugMenu = true;
		try
		{
			Click( "LittleCard" );
			Click( "LevelUp" );
			Assert.Equal( 1, GameData.Instance.PlayerLevel );
			Assert.Equal( "2", GameObject.Find( "UIRoot/CharacterSelection/DebugMenuObject/labelLevel" ).GetComponent<UILabel>().text );
			Click( "LevelDown" );
			Assert.Equal( 0, GameData.Instance.PlayerLevel );
		}
		finally
		{
			BuildConfig_Data.Instance.CharacterSelectDebugMenu = false;
		}
	}

	// The character screen's debug menu follows its own setting, not the level screen's.
	[Theory]
	[InlineData( true, false )]
	[InlineData( false, true )]
	public void TheCharacterScreenDebugMenuFollowsItsOwnSetting( bool characterDebug, bool levelDebug )
	{
		Launch();
		BuildConfig_Data.Instance.CharacterSelectDebugMenu = characterDebug;
		BuildConfig_Data.Instance.LevelSelectDebugMenu = levelDebug;
		try
		{
			Click( "LittleCard" );
			Assert.Equal( characterDebug, GameObject.Find( "CharacterSelection" ).transform.Find( "DebugMenuObject" ).gameObject.activeSelf );
		}
		finally
		{
			BuildConfig_Data.Instance.CharacterSelectDebugMenu = BuildConfig_Data.Instance.LevelSelectDebugMenu = false;
		}
	}
}
