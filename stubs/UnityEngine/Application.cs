// Engine stand-in: the running application on an Android device. Scenes come from the host's scene table.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer,
		Android
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		internal static string s_PersistentDataPath = Path.Combine( AppContext.BaseDirectory, "PersistentData" );
		internal static string s_LoadedLevelName = "";

		internal static NetworkReachability s_InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static NetworkReachability internetReachability
		{
			get { return s_InternetReachability; }
		}

		public static string persistentDataPath
		{
			get { return s_PersistentDataPath; }
		}

		// The folder the game's data files are shipped in.
		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd( '/', '\\' ); }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static string unityVersion
		{
			get { return "4.3.4f1"; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string loadedLevelName
		{
			get { return s_LoadedLevelName; }
		}

		public static bool isLoadingLevel
		{
			get { return Host.IsLoadingLevel; }
		}

		// The level is loaded at the end of the frame.
		public static void LoadLevel( string name )
		{
			Host.RequestLoadLevel( name, false );
		}

		public static void LoadLevelAdditive( string name )
		{
			Host.RequestLoadLevel( name, true );
		}

		// There is no browser: the page is only logged.
		public static void OpenURL( string url )
		{
			Debug.Log( "Application.OpenURL: " + url );
		}

		public static void Quit()
		{
			Host.QuitRequested = true;
			Host.SendToAll( "OnApplicationQuit", null, false );
		}

		internal static void Reset()
		{
			s_LoadedLevelName = "";
			s_InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
