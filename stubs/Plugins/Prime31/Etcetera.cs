// Plug-in stand-in: Prime31's Etcetera plug-in for Android (native alerts, the e-mail composer, the review prompt).
// Nothing is drawn: the alert on show is kept until the host presses one of its buttons (PressAlertButton), which
// answers the way the device does, with the pressed button's label. Composed mails are kept; the review prompt only logs.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action promptCancelledEvent;

	// The host presses a button of the shown alert by its label; the alert goes away.
	public static void PressAlertButton( string label )
	{
		EtceteraAndroid.ShownAlert = null;
		alertButtonClickedEvent?.Invoke( label );
	}

	// The host backs out of the shown alert without pressing a button.
	public static void CancelAlert()
	{
		EtceteraAndroid.ShownAlert = null;
		promptCancelledEvent?.Invoke();
	}
}

public static class EtceteraAndroid
{
	// The alert on screen: title, message, then its button labels. Null when none is shown.
	public static string[] ShownAlert { get; internal set; }

	// Every mail handed to the composer: recipients, subject, body.
	public static readonly List<string[]> ComposedMails = new List<string[]>();

	public static void showAlert( string title, string message, string positiveButton )
	{
		ShownAlert = new[] { title, message, positiveButton };
		Debug.Log( "Alert: " + title + " / " + message + " [" + positiveButton + "]" );
	}

	public static void showAlert( string title, string message, string positiveButton, string negativeButton )
	{
		ShownAlert = new[] { title, message, positiveButton, negativeButton };
		Debug.Log( "Alert: " + title + " / " + message + " [" + positiveButton + "] [" + negativeButton + "]" );
	}

	public static void showEmailComposer( string toAddress, string subject, string text, bool isHTML )
	{
		ComposedMails.Add( new[] { toAddress, subject, text } );
		Debug.Log( "Mail composer: " + subject );
	}

	public static void askForReviewNow( string title, string message, bool isAmazonAppStore )
	{
		Debug.Log( "Review prompt: " + title + " / " + message );
	}
}
