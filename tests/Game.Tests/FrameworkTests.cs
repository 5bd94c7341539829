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

		Host.Tap( new Vector2( 5, 5 ) );
		Host.Step( 5 );
		Assert.Equal( 0, li_Clicks );
		Assert.Equal( "Off", lo_Label.text );
		Assert.False( lb_Loaded );

		foreach ( GameObject lo_Control in new GameObject[] { lo_Standard, lo_Toggle, lo_Load } )
		{
			Host.Tap( Camera.main.WorldToScreenPoint( lo_Control.transform.position ) );
			Host.Step( 3 );
		}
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

		Assert.Equal( new string[] { "", "swiped left", "", "", "released" }, lk_Seen );
	}

	private class RecordingState : State
	{
		public List<string> Log;

		public override bool In()
		{
			Log.Add( GetType().Name + ".In" );
			return false;
		}

		public override void Out()
		{
			Log.Add( GetType().Name + ".Out" + ( GetSM().IsNextStateDifferent ? "" : " again" ) );
		}
	}

	private class First : RecordingState
	{
	}

	private class Second : RecordingState
	{
	}

	// Transition 1 << 1 goes to Second when allowed; 1 << 2 re-enters First.
	private class Machine : StateMachine
	{
		public bool AllowSecond;

		public override bool CheckAndExecuteTransition( int ai_TransitionID )
		{
			switch ( ai_TransitionID )
			{
				case 1 << 1: return AllowSecond && ChangeState( typeof( Second ) );
				case 1 << 2: return ChangeState( typeof( First ) );
				default: return false;
			}
		}
	}

	[Fact]
	public void AStateMachineEntersItsFirstStateAndTheMaskPicksTheTransition()
	{
		ResetHost();
		List<string> lk_Log = new List<string>();
		GameObject lo_Object = new GameObject( "Machine", typeof( First ), typeof( Second ), typeof( Machine ) );
		lo_Object.GetComponent<First>().Log = lo_Object.GetComponent<Second>().Log = lk_Log;
		Machine lo_Machine = lo_Object.GetComponent<Machine>();
		Host.Step();
		Assert.Equal( new string[] { "First.In" }, lk_Log );

		Assert.False( lo_Machine.ExecuteTransitions( 1u | 1u << 1 | 1u << 16 ) );
		lo_Machine.AllowSecond = true;
		Assert.True( lo_Machine.ExecuteTransitions( 0xFFFFu ) );
		Assert.True( lo_Machine.ExecuteTransitions( 1u << 2 ) );
		Assert.True( lo_Machine.ExecuteTransitions( 1u << 2 ) );
		lo_Machine.ChangeState( typeof( Second ) );
		lo_Machine.Reset();

		Assert.Equal( new string[] { "First.In", "First.Out", "Second.In", "Second.Out", "First.In", "First.Out again", "First.In",
			"First.Out", "Second.In", "Second.Out", "First.In" }, lk_Log );
	}

	[Fact]
	public void TimersCountDownInGameTimeAndTheSystemTimerInRealTime()
	{
		ResetHost();
		Timer lo_Timer = new Timer( 1.0f );
		GameTimer lo_GameTimer = new GameTimer( 1.0f );
		SystemTimer lo_SystemTimer = new SystemTimer( 1.4f );
		bool lb_GameTimerWrapped = false;
		for ( int i = 0; i < 45; i++ )
		{
			Time.timeScale = i < 15 ? 1.0f : 0.0f;
			Host.Step();
			lo_Timer.Update( Time.deltaTime );
			lb_GameTimerWrapped |= lo_GameTimer.UpdateTimer( Time.deltaTime );
			if ( i == 14 )
			{
				Assert.Equal( 0.5f, lo_Timer.GetTimeLeft(), 3 );
				Assert.Equal( "00:00", lo_Timer.GetTimeLeftString() );
				Assert.Equal( 0.5f, lo_GameTimer.GetTimeLeft(), 3 );
				Assert.Equal( 0.9f, lo_SystemTimer.GetTimeLeft(), 3 );
			}
		}

		Assert.Equal( 0.5f, lo_Timer.GetTimeLeft(), 3 );
		Assert.False( lb_GameTimerWrapped );
		Assert.True( lo_SystemTimer.IsDone() );
		Time.timeScale = 1.0f;
		for ( int i = 0; i < 20; i++ )
		{
			Host.Step();
			lo_Timer.Update( Time.deltaTime );
			lb_GameTimerWrapped |= lo_GameTimer.UpdateTimer( Time.deltaTime );
		}
		Assert.True( lo_Timer.IsDone() );
		Assert.True( lb_GameTimerWrapped );
		Assert.Equal( 0.1667f, lo_GameTimer.GetCurrentTime(), 3 );
	}

	private static void ForgetLoadedData<T>() where T : AssetBundleJSONDataLoader<T>, new()
	{
		ProcessStatics.Forget( typeof( AssetBundleJSONDataLoader<T> ), "_instance" );
	}

	[Fact]
	public void DataIsReadFromItsJsonFileThenFromTheDownloadedCopy()
	{
		ResetHost();
		string lz_ShippedFolder = Host.ResourcesFolder;
		string lz_Folder = Path.Combine( Application.persistentDataPath, "Resources" );
		Directory.CreateDirectory( Path.Combine( lz_Folder, "AmpsData" ) );
		File.WriteAllText( Path.Combine( lz_Folder, "AmpsData", "MainCharacterSettings.json" ),
			"{ \"StrafeTime\": 0.75, \"AccelerationValues\": [ { \"Speed\": 0.5, \"Acceleration\": 3 } ] }" );
		string lz_Downloaded = Path.Combine( Application.persistentDataPath, "MainCharacterSettings.json" );
		File.WriteAllText( lz_Downloaded, "{ \"StrafeTime\": 2 }" );
		try
		{
			Host.ResourcesFolder = lz_Folder;
			ForgetLoadedData<ChaseBelnonoMC_Data>();

			ChaseBelnonoMC_Data lo_Data = AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance;
			Assert.Equal( 0.75f, lo_Data.StrafeTime );
			Assert.Equal( 3.0f, lo_Data.AccelerationValues[0].Acceleration );
			Assert.Single( lo_Data.AccelerationValues );
			Assert.Equal( 10.0f, lo_Data.JumpForceForward );

			ManagerSingleton<LocalAssetPathManager>.Instance.GetLocalAssetPathInfo( "MainCharacterSettings.json" ).FilePath = lz_Downloaded;
			Host.Step();
			Assert.Equal( 2.0f, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeTime );
		}
		finally
		{
			Host.ResourcesFolder = lz_ShippedFolder;
			ForgetLoadedData<ChaseBelnonoMC_Data>();
			ManagerSingleton<LocalAssetPathManager>.Instance.ResetData();
		}
	}
}
