/*
 * Drives a fresh launch from the boot scene into the main menu: the boot splash ads, Play,
 * quitting with Escape, More Games and the push prompt. Launch resets the host and the process
 * statics, registers the program's scenes and loads the first one; passing an existing data folder
 * relaunches on saved data.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// A new launch into the boot scene, in its own data folder unless one is given (a relaunch).
	internal static void Launch( string dataFolder = null )
	{
		Host.Reset();
		// Without a folder each launch gets a new one under temp, so no saved data from another
		// test is read.
		Host.DataFolder = dataFolder ?? Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		ProcessStatics.Reset();
		Program.Register();
		Host.LoadScene( Program.kFirstScene );
	}

	[Theory]
	[InlineData( true, 2 )]
	[InlineData( false, 0 )]
	public void TheBootSplashShowsItsAdsAsConfiguredThenLoadsTheMainMenu( bool enabled, int adsShown )
	{
		Launch();
		// Both flags are set before any step; when enabled, the sponsor and the interstitial each
		// start once, which is 2.
		AssetBundleJSONDataLoader<AdManager_Data>.Instance.ELVOFENPromoterBootSplashEnabled = enabled;
		AssetBundleJSONDataLoader<AdManager_Data>.Instance.ELVOFENPromoterBootInterstitialEnabled = enabled;
		DevSplash lo_Splash = (DevSplash)UnityEngine.Object.FindObjectOfType( typeof( DevSplash ) );
		int li_Shown = 0;
		lo_Splash.ELVOFENPromoterSponsor.OnStart += () => li_Shown++;
		lo_Splash.ELVOFENPromoterStartInterstitial.OnStart += () => li_Shown++;

		Host.Step( 10 );

		Assert.Equal( adsShown, li_Shown );
		Assert.Equal( "MainMenu", Application.loadedLevelName );
		Assert.NotNull( UnityEngine.Object.FindObjectOfType( typeof( MainMenu ) ) );
		// The menu's banner impression is reported as an ad action.
		Assert.Contains( ELVOFENAnalytics.Instance.Events, e => e.Key == "ad_action" && e.Value.Exists( p => p.Value == "More_Cytera" ) );
	}

	[Fact]
	public void PlayLoadsTheGameSelectionAfterTheOneTimePreGameAd()
	{
		Launch();
		Host.Scenes["GameSelection"] = () => { };
		ManagerSingleton<AmpsGameManager>.Instance.CheckForUpdate();
		Host.Step( 10 );
		GameFlowManager.LoadScene( "MainMenu", "LoadingScreen_Black" );
		Host.Step( 10 );

		GameObject.Find( "Play" ).SendMessage( "OnClick" );
		Host.Step( 5 );

		Assert.Equal( 1, AdsManager.Instance.BurstlyPreGameInterstitialShowCount );
		Assert.Equal( "GameSelection", Application.loadedLevelName );
	}

	[Fact]
	public void EscapeThenYesQuits()
	{
		Launch();
		Host.Step( 10 );

		Host.PressKey( KeyCode.Escape );
		Host.Step( 3 );
		GameObject.Find( "Yes" ).SendMessage( "OnClick" );

		Assert.True( Host.QuitRequested );
	}

	[Fact]
	public void MoreGamesWithNothingToShowLeavesTheMenuMusicPlaying()
	{
		Launch();
		Host.Step( 10 );
		// Dismisses the alert shown at launch before More Games is clicked.
		EtceteraAndroidManager.PressAlertButton( "OK" );

		GameObject.Find( "MoreCytera" ).SendMessage( "OnClick" );
		Host.Step( 30 );

		Assert.False( ManagerSingleton<AudioManager>.Instance.IsPaused );
	}

	[Fact]
	public void ThePushPromptAnswerIsSavedAndNotAskedAgain()
	{
		Launch();
		Host.Step( 10 );
		Assert.Equal( "OK", EtceteraAndroid.ShownAlert[2] );

		EtceteraAndroidManager.PressAlertButton( "OK" );
		// Statics are reset but the data folder is kept, so the menu reads the saved answer; no
		// alert means the prompt was not shown again.
		ProcessStatics.Reset();
		Host.LoadScene( "MainMenu" );
		Host.Step( 5 );

		Assert.True( GameData.Instance.Preferences.ArePushNotificationsEnabled );
		Assert.Null( EtceteraAndroid.ShownAlert );
	}
}
