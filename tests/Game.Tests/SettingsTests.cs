/*
 * Drives the settings screen the way a player reaches it: a launch into a given data folder, the
 * launch alert dismissed, then Settings tapped, returning the SettingsMenu found in the scene.
 * Reusing one folder for two launches checks that a slider change persists; the other tests get
 * fresh GUID folders.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The settings screen, opened from the main menu as a player opens it.
public class SettingsTests
{
	// A launch in the given data folder, on to the settings screen.
	private static SettingsMenu OpenSettings( string dataFolder )
	{
		MenuTests.Launch( dataFolder );
		Host.Step( 10 );
		// The alert shown at launch is answered with OK, then 30 frames let the main menu settle
		// before its Settings button is sent a click.
		EtceteraAndroidManager.PressAlertButton( "OK" );
		Host.Step( 30 );
		GameObject.Find( "UIRoot/MainMenu/Settings" ).SendMessage( "OnClick" );
		Host.Step( 10 );
		return (SettingsMenu)UnityEngine.Object.FindObjectOfType( typeof( SettingsMenu ) );
	}

	[Fact]
	public void MovingTheMusicSliderChangesTheMusicVolumeAndSurvivesARestart()
	{
		string lz_Folder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		// Setting sliderValue alone pushes the volume to AudioManager, as the next line checks.
		OpenSettings( lz_Folder ).SliderMusic.sliderValue = 0.3f;
		Assert.Equal( 0.3f, ManagerSingleton<AudioManager>.Instance.MusicVolumeFactorForSettings );

		// A second launch on the same folder; the slider must show the saved 0.3 again.
		SettingsMenu lo_Menu = OpenSettings( lz_Folder );

		Assert.Equal( 0.3f, ManagerSingleton<AudioManager>.Instance.MusicVolumeFactorForSettings );
		Assert.Equal( 0.3f, lo_Menu.SliderMusic.sliderValue );
	}

	[Fact]
	public void ResetRestoresTheFullVolumesAndKeepsTheSwitches()
	{
		SettingsMenu lo_Menu = OpenSettings( Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() ) );
		// Reset must bring the sound volume back to 1 but leave the subtitles switch off.
		lo_Menu.SliderSound.sliderValue = 0.2f;
		lo_Menu.SliderSubtitles.sliderValue = 0f;

		GameObject.Find( "UIRoot/SettingsMenu/Reset" ).SendMessage( "OnClick" );

		Assert.Equal( 1f, ManagerSingleton<AudioManager>.Instance.SFXVolumeFactorForSettings );
		Assert.Equal( 1f, lo_Menu.SliderSound.sliderValue );
		Assert.False( ManagerSingleton<SettingsManager>.Instance.GameSettings.EnableSubtitles );
	}

	[Fact]
	public void ALogInTheServiceRefusesShowsItsAlertAndBackThenLeavesTheSettings()
	{
		OpenSettings( Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() ) );
		GameObject.Find( "UIRoot/SettingsMenu/Facebook" ).SendMessage( "OnClick" );
		Host.Step( 5 );
		// ShownAlert holds title, message and button in that order, so index 1 is the message.
		Assert.Equal( "Not logged in", EtceteraAndroid.ShownAlert[1] );
		EtceteraAndroidManager.PressAlertButton( "ok" );

		GameObject.Find( "UIRoot/SettingsMenu/Back" ).SendMessage( "OnClick" );
		Host.Step( 30 );

		Assert.Equal( "MainMenu", Application.loadedLevelName );
	}
}
