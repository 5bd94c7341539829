/*
 * Checks sharing a run's score to the social services and to mail. ResetHost gives every test a
 * new host with the UI and social prefabs registered and a fixed run: one minigame, stage 1, 1234
 * points, so the posted texts are known in advance. Log-ins are refused until a test accepts them.
 * The asserts read what reached each service from the lists the bindings record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;

public class SocialTests
{
	// Stands for the settings menu, which runs the Facebook log-in as its coroutine.
	private class Runner : MonoBehaviour
	{
	}

	private static void ResetHost()
	{
		Host.Reset();
		Host.DataFolder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
		ProcessStatics.Reset();
		ServicesAssets.Register();
		UIPrefabs.Register();
		SocialPrefabs.Register();
		GameManager.CurrentMinigame = GameManager.Minigame.ChaseBelnono;
		GameManager.SelectedDifficulty = 1;
		// Set after ProcessStatics.Reset, which forgets GameData's instance; a score set earlier
		// would be lost with it.
		GameData.Instance.CurrentRunData.TotalScore = 1234;
	}

	// The share dialog as the tally screen opens it; a button as the player taps it.
	private static void OpenShare()
	{
		// A null callback means nothing is run when the dialog closes.
		SharePopup.ShowPopup( null );
		Host.Step( 10 );
	}

	private static void Click( Component window, string button )
	{
		window.transform.Find( button ).gameObject.SendMessage( "OnClick" );
		Host.Step( 2 );
	}

	[Fact]
	public void AFacebookLogInTheServiceRefusesStaysLoggedOutAndOnceAcceptedAScorePostReachesIt()
	{
		ResetHost();
		int li_Completed = 0;
		// The log-in command is a coroutine, so it needs a MonoBehaviour to run on. The callback
		// counts completions: a refused log-in still completes exactly once.
		new GameObject( "Settings" ).AddComponent<Runner>().StartCoroutine( SellariaFacebookWrapper.CommandLoginAndAuthorizePublish.Execute( () => li_Completed++ ) );
		Host.Step( 2 );
		Assert.Equal( 1, li_Completed );
		Assert.False( SellariaFacebookWrapper.isSessionValid() );
		// A refused log-in shows an alert of title, message and button.
		Assert.Equal( new[] { "Facebook Error", "Not logged in", "ok" }, EtceteraAndroid.ShownAlert );

		FacebookAndroid.AcceptLoginForTest();
		// The count taken before sharing means only the dialog this share opens is inspected,
		// whatever earlier tests left in the list.
		int li_Dialogs = FacebookAndroid.Dialogs.Count;
		OpenShare();
		Click( SharePopup.Instance, "facebookButton" );
		Host.Step( 5 );
		Assert.True( SellariaFacebookWrapper.isSessionValid() );
		Assert.Equal( li_Dialogs + 1, FacebookAndroid.Dialogs.Count );
		// The dialog's parameters carry the post's name, description and link, built from the
		// fixed run.
		Dictionary<string, string> lk_Post = FacebookAndroid.Dialogs[li_Dialogs].Value;
		Assert.Equal( "New high score in Chase Belnono!", lk_Post["name"] );
		Assert.Equal( "I scored 1234 points on stage 1 in Chase Belnono!", lk_Post["description"] );
		Assert.Equal( "http://bit.ly/", lk_Post["link"] );

		// The post done, the dialog is no longer busy and closes.
		Click( SharePopup.Instance, "closeButton" );
		Assert.True( SharePopup.Instance.IsClosedOrClosing );
		Assert.Empty( Host.Exceptions );
	}

	[Fact]
	public void SharingAScoreByMailHandsTheComposerTheTextWithTheScoreAndTheLink()
	{
		ResetHost();
		int li_Closed = 0;
		// Same technique: only the mail composed by this share is read.
		int li_Mails = EtceteraAndroid.ComposedMails.Count;
		SharePopup.ShowPopup( () => li_Closed++ );
		Host.Step( 10 );
		Click( SharePopup.Instance, "emailButton" );

		Assert.Equal( li_Mails + 1, EtceteraAndroid.ComposedMails.Count );
		// No recipient, then the subject, then the body, which is the description with the link
		// appended.
		Assert.Equal( new[] { "", "New high score in Chase Belnono!", "I scored 1234 points on stage 1 in Chase Belnono! http://bit.ly/" }, EtceteraAndroid.ComposedMails[li_Mails] );
		Click( SharePopup.Instance, "closeButton" );
		Assert.Equal( 1, li_Closed );
	}

	[Fact]
	public void ATweetTheServiceRefusesShowsTheFailureAndFreesTheDialogAndALaterPostReportsNoOldError()
	{
		ResetHost();
		OpenShare();
		Click( SharePopup.Instance, "twitterButton" );
		// The tweet text is shown for editing first, with the same sentence and link as the mail
		// body.
		Assert.Equal( "I scored 1234 points on stage 1 in Chase Belnono! http://bit.ly/", EnterTextPopup.Instance.transform.Find( "contentLabel" ).GetComponent<UILabel>().text );
		Click( EnterTextPopup.Instance, "yesButton" );
		Assert.Equal( new[] { "Twitter", "Your tweet could not be sent.", "OK" }, EtceteraAndroid.ShownAlert );
		// Not busy after the failure, so the share dialog can be used or closed again.
		Assert.False( SharePopup.Instance.IsBusy );

		TwitterAndroid.AcceptLoginForTest();
		bool lb_Success = false;
		// A non-null starting value lets the assert prove the callback set the error to null.
		string lz_Error = "unset";
		ManagerSingleton<SellariaTwitterWrapper>.Instance.PostStatusUpdate( "Hello", ( success, error ) => { lb_Success = success; lz_Error = error; } );
		Host.Step( 2 );
		Assert.True( lb_Success );
		Assert.Null( lz_Error );
		Assert.Equal( "Hello", TwitterAndroid.PostedUpdates[TwitterAndroid.PostedUpdates.Count - 1] );
	}
}
