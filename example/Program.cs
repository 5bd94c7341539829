// The host's part: starts the game the way the engine would, then reads a player's commands from
// standard input, one a line, until the input ends or the game quits.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	// The boot scene the game starts in.
	public const string kFirstScene = "DevSplash";

	public static void Main()
	{
		Start();
		Run( Console.In, Console.Out );
	}

	public static void Start()
	{
		Host.Reset();
		Host.DataFolder = Application.persistentDataPath;
		Register();
		Host.LoadScene( kFirstScene );
		Host.Step();
	}

	// The scenes and prefabs the game loads.
	public static void Register()
	{
		ServicesAssets.Register();
		AudioPrefabs.Register();
		UIPrefabs.Register();
		SocialPrefabs.Register();
		TrackPrefabs.Register();
		DownloadScenes.Register();
		MenuScenes.Register();
		ChaseScenes.Register();
		StoreScenes.Register();
		SelectionScenes.Register();
		ToxicityScenes.Register();
	}

	public static void Run( TextReader input, TextWriter output )
	{
		string lz_Line;
		while ( !Host.QuitRequested && ( lz_Line = input.ReadLine() ) != null )
		{
			string[] lk_Words = lz_Line.Split( new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
			if ( lk_Words.Length == 0 )
			{
				continue;
			}
			try
			{
				Execute( lk_Words, output );
			}
			catch ( Exception e ) when ( e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is NullReferenceException )
			{
				output.WriteLine( "? " + lz_Line );
			}
		}
	}

	private static void Execute( string[] words, TextWriter output )
	{
		switch ( words[0] )
		{
			case "step":
				Host.Step( words.Length > 1 ? int.Parse( words[1] ) : 1 );
				break;
			case "send":
				GameObject lo_Target = Find( words[1] );
				if ( lo_Target == null )
				{
					output.WriteLine( "no object " + words[1] );
				}
				else
				{
					lo_Target.SendMessage( words[2], words.Length > 3 ? string.Join( " ", words.Skip( 3 ) ) : null );
				}
				break;
			case "slide":
				Find( words[1] ).GetComponent<UISlider>().sliderValue = Number( words[2] );
				break;
			case "tap":
				Host.Tap( new Vector2( Number( words[1] ), Number( words[2] ) ) );
				break;
			case "swipe":
				Host.Swipe( new Vector2( Number( words[1] ), Number( words[2] ) ), new Vector2( Number( words[3] ), Number( words[4] ) ), words.Length > 5 ? int.Parse( words[5] ) : 5 );
				break;
			case "key":
				Host.PressKey( (KeyCode)Enum.Parse( typeof( KeyCode ), words[1], true ) );
				break;
			case "tilt":
				Host.Tilt( new Vector3( Number( words[1] ), Number( words[2] ), Number( words[3] ) ) );
				break;
			case "alert":
				EtceteraAndroidManager.PressAlertButton( string.Join( " ", words.Skip( 1 ) ) );
				break;
			case "show":
				Show( output );
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				output.WriteLine( "? " + string.Join( " ", words ) );
				break;
		}
	}

	// What is on screen: the scene, the time, and the active objects at the top of the scene.
	private static void Show( TextWriter output )
	{
		output.WriteLine( "scene: " + Application.loadedLevelName );
		output.WriteLine( "time: " + Time.time.ToString( "0.00", CultureInfo.InvariantCulture ) );
		output.WriteLine( "objects: " + string.Join( ", ", Host.ActiveRootObjects().Select( o => o.name ) ) );
		output.WriteLine( "windows: " + string.Join( ", ", UnityEngine.Object.FindObjectsOfType( typeof( UIWindow ) ).Select( w => w.name ) ) );
		if ( EtceteraAndroid.ShownAlert != null )
		{
			output.WriteLine( "alert: " + string.Join( " | ", EtceteraAndroid.ShownAlert ) );
		}
	}

	// An active object by name or path, or with "name#n" the nth active object of that name (from 1), for
	// one of a row of copies (the store's capsules).
	private static GameObject Find( string name )
	{
		int li_Hash = name.LastIndexOf( '#' );
		if ( li_Hash < 0 )
		{
			return GameObject.Find( name );
		}
		string lz_Name = name.Substring( 0, li_Hash );
		return UnityEngine.Object.FindObjectsOfType( typeof( Transform ) ).Cast<Transform>().Where( t => t.name == lz_Name )
			.Select( t => t.gameObject ).ElementAtOrDefault( int.Parse( name.Substring( li_Hash + 1 ) ) - 1 );
	}

	private static float Number( string word )
	{
		return float.Parse( word, CultureInfo.InvariantCulture );
	}
}
