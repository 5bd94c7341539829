using System;
using System.IO;
using UnityEngine;
using Xunit;

public class UITests
{
	private static void ResetHost()
	{
		Host.Reset();
		Host.DataFolder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		UIPrefabs.Register();
	}

	// Built inactive, as a window waits to be opened.
	private static T MakeWindow<T>( string name, Transform parent = null ) where T : UIWindow
	{
		GameObject lo_Object = new GameObject( name );
		lo_Object.SetActive( false );
		lo_Object.transform.parent = parent;
		return lo_Object.AddComponent<T>();
	}

	private static void Click( Component window, string button )
	{
		window.transform.Find( button ).gameObject.SendMessage( "OnClick" );
	}

	[Fact]
	public void AWindowOpensAndClosesThroughItsTransitionAndOpeningAgainDoesNotRestartIt()
	{
		ResetHost();
		UIWindow lo_Window = MakeWindow<UIWindow>( "Window" );

		lo_Window.Open();
		Assert.True( lo_Window.gameObject.activeSelf );
		Assert.True( lo_Window.IsInTransition );
		Assert.False( lo_Window.IsClosedOrClosing );
		Assert.False( lo_Window.IsTransitionFinished() );

		Host.Step( 4 );
		lo_Window.Open();
		Host.Step( 4 );
		Assert.False( lo_Window.IsInTransition );
		Assert.True( lo_Window.IsTransitionFinished() );

		lo_Window.Close();
		Assert.True( lo_Window.IsClosedOrClosing );
		Assert.False( lo_Window.IsClosed );
		Host.Step( 8 );
		Assert.True( lo_Window.IsClosed );
		Assert.False( lo_Window.gameObject.activeSelf );
	}

	[Fact]
	public void AMessagePopupAndAYesNoPopupShowTheirTextsAndCallBackTheButtonPressed()
	{
		ResetHost();
		int li_Dismissed = 0;
		MessagePopup.ShowPopup( "CA_Message_Stage", () => li_Dismissed++, 7 );
		Host.Step( 10 );
		Assert.Equal( "Stage 7", MessagePopup.Instance.GetComponentInChildren<UILabel>().text );
		Assert.Same( ManagerSingleton<UIManager>.Instance.transform, MessagePopup.Instance.transform.parent );
		Click( MessagePopup.Instance, "Close" );
		Assert.Equal( 1, li_Dismissed );

		bool? lb_Answer = null;
		PopupMenu.ShowPopup( SellariaLocalization.Instance.GetValue( "MainMenu_ExitTitle" ), SellariaLocalization.Instance.GetValue( "MainMenu_ExitMsg" ), isYes => lb_Answer = isYes );
		Host.Step( 10 );
		Assert.Equal( "Quit", PopupMenu.Instance.transform.Find( "titleLabel" ).GetComponent<UILabel>().text );
		Assert.Equal( "Do you really want to quit?", PopupMenu.Instance.transform.Find( "contentLabel" ).GetComponent<UILabel>().text );
		Assert.False( PopupMenu.Instance.transform.Find( "oneButtonParent" ).gameObject.activeSelf );
		Click( PopupMenu.Instance, "twoButtonParent/Yes" );
		Assert.True( lb_Answer );
		Assert.False( PopupMenu.PopupActive );

		Host.Step( 10 );
		Assert.True( MessagePopup.Instance.IsClosed );
		Assert.True( PopupMenu.Instance.IsClosed );
		Assert.False( PopupMenu.Instance.gameObject.activeSelf );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void AKeyGivesItsTextAndAMissingKeyGivesTheKeyBack()
	{
		ResetHost();
		bool lb_Missing;
		Assert.Equal( "Not enough coins", SellariaLocalization.Instance.GetValue( "StoreNoEnoughCoinTitle", out lb_Missing ) );
		Assert.False( lb_Missing );
		Assert.Equal( "Purchased failed", SellariaLocalization.Instance.GetValue( "Purchased failed", out lb_Missing ) );
		Assert.True( lb_Missing );

		// Text passed where a key is expected shows as it is.
		EnterTextPopup.ShowPopup( "Twitter", "Popup_InvalidEmail", "Popup_ButtonOk", null );
		Assert.Equal( "Twitter", EnterTextPopup.Instance.transform.Find( "titleLabel" ).GetComponent<UILabel>().text );
		Assert.Equal( "Please enter a valid email address.", EnterTextPopup.Instance.transform.Find( "contentLabel" ).GetComponent<UILabel>().text );
		Assert.Equal( "OK", EnterTextPopup.Instance.transform.Find( "okButtonLabel" ).GetComponent<UILabel>().text );
	}

	[Fact]
	public void ATimedMessageClosesItselfAfterItsTimeOutOfTransition()
	{
		ResetHost();
		int li_Dismissed = 0;
		MessagePopup.ShowPopup( "CA_Message_GotHim", 1.0f, () => li_Dismissed++ );
		Host.Step( 36 );
		Assert.Equal( 0, li_Dismissed );
		Host.Step( 3 );
		Assert.Equal( 1, li_Dismissed );
		Assert.True( MessagePopup.Instance.IsClosedOrClosing );
	}

	[Fact]
	public void TheGameUIManagerPausesBehindThePauseMenuAndResumes()
	{
		ResetHost();
		GameUIManager lo_Manager = new GameObject( "GameUI" ).AddComponent<GameUIManager>();
		UIWindow lo_Hud = MakeWindow<UIWindow>( "HUD", lo_Manager.transform );
		UIWindow lo_Pause = MakeWindow<UIWindow>( "PauseMenu", lo_Manager.transform );
		lo_Manager.StartWindow = lo_Hud;
		Host.Step( 10 );
		Assert.False( lo_Hud.IsClosedOrClosing );
		Assert.Same( lo_Manager, GameUIManager.Instance );

		GameUIManager.Instance.Pause();
		Host.Step( 10 );
		Assert.True( GameFlowManager.IsPaused() );
		Assert.False( lo_Pause.IsClosedOrClosing );
		Assert.False( lo_Hud.IsClosedOrClosing );

		GameUIManager.Instance.Resume();
		Host.Step( 10 );
		Assert.False( GameFlowManager.IsPaused() );
		Assert.True( lo_Pause.IsClosed );
		Assert.False( lo_Hud.IsClosed );
	}

	[Fact]
	public void AWebPageShowsUntilTheBackKeyAndIsNotOpenedDuringASceneChange()
	{
		ResetHost();
		WebManager lo_Web = ManagerSingleton<WebManager>.Instance;
		string lz_Events = "";
		lo_Web.OnShowWebPage += show => lz_Events += show ? "shown " : "gone ";

		lo_Web.ShowWebpage( "http://www.studio.example/index" );
		Host.Step( 3 );
		Assert.True( lo_Web.IsActive() );
		Host.PressKey( KeyCode.Escape );
		Host.Step( 2 );
		Assert.False( lo_Web.IsActive() );

		Host.Scenes["Next"] = () => { };
		lo_Web.IsLoadingScene = true;
		GameFlowManager.LoadScene( "Next", "LoadingScreen_Black" );
		lo_Web.ShowWebpage( "http://www.studio.example/index" );
		Assert.False( lo_Web.IsActive() );
		Assert.Equal( "shown gone ", lz_Events );
	}

	[Fact]
	public void TheLoadingScreenStaysUntilTheSceneHasLoadedAndSaysItIsComplete()
	{
		ResetHost();
		Host.Scenes["Next"] = () => new GameObject( "Next" );
		bool lb_Complete = false;
		int li_Gone = 0;
		NGUILoadingScreen.CallbackCheckIfLoadingComplete = () => lb_Complete;
		NGUILoadingScreen.CallbackLoadingScreenDissapear = () => li_Gone++;
		try
		{
			GameFlowManager.LoadScene( "Next", "LoadingScreen_Black" );
			Host.Step( 3 );
			Assert.NotNull( GameObject.Find( "Next" ) );
			Assert.True( GameFlowManager.IsLoading() );
			Assert.Equal( 0, li_Gone );

			lb_Complete = true;
			Host.Step( 2 );

			Assert.False( GameFlowManager.IsLoading() );
			Assert.Equal( 1, li_Gone );
		}
		finally
		{
			NGUILoadingScreen.CallbackCheckIfLoadingComplete = null;
			NGUILoadingScreen.CallbackLoadingScreenDissapear = null;
		}
	}
}
