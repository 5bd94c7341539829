/*
 * Checks framework pieces in a bare host with no game scene: button taps, swipe detection and the
 * three timer kinds. Each test resets the host and points it at a new temp data folder, then
 * builds the camera, the input controller and any controls itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	private static void ResetHost()
	{
		Host.Reset();
		Host.DataFolder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
	}

	// Built inactive, so that Awake sees the fields the caller sets before it activates the object.
	private static GameObject MakeControl( string name, Vector3 position, params Type[] components )
	{
		GameObject lo_Control = new GameObject( name );
		lo_Control.SetActive( false );
		// The collider gives each control a shape a tap can land on.
		lo_Control.AddComponent<BoxCollider>();
		foreach ( Type lo_Type in components )
		{
			lo_Control.AddComponent( lo_Type );
		}
		lo_Control.transform.position = position;
		return lo_Control;
	}

	[Fact]
	public void ATouchReleasedInsideAButtonFiresItAndOneOutsideFiresNothing()
	{
		ResetHost();
		bool lb_Loaded = false;
		Host.Scenes["Target"] = () => lb_Loaded = true;
		new GameObject( "Camera", typeof( Camera ) ).transform.position = new Vector3( 0, 0, -10 );
		// -1 sets every bit of the layer mask, so controls on any layer are clickable.
		new GameObject( "Input" ).AddComponent<InputController>().mo_ClickableLayers = -1;

		GameObject lo_Standard = MakeControl( "Standard", new Vector3( -3, 0, 0 ), typeof( StandardButton ) );
		int li_Clicks = 0;
		lo_Standard.GetComponent<StandardButton>().SetButtonCallback( () => li_Clicks++ );

		GameObject lo_Toggle = MakeControl( "Toggle", Vector3.zero, typeof( ToggleableValue ), typeof( TextMesh ), typeof( ToggleButton ) );
		ToggleableValue lo_Value = lo_Toggle.GetComponent<ToggleableValue>();
		lo_Value.StateNames = new string[] { "Off", "On" };
		lo_Toggle.GetComponent<ToggleButton>().mo_ToggleableValue = lo_Value;
		TextMesh lo_Label = lo_Toggle.GetComponent<TextMesh>();
		lo_Toggle.GetComponent<ToggleButton>().mo_Text = lo_Label;

		GameObject lo_Load = MakeControl( "Load", new Vector3( 3, 0, 0 ), typeof( LoadLevelButton ) );
		lo_Load.GetComponent<LoadLevelButton>().msz_level = "Target";
		lo_Load.GetComponent<LoadLevelButton>().msz_loadingScreenPrefabResource = "LoadingScreen_Black";

		foreach ( GameObject lo_Control in new GameObject[] { lo_Standard, lo_Toggle, lo_Load } )
		{
			lo_Control.SetActive( true );
		}
		Host.Step();

		// The point near the screen's bottom-left corner is meant to miss all three controls,
		// which sit around world x -3, 0 and 3.
		Host.Tap( new Vector2( 5, 5 ) );
		Host.Step( 5 );
		Assert.Equal( 0, li_Clicks );
		Assert.Equal( "Off", lo_Label.text );
		Assert.False( lb_Loaded );

		foreach ( GameObject lo_Control in new GameObject[] { lo_Standard, lo_Toggle, lo_Load } )
		{
			// Each tap lands on its control's screen position; the three steps between taps let
			// each press and release finish before the next one starts.
			Host.Tap( Camera.main.WorldToScreenPoint( lo_Control.transform.position ) );
			Host.Step( 3 );
		}
		// The extra step lets the load button's scene load finish before the checks.
		Host.Step();
		Assert.Equal( 1, li_Clicks );
		Assert.Equal( "On", lo_Label.text );
		Assert.True( lb_Loaded );
		Assert.Equal( "Target", Application.loadedLevelName );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void ASwipeIsSeenOnceAndAFingerThatSwipedIsNoTap()
	{
		ResetHost();
		new GameObject( "Camera", typeof( Camera ) ).transform.position = new Vector3( 0, 0, -10 );
		InputController lo_Input = new GameObject( "Input" ).AddComponent<InputController>();
		Host.Step();
		List<string> lk_Seen = new List<string>();

		// From x 600 to 300 while y moves 10, over 4 frames: the direction's x is -300 / sqrt(300²
		// + 10²) ≈ -0.9994, below -0.9, so it reads as left.
		Host.Swipe( new Vector2( 600, 300 ), new Vector2( 300, 310 ), 4 );
		for ( int i = 0; i < 6; i++ )
		{
			Host.Step();
			foreach ( InputController.sAssignedTouch ls_Touch in lo_Input.AssignedTouches )
			{
				TouchInfo lo_Touch = ls_Touch.GetTouchInfo();
				lk_Seen.Add( ( lo_Touch.IsSwiped() ? "swiped " + ( lo_Touch.GetSwipeDirection().x < -0.9f ? "left" : "?" ) : "" )
					+ ( lo_Touch.IsReleased() ? "released" : "" ) + ( lo_Touch.IsTapped() ? " tapped" : "" ) );
			}
		}

		// The swipe is reported on one frame only, and the release after it carries no tap.
		Assert.Equal( new string[] { "", "swiped left", "", "", "released" }, lk_Seen );
	}

	[Fact]
	public void TimersCountDownInGameTimeAndTheSystemTimerInRealTime()
	{
		ResetHost();
		Timer lo_Timer = new Timer( 1.0f );
		GameTimer lo_GameTimer = new GameTimer( 1.0f );
		// Over the first 15 steps each timer loses 0.5 s, which puts a step at 1/30 s.
		SystemTimer lo_SystemTimer = new SystemTimer( 1.4f );
		bool lb_GameTimerWrapped = false;
		for ( int i = 0; i < 45; i++ )
		{
			// The first 15 steps run at normal speed and the next 30 at time scale 0.
			Time.timeScale = i < 15 ? 1.0f : 0.0f;
			Host.Step();
			lo_Timer.Update( Time.deltaTime );
			lb_GameTimerWrapped |= lo_GameTimer.UpdateTimer( Time.deltaTime );
			if ( i == 14 )
			{
				Assert.Equal( 0.5f, lo_Timer.GetTimeLeft(), 3 );
				// Whole seconds only, so 0.5 s left shows as 00:00.
				Assert.Equal( "00:00", lo_Timer.GetTimeLeftString() );
				Assert.Equal( 0.5f, lo_GameTimer.GetTimeLeft(), 3 );
				Assert.Equal( 0.9f, lo_SystemTimer.GetTimeLeft(), 3 );
			}
		}

		Assert.Equal( 0.5f, lo_Timer.GetTimeLeft(), 3 );
		Assert.False( lb_GameTimerWrapped );
		// Paused game time stops the other two, but 30 real steps are 1.0 s, more than the system
		// timer's 0.9 s left.
		Assert.True( lo_SystemTimer.IsDone() );
		Time.timeScale = 1.0f;
		for ( int i = 0; i < 20; i++ )
		{
			Host.Step();
			lo_Timer.Update( Time.deltaTime );
			lb_GameTimerWrapped |= lo_GameTimer.UpdateTimer( Time.deltaTime );
		}
		Assert.True( lo_Timer.IsDone() );
		// 20 more steps add 0.667 s: the Timer's 0.5 s runs out, and the GameTimer reaches 1.1667
		// s, wraps past 1.0 and stands at 0.1667.
		Assert.True( lb_GameTimerWrapped );
		Assert.Equal( 0.1667f, lo_GameTimer.GetCurrentTime(), 3 );
	}
}
