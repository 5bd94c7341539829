using System;
using System.IO;
using UnityEngine;
using Xunit;

// The selection screens, reached as a player reaches them from the main menu.
public class SelectionTests
{
	// A new launch in its own data folder, up to the main menu; then the given screen, as the menu loads it.
	private static void Launch( string scene, Action<GameData.PlayerData> save = null )
	{
		Host.Reset();
		Host.DataFolder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		ProcessStatics.Reset();
		Program.Register();
		Host.LoadScene( Program.kFirstScene );
		Host.Step( 10 );
		save?.Invoke( GameData.Instance.CurrentPlayerData );
		GameFlowManager.LoadScene( scene, "LoadingScreen_Black" );
		Host.Step( 10 );
	}

	private static void Click( string button, string message = "OnClick" )
	{
		GameObject.Find( button ).SendMessage( message );
		Host.Step( 10 );
	}

	private static void TapCentre()
	{
		Host.Tap( new Vector2( Screen.width / 2, Screen.height / 2 ) );
		Host.Step( 10 );
	}

	private static void StepUntilScene( string scene )
	{
		for ( int i = 0; i < 100 && Application.loadedLevelName != scene; i++ )
		{
			Host.Step();
		}
		Assert.Equal( scene, Application.loadedLevelName );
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
		Launch( "GameSelection", p => p.MiniGamesUnlockDifficultyLevel[(int)GameManager.Minigame.ChaseBelnono] = 3 );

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

	[Fact]
	public void BuyingACharacterUnlocksItForGoodAndTheNextTapSelectsIt()
	{
		Launch( "MainMenu", p => p.Coins = 700 );
		Click( "LittleCard" );
		Assert.Equal( "CharacterSelect", Application.loadedLevelName );

		Click( "CharacterSulley", "OnSelectClicked" );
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
		string lz_Shipped = BundleConfig.Instance.BundleRemotePath;
		try
		{
			// The content server holds the thumbnail of the card won.
			string lz_Content = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
			Directory.CreateDirectory( lz_Content );
			File.WriteAllText( Path.Combine( lz_Content, "BundleDictionary.json" ), "{ \"Entries\": [ { \"ID\": \"ScareCardThumbnail_HankKnapp\", \"Path\": \"ScareCardThumbnail_HankKnapp.tx2d\", \"Version\": 1 } ] }" );
			File.WriteAllText( Path.Combine( lz_Content, "ScareCardThumbnail_HankKnapp.1.tx2d" ), "Texture2D HankKnapp\n" );
			BundleConfig.Instance.BundleRemotePath = lz_Content;
			Launch( "MainMenu", p => { p.UnlockedScareCards.Add( ScareCard.HankKnapp ); p.NewUnlockedScareCards.Add( ScareCard.HankKnapp ); } );
			Click( "ScareCards" );

			GameObject lo_Won = GameObject.Find( "HankKnapp" ), lo_Locked = GameObject.Find( "BettyStevenson" );
			Assert.False( lo_Won.GetComponent<UISprite>().enabled );
			Assert.True( lo_Won.transform.Find( "New" ).gameObject.activeSelf );
			Assert.True( lo_Locked.GetComponent<UISprite>().enabled );
			Assert.False( lo_Locked.GetComponent<BoxCollider>().enabled );

			Click( "HankKnapp" );
			Assert.Equal( "HankKnapp", GameObject.Find( "Picture" ).GetComponent<UITexture>().mainTexture.name );
			Assert.Empty( Host.Exceptions );
		}
		finally
		{
			BundleConfig.Instance.BundleRemotePath = lz_Shipped;
		}
	}
}
