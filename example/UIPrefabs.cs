// The host's part: builds the UI prefabs the game loads from Resources ("UIWindow/..." and the loading
// screens, blank but for their NGUILoadingScreen and the minigames' loading background). Each window is the
// window's component on a root object, a blank child object for each label or object it refers to, and a button
// (UIButtonMessage) for each of its click handlers.
using System;
using System.Reflection;
using UnityEngine;

public static class UIPrefabs
{
	public static void Register()
	{
		Host.Prefabs["UIWindow/MessageDialog"] = () => Window<MessagePopup>( "MessageDialog", "Close:ClickClose" );
		Host.Prefabs["UIWindow/PopupDialog"] = () => Window<PopupMenu>( "PopupDialog", "twoButtonParent/Yes:ClickOnYes", "twoButtonParent/No:ClickOnNo", "oneButtonParent/Ok:ClickOnOk" );
		Host.Prefabs["UIWindow/EnterTextPopup"] = () => Window<EnterTextPopup>( "EnterTextPopup", "yesButton:ClickOnYes", "noButton:ClickOnNo", "okButton:ClickOnOk" );
		foreach ( string lz_LoadingScreen in new string[] { "LoadingScreen_Black", "LoadingScreen_ChaseBelnono", "LoadingScreen_ToxicityChallenge", "LoadingScreen_AvoidTheParent" } )
		{
			Host.Prefabs[lz_LoadingScreen] = () => new GameObject( lz_LoadingScreen, typeof( NGUILoadingScreen ) );
		}
		// The minigames' loading screens show the loading background, a blank shipped one until the content server's
		// replaces it.
		foreach ( string lz_LoadingScreen in new string[] { "LoadingScreen_ChaseBelnono", "LoadingScreen_ToxicityChallenge" } )
		{
			Extend( lz_LoadingScreen, lo_Screen =>
			{
				UITexture lo_Background = ChaseScenes.Child<UITexture>( lo_Screen, "Background" );
				lo_Background.mainTexture = new Texture2D( 1, 1 ) { name = "Image_Background_Loading+shipped" };
				lo_Background.gameObject.AddComponent<CDNUITexture>();
			} );
		}
	}

	// A window with its references filled and its buttons (see Buttons).
	public static GameObject Window<T>( string name, params string[] buttons ) where T : UIWindow
	{
		T lo_Window = new GameObject( name ).AddComponent<T>();
		FillReferences( lo_Window );
		Buttons( lo_Window.gameObject, buttons );
		return lo_Window.gameObject;
	}

	// Each button is "path:function": the object at that path under the target (the target itself when the path
	// is empty; made if missing) sends the function to the target when clicked.
	public static void Buttons( GameObject target, params string[] buttons )
	{
		foreach ( string lz_Button in buttons )
		{
			string[] lk_Parts = lz_Button.Split( ':' );
			Transform lo_Button = lk_Parts[0] == "" ? target.transform : target.transform.Find( lk_Parts[0] );
			if ( lo_Button == null )
			{
				int li_Slash = lk_Parts[0].LastIndexOf( '/' );
				lo_Button = new GameObject( lk_Parts[0].Substring( li_Slash + 1 ) ).transform;
				lo_Button.parent = li_Slash < 0 ? target.transform : target.transform.Find( lk_Parts[0].Substring( 0, li_Slash ) );
				lo_Button.localPosition = Vector3.zero;
			}
			UIButtonMessage lo_Message = lo_Button.gameObject.AddComponent<UIButtonMessage>();
			lo_Message.target = target;
			lo_Message.functionName = lk_Parts[1];
		}
	}

	// Gives each unset serialized reference of the script (an object or a component) a blank child
	// object, named after the field, that holds it.
	public static void FillReferences( MonoBehaviour script )
	{
		for ( Type lo_Type = script.GetType(); lo_Type != typeof( MonoBehaviour ); lo_Type = lo_Type.BaseType )
		{
			foreach ( FieldInfo lo_Field in lo_Type.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
			{
				bool lb_Serialized = lo_Field.IsPublic || lo_Field.IsDefined( typeof( SerializeField ), false );
				bool lb_Reference = lo_Field.FieldType == typeof( GameObject ) || typeof( Component ).IsAssignableFrom( lo_Field.FieldType );
				if ( lb_Serialized && lb_Reference && lo_Field.GetValue( script ) == null )
				{
					GameObject lo_Child = new GameObject( lo_Field.Name.TrimStart( '_' ) );
					lo_Child.transform.parent = script.transform;
					lo_Field.SetValue( script, lo_Field.FieldType == typeof( GameObject ) ? (object)lo_Child : lo_Child.AddComponent( lo_Field.FieldType ) );
				}
			}
		}
	}

	// Adds to what the prefab at that path is built with, when the host has one there.
	public static void Extend( string path, Action<GameObject> addition )
	{
		Func<UnityEngine.Object> lo_Builder;
		if ( !Host.Prefabs.TryGetValue( path, out lo_Builder ) )
		{
			return;
		}
		Host.Prefabs[path] = () =>
		{
			GameObject lo_Prefab = (GameObject)lo_Builder();
			addition( lo_Prefab );
			return lo_Prefab;
		};
	}

	// Sets a serialized field the script keeps private, as the editor does (declared on declaringType when
	// that is a base class of the script).
	public static void Set( object script, string field, object value, Type declaringType = null )
	{
		( declaringType ?? script.GetType() ).GetField( field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public ).SetValue( script, value );
	}
}
