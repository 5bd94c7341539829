/*
 * Tests popups, localized text and the web page manager in a reset host with the UI prefabs
 * registered. Buttons are pressed by sending OnClick to a named child. Host.Step advances frames
 * so that opening and closing transitions finish before their state is checked. Callbacks passed
 * to the ShowPopup methods are counted or stored in locals, to check that they fire once and with
 * the right answer.
 */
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

	private static void Click( Component window, string button )
	{
		// Find takes a slash path, such as "twoButtonParent/Yes", to reach nested buttons.
		window.transform.Find( button ).gameObject.SendMessage( "OnClick" );
	}

	[Fact]
	public void AMessagePopupAndAYesNoPopupShowTheirTextsAndCallBackTheButtonPressed()
	{
		ResetHost();
		int li_Dismissed = 0;
		// The trailing 7 fills the stage number into the message text, which is read back as
		// "Stage 7".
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
		// A yes/no popup hides the one-button row.
		Assert.False( PopupMenu.Instance.transform.Find( "oneButtonParent" ).gameObject.activeSelf );
		Click( PopupMenu.Instance, "twoButtonParent/Yes" );
		Assert.True( lb_Answer );
		// PopupActive is already false right after the click, before any frame runs.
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
		// A missing key returns the key itself and sets lb_Missing, so unlocalized text still
		// shows.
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
		// After 36 steps the one second has not yet run out, because it is counted from the end of
		// the opening transition, and 3 more steps close the message.
		Host.Step( 36 );
		Assert.Equal( 0, li_Dismissed );
		Host.Step( 3 );
		Assert.Equal( 1, li_Dismissed );
		Assert.True( MessagePopup.Instance.IsClosedOrClosing );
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
		// Escape acts as the back key and closes the page within 2 steps.
		Host.PressKey( KeyCode.Escape );
		Host.Step( 2 );
		Assert.False( lo_Web.IsActive() );

		Host.Scenes["Next"] = () => { };
		// With IsLoadingScene set, the ShowWebpage call below is ignored, so the events show only
		// the first page being shown and then gone.
		lo_Web.IsLoadingScene = true;
		GameFlowManager.LoadScene( "Next", "LoadingScreen_Black" );
		lo_Web.ShowWebpage( "http://www.studio.example/index" );
		Assert.False( lo_Web.IsActive() );
		Assert.Equal( "shown gone ", lz_Events );
	}
}
