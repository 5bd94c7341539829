// Plug-in stand-in: Prime31's Twitter plug-in for Android. Twitter is a sign-in service, so this one refuses: the
// log-in dialog fails as "not logged in" unless a test's own call (AcceptLoginForTest) lets the next log-in through.
// The user stays logged in until logout; while logged in every update posted is kept (PostedUpdates), otherwise
// the request fails as "not logged in". Its answers come on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TwitterAndroidManager
{
	public static event Action<string> loginDidSucceedEvent;
	public static event Action<string> loginDidFailEvent;
	public static event Action<object> requestSucceededEvent;
	public static event Action<string> requestFailedEvent;

	internal static void LoginSucceeded( string username ) { PluginMessages.Send( () => loginDidSucceedEvent?.Invoke( username ) ); }
	internal static void LoginFailed( string error ) { PluginMessages.Send( () => loginDidFailEvent?.Invoke( error ) ); }
	internal static void RequestSucceeded( object result ) { PluginMessages.Send( () => requestSucceededEvent?.Invoke( result ) ); }
	internal static void RequestFailed( string error ) { PluginMessages.Send( () => requestFailedEvent?.Invoke( error ) ); }
}

public static class TwitterAndroid
{
	private const string kNotLoggedIn = "Not logged in";

	private static string s_AcceptedUser;
	private static string s_User;

	// Every update posted while logged in.
	public static readonly List<string> PostedUpdates = new List<string>();

	// A test's own call: the next log-in dialog is accepted, for the given user.
	public static void AcceptLoginForTest( string username = "player" )
	{
		s_AcceptedUser = username;
	}

	public static void init( string consumerKey, string consumerSecret )
	{
	}

	public static bool isLoggedIn()
	{
		return s_User != null;
	}

	public static void showLoginDialog()
	{
		if ( s_AcceptedUser != null )
		{
			s_User = s_AcceptedUser;
			s_AcceptedUser = null;
			TwitterAndroidManager.LoginSucceeded( s_User );
		}
		else
		{
			TwitterAndroidManager.LoginFailed( kNotLoggedIn );
		}
	}

	public static void logout()
	{
		s_User = null;
	}

	public static void postUpdate( string update )
	{
		if ( isLoggedIn() )
		{
			PostedUpdates.Add( update );
			Debug.Log( "Tweet: " + update );
			TwitterAndroidManager.RequestSucceeded( update );
		}
		else
		{
			TwitterAndroidManager.RequestFailed( kNotLoggedIn );
		}
	}
}
