// Plug-in stand-in: Prime31's Facebook plug-in for Android. Facebook is a sign-in service, so this one refuses: the
// log-in dialog fails as "not logged in" unless a test's own call (AcceptLoginForTest) lets the next log-in through.
// An open session stays open until logout; while it is open the publish permissions asked for are granted, the graph
// answers "me" with the session's user id, and every dialog shown and message posted is kept (Dialogs, Messages).
// Its answers come on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public enum FacebookSessionDefaultAudience
	{
		Friends
	}

	public enum HTTPVerb
	{
		GET
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action loginCancelledEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<string> reauthorizationFailedEvent;
		public static event Action reauthorizationCancelledEvent;

		internal static void SessionOpened() { PluginMessages.Send( () => sessionOpenedEvent?.Invoke() ); }
		internal static void LoginFailed( string error ) { PluginMessages.Send( () => loginFailedEvent?.Invoke( error ) ); }
		internal static void ReauthorizationSucceeded() { PluginMessages.Send( () => reauthorizationSucceededEvent?.Invoke() ); }
		internal static void ReauthorizationFailed( string error ) { PluginMessages.Send( () => reauthorizationFailedEvent?.Invoke( error ) ); }
	}

	public static class FacebookAndroid
	{
		internal const string kNotLoggedIn = "Not logged in";

		private static bool s_AcceptNextLogin;
		internal static string s_UserId;
		private static readonly List<string> s_Permissions = new List<string>();

		// Every dialog shown in an open session: its name and its parameters.
		public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Dialogs = new List<KeyValuePair<string, Dictionary<string, string>>>();

		// A test's own call: the next log-in dialog is accepted, for the given user.
		public static void AcceptLoginForTest( string userId = "1000" )
		{
			s_AcceptNextLogin = true;
			s_UserId = userId;
		}

		public static void init( bool printDebug )
		{
		}

		public static void login()
		{
			if ( s_AcceptNextLogin )
			{
				s_AcceptNextLogin = false;
				s_Permissions.Clear();
				s_Permissions.Add( "basic_info" );
				FacebookManager.SessionOpened();
			}
			else
			{
				FacebookManager.LoginFailed( kNotLoggedIn );
			}
		}

		public static void logout()
		{
			s_Permissions.Clear();
		}

		public static bool isSessionValid()
		{
			return s_Permissions.Count > 0;
		}

		public static List<object> getSessionPermissions()
		{
			return new List<object>( s_Permissions );
		}

		public static void reauthorizeWithPublishPermissions( string[] permissions, FacebookSessionDefaultAudience defaultAudience )
		{
			if ( isSessionValid() )
			{
				s_Permissions.AddRange( permissions );
				FacebookManager.ReauthorizationSucceeded();
			}
			else
			{
				FacebookManager.ReauthorizationFailed( kNotLoggedIn );
			}
		}

		public static void showDialog( string dialogType, Dictionary<string, string> options )
		{
			if ( isSessionValid() )
			{
				Dialogs.Add( new KeyValuePair<string, Dictionary<string, string>>( dialogType, new Dictionary<string, string>( options ) ) );
				Debug.Log( "Facebook dialog " + dialogType );
			}
			else
			{
				Debug.Log( "Facebook dialog " + dialogType + ": " + kNotLoggedIn );
			}
		}
	}

	// The graph API. Answers come on a later frame.
	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		// Every message posted in an open session.
		public readonly List<string> Messages = new List<string>();

		public void getAppAccessToken( string appId, string appSecret, Action<string> completionHandler )
		{
			string lz_Token = FacebookAndroid.isSessionValid() ? "token|" + appId : null;
			PluginMessages.Send( () => completionHandler( lz_Token ) );
		}

		public void graphRequest( string graphPath, HTTPVerb httpMethod, Action<string, object> completionHandler )
		{
			if ( !FacebookAndroid.isSessionValid() )
			{
				PluginMessages.Send( () => completionHandler( FacebookAndroid.kNotLoggedIn, null ) );
			}
			else if ( graphPath == "me" )
			{
				Hashtable lo_Me = new Hashtable();
				lo_Me["id"] = FacebookAndroid.s_UserId;
				PluginMessages.Send( () => completionHandler( null, lo_Me ) );
			}
			else
			{
				PluginMessages.Send( () => completionHandler( "Unknown path " + graphPath, null ) );
			}
		}

		public void postMessage( string message, Action<string, object> completionHandler )
		{
			if ( FacebookAndroid.isSessionValid() )
			{
				Messages.Add( message );
				PluginMessages.Send( () => completionHandler( null, message ) );
			}
			else
			{
				PluginMessages.Send( () => completionHandler( FacebookAndroid.kNotLoggedIn, null ) );
			}
		}
	}

	public static class Utils
	{
		public static void logObject( object obj )
		{
			IDictionary lo_Dictionary = obj as IDictionary;
			if ( lo_Dictionary == null )
			{
				Debug.Log( obj );
				return;
			}
			foreach ( DictionaryEntry lo_Entry in lo_Dictionary )
			{
				Debug.Log( lo_Entry.Key + ": " + lo_Entry.Value );
			}
		}
	}
}
