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

	// The one argument, when given, names the scene to start in instead of the boot scene.
	public static void Main( string[] args )
	{
		Start( args.Length > 0 ? args[0] : kFirstScene );
		Run( Console.In, Console.Out );
	}

	public static void Start( string scene = kFirstScene )
	{
		Host.Reset();
		Host.DataFolder = Application.persistentDataPath;
		Register();
		Host.LoadScene( scene );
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
				UISlider lo_Slider = Find( words[1] ).GetComponent<UISlider>();
				lo_Slider.gameObject.SendMessage( "OnPress", true );
				lo_Slider.sliderValue = Number( words[2] );
				lo_Slider.gameObject.SendMessage( "OnPress", false );
				break;
			case "tap":
				Host.Tap( words.Length == 2 ? OnScreen( Find( words[1], true ) ) : new Vector2( Number( words[1] ), Number( words[2] ) ) );
				break;
			case "swipe":
				Host.Swipe( new Vector2( Number( words[1] ), Number( words[2] ) ), new Vector2( Number( words[3] ), Number( words[4] ) ), words.Length > 5 ? int.Parse( words[5] ) : 5 );
				break;
			case "key":
				KeyCode le_Key = (KeyCode)Enum.Parse( typeof( KeyCode ), words[1], true );
				// Android's back button backs out of a native alert before the game sees it.
				if ( le_Key == KeyCode.Escape && EtceteraAndroid.ShownAlert != null )
				{
					EtceteraAndroidManager.CancelAlert();
				}
				else
				{
					Host.PressKey( le_Key );
				}
				break;
			case "tilt":
				Host.Tilt( new Vector3( Number( words[1] ), Number( words[2] ), Number( words[3] ) ) );
				break;
			case "alert":
				EtceteraAndroidManager.PressAlertButton( string.Join( " ", words.Skip( 1 ) ) );
				break;
			case "pause":
			case "resume":
				Host.Pause( words[0] == "pause" );
				break;
			case "offline":
			case "online":
				Host.SetOnline( words[0] == "online" );
				break;
			case "show":
				if ( words.Length > 1 )
				{
					Place( Find( words[1] ).transform, output );
				}
				else
				{
					Show( output );
				}
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				output.WriteLine( "? " + string.Join( " ", words ) );
				break;
		}
	}

	// What is on screen: the scene, the time, the active objects at the top of the scene, the windows, the text of
	// each active label, the value of each active slider, the sounds playing and the picture of each shown texture.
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
		foreach ( UILabel lo_Label in UnityEngine.Object.FindObjectsOfType( typeof( UILabel ) ) )
		{
			output.WriteLine( "label " + PathOf( lo_Label.transform ) + ": " + lo_Label.text.Replace( "\n", " " ) );
		}
		foreach ( UISlider lo_Slider in UnityEngine.Object.FindObjectsOfType( typeof( UISlider ) ) )
		{
			output.WriteLine( "slider " + PathOf( lo_Slider.transform ) + ": " + lo_Slider.sliderValue.ToString( "0.00", CultureInfo.InvariantCulture ) );
		}
		output.WriteLine( "sounds: " + string.Join( ", ", UnityEngine.Object.FindObjectsOfType( typeof( AudioSource ) ).Cast<AudioSource>()
			.Where( s => s.isPlaying && s.clip != null ).Select( s => s.clip.name ).Distinct() ) );
		foreach ( UITexture lo_Texture in UnityEngine.Object.FindObjectsOfType( typeof( UITexture ) ) )
		{
			if ( lo_Texture.enabled && lo_Texture.mainTexture != null )
			{
				output.WriteLine( "texture " + PathOf( lo_Texture.transform ) + ": " + lo_Texture.mainTexture.name );
			}
		}
	}

	// Where the object is and how it is turned (its z angle), then the same for each of its active children.
	private static void Place( Transform target, TextWriter output )
	{
		output.WriteLine( PathOf( target ) + ": " + Pose( target ) );
		foreach ( Transform lo_Child in target )
		{
			if ( lo_Child.gameObject.activeSelf )
			{
				output.WriteLine( "  " + lo_Child.name + ": " + Pose( lo_Child ) );
			}
		}
	}

	private static string Pose( Transform transform )
	{
		float lf_Angle = transform.eulerAngles.z;
		return transform.position + ", z angle " + ( lf_Angle > 180 ? lf_Angle - 360 : lf_Angle ).ToString( "0", CultureInfo.InvariantCulture );
	}

	private static string PathOf( Transform transform )
	{
		return transform.parent == null ? transform.name : PathOf( transform.parent ) + "/" + transform.name;
	}

	// Where the camera that sees the object's collider sees it: the first camera, in the order the input
	// controller asks them, that draws the collider's layer and has the collider's centre on screen.
	private static Vector2 OnScreen( GameObject target )
	{
		Collider lo_Collider = target.GetComponentInChildren<Collider>();
		foreach ( Camera lo_Camera in Camera.allCameras.Reverse() )
		{
			Vector3 lv3_Point = lo_Camera.WorldToScreenPoint( lo_Collider.bounds.center );
			if ( ( lo_Camera.cullingMask & ( 1 << lo_Collider.gameObject.layer ) ) != 0 && lv3_Point.z > 0
				&& lv3_Point.x >= 0 && lv3_Point.x <= Screen.width && lv3_Point.y >= 0 && lv3_Point.y <= Screen.height )
			{
				return lv3_Point;
			}
		}
		throw new ArgumentException( target.name + " is on no camera's screen" );
	}

	// An active object by name or path, or with "name#n" the nth active object of that name (from 1), for
	// one of a row of copies (the store's capsules); for a tap, only an object with a collider in it.
	private static GameObject Find( string name, bool withCollider = false )
	{
		int li_Hash = name.LastIndexOf( '#' );
		string lz_Name = li_Hash < 0 ? name : name.Substring( 0, li_Hash );
		return UnityEngine.Object.FindObjectsOfType( typeof( Transform ) ).Cast<Transform>()
			.Where( t => ( t.name == lz_Name || PathOf( t ) == lz_Name ) && ( !withCollider || t.GetComponentInChildren<Collider>() != null ) )
			.Select( t => t.gameObject ).ElementAtOrDefault( li_Hash < 0 ? 0 : int.Parse( name.Substring( li_Hash + 1 ) ) - 1 );
	}

	private static float Number( string word )
	{
		return float.Parse( word, CultureInfo.InvariantCulture );
	}
}
