// The host's part: the selection screens and the tutorial movie. Each screen is a camera, an input controller
// and a UI root (the window manager, whose start window is the screen) that the camera sees one unit of as one
// screen pixel; the screen has a swipe zone behind its capsules and a button for each of its click handlers.
// - "GameSelection": a capsule per minigame (Chase Belnono built in, Toxicity Challenge in its scene bundle, the
//   others coming soon), tapped to choose it.
// - "LevelSelection": the level screen, whose 30 level capsules are named Level1 to Level30 once made.
// - "CharacterSelect": a capsule per character, named Character<name> (CharacterSulley) once made.
// - "ScareCards": four pages of five cards, each card a button named after its card.
// - "PreTutorialMovie": the tutorial movie of the minigame chosen.
// Prefabs: the level info popup ("UIWindow/PopupInfo") with two pages for each minigame
// ("UIWindow/PopupInfoTabs<minigame>"), and the cards' pictures ("Services/ScareCardsData").
using System;
using UnityEngine;
using static UIPrefabs;

public static class SelectionScenes
{
	private const string kGameCapsule = "Selection/GameCapsule";
	private const string kLevelCapsule = "Selection/LevelCapsule";
	private const string kCharacterCapsule = "Selection/CharacterCapsule";
	private const string kScareCardsCapsule = "Selection/ScareCardsCapsule";
	private const string kSelectDot = "Selection/SelectDot";
	private const int kCardsPerPage = 5;

	public static void Register()
	{
		Host.Scenes["GameSelection"] = GameSelectionScene;
		Host.Scenes["LevelSelection"] = LevelSelectionScene;
		Host.Scenes["CharacterSelect"] = CharacterSelectScene;
		Host.Scenes["ScareCards"] = ScareCardsScene;
		Host.Scenes["PreTutorialMovie"] = () => new GameObject( "PreTutorialMovie", typeof( PreTutorialMovieMenu ) );

		Host.Prefabs[kGameCapsule] = GameCapsulePrefab;
		Host.Prefabs[kLevelCapsule] = LevelCapsulePrefab;
		Host.Prefabs[kCharacterCapsule] = CharacterCapsulePrefab;
		for ( int i = 0; i < (int)ScareCard.COUNT / kCardsPerPage; i++ )
		{
			int li_Page = i;
			Host.Prefabs[kScareCardsCapsule + i] = () => ScareCardsCapsulePrefab( li_Page );
		}
		Host.Prefabs[kSelectDot] = () => new GameObject( "SelectDot", typeof( UISprite ), typeof( GameSelectionSelectDot ) );
		Host.Prefabs["UIWindow/PopupInfo"] = PopupInfoPrefab;
		foreach ( string lz_Game in new string[] { "CA", "TC", "ATP", "HAS", "DSTT", "SS" } )
		{
			Host.Prefabs["UIWindow/PopupInfoTabs" + lz_Game] = () => Children( new GameObject( "PopupInfoTabs" ), "Page1", "Page2" );
		}
		Host.Prefabs["Services/ScareCardsData"] = ScareCardsDataAsset;
	}

	// ----- The scenes -----

	private static void GameSelectionScene()
	{
		GameSelection lo_Screen = Screen<GameSelection>( "GameSelection", s =>
		{
			s.CapsulePrefab = (GameObject)Resources.Load( kGameCapsule );
			s.SelectDotPrefab = (GameObject)Resources.Load( kSelectDot );
			s.SwipeInputController = Zone( s.transform, "SwipeZone", 1136, 640, 10 );
			for ( GameManager.Minigame le_Game = 0; le_Game < GameManager.Minigame.Count; le_Game++ )
			{
				bool lb_Playable = le_Game <= GameManager.Minigame.ToxicityChallenge;
				s.MinigameDataList.Add( new GameSelection.MiniGameData { BaseTexture = new Texture2D( 1, 1 ) { name = "GameSelection" + le_Game + "_shipped" },
					BundleID = le_Game == GameManager.Minigame.ToxicityChallenge ? "ToxicityChallenge_GameplaySetup" : "",
					MiniGame = le_Game, HasTutorial = lb_Playable, Playable = lb_Playable } );
			}
		}, "Back:OnBackClicked", "Info:OnInfoButtonClicked" );
		Card( lo_Screen.LittleCard );
	}

	private static void LevelSelectionScene()
	{
		LevelSelect lo_Screen = Screen<LevelSelect>( "LevelSelect", s =>
		{
			s.CapsulePrefab = (GameObject)Resources.Load( kLevelCapsule );
			s.SelectDotPrefab = (GameObject)Resources.Load( kSelectDot );
			s.SwippingZoneInputControl = Zone( s.transform, "SwipeZone", 1136, 640, 10 );
			s.CapsulesZoneTopLeft = Child( s.transform, "CapsulesZoneTopLeft", new Vector3( -500, 200, 0 ) );
			s.CapsulesZoneBottomRight = Child( s.transform, "CapsulesZoneBottomRight", new Vector3( 500, -200, 0 ) );
			// A page apart is a screen apart; the page slides at the pace of the other carousels.
			s.DistanceBetweenPages = 1136;
			s.MaxAcceleration = 8000;
			s.MaxSpeed = 30000;
		}, "Back:OnBackClicked", "Info:OnInfoButtonClicked", "DebugMenuButtonOn:ShowDebugMenu", "DebugMenuButtonOff:HideDebugMenu",
			"DebugMenuObject/UnlockAll:ToggleUnlockAllDifficulties" );
		Card( lo_Screen.LittleCard );
	}

	private static void CharacterSelectScene()
	{
		CharacterSelection lo_Screen = Screen<CharacterSelection>( "CharacterSelection", s =>
		{
			s.CapsulePrefab = (GameObject)Resources.Load( kCharacterCapsule );
			s.SelectDotPrefab = (GameObject)Resources.Load( kSelectDot );
			s.SwipeInputControl = Zone( s.transform, "SwipeZone", 1136, 640, 10 );
			for ( GameManager.Characters le_Character = 0; le_Character < GameManager.Characters.Count; le_Character++ )
			{
				s.CharacterDataList.Add( new CharacterSelection.CharacterData { Character = le_Character, SpriteName = "portrait_" + le_Character, BundleID = "", ModelBundleId = "" } );
			}
		}, "Back:OnBackClicked", "DebugMenuObject/UnlockAll:OnClickDebug" );
		// The debug menu also raises and lowers the player's level, which unlocks the characters.
		DebugMenu lo_Debug = lo_Screen.DebugMenuObject.AddComponent<DebugMenu>();
		FillReferences( lo_Debug );
		Buttons( lo_Debug.gameObject, "LevelUp:IncreasePlayerLevel", "LevelDown:DecreasePlayerLevel" );
	}

	private static void ScareCardsScene()
	{
		ScareCardsSelection lo_Screen = Screen<ScareCardsSelection>( "ScareCardsSelection", s =>
		{
			s.CapsulePrefabs = new GameObject[(int)ScareCard.COUNT / kCardsPerPage];
			for ( int i = 0; i < s.CapsulePrefabs.Length; i++ )
			{
				s.CapsulePrefabs[i] = (GameObject)Resources.Load( kScareCardsCapsule + i );
			}
			s.SelectDotPrefab = (GameObject)Resources.Load( kSelectDot );
			s.SwipeInputControl = Zone( s.transform, "SwipeZone", 1136, 640, 10 );
			s.CardTransform = Child( s.transform, "CardTransform", Vector3.zero ).transform;
			s.Picture = Child( s.CardTransform, "Picture", Vector3.zero ).AddComponent<UITexture>();
		}, "Back:OnBackClicked", "CardTransform/Close:OnClosePictureClicked" );
		lo_Screen.CardTransform.gameObject.SetActive( false );
	}

	// The camera, the input controller and the UI root with the screen under it. The root is scaled last, so what
	// is built under it keeps its pixel measures.
	private static T Screen<T>( string name, Action<T> setUp, params string[] buttons ) where T : UIWindow
	{
		new GameObject( "Camera", typeof( Camera ) ).transform.position = new Vector3( 0, 0, -100 );
		new GameObject( "InputController" ).AddComponent<InputController>().mo_ClickableLayers = -1;
		GameObject lo_Root = new GameObject( "UIRoot" );
		T lo_Screen = Child( lo_Root.transform, name, Vector3.zero ).AddComponent<T>();
		setUp( lo_Screen );
		FillReferences( lo_Screen );
		Buttons( lo_Screen.gameObject, buttons );
		lo_Root.AddComponent<UIManager>().StartWindow = lo_Screen;
		lo_Root.transform.localScale = Vector3.one * ( 200.0f * (float)Math.Tan( Math.PI / 6.0 ) / UnityEngine.Screen.height );
		return lo_Screen;
	}

	private static void Card( LittleCard card )
	{
		FillReferences( card );
		Buttons( card.gameObject, ":OnCardClicked" );
	}

	// ----- The prefabs -----

	private static GameObject GameCapsulePrefab()
	{
		GameCapsule lo_Capsule = new GameObject( "GameCapsule" ).AddComponent<GameCapsule>();
		lo_Capsule.Input = Zone( lo_Capsule.transform, "Input", 600, 400, 0 );
		FillReferences( lo_Capsule );
		return lo_Capsule.gameObject;
	}

	private static GameObject LevelCapsulePrefab()
	{
		LevelCapsule lo_Capsule = new GameObject( "LevelCapsule" ).AddComponent<LevelCapsule>();
		FillReferences( lo_Capsule );
		for ( int i = 1; i <= 3; i++ )
		{
			lo_Capsule.StarSprites.Add( Child( lo_Capsule.Stars.transform, "Star" + i, Vector3.zero ).AddComponent<UISprite>() );
		}
		Buttons( lo_Capsule.gameObject, ":OnButtonClick" );
		lo_Capsule.gameObject.AddComponent<CapsuleName>();
		return lo_Capsule.gameObject;
	}

	private static GameObject CharacterCapsulePrefab()
	{
		CharacterCapsule lo_Capsule = new GameObject( "CharacterCapsule" ).AddComponent<CharacterCapsule>();
		FillReferences( lo_Capsule );
		lo_Capsule.ButtonObject.AddComponent<BoxCollider>();
		lo_Capsule.ButtonObject.AddComponent<UIButton>();
		Buttons( lo_Capsule.gameObject, "ButtonObject:OnSelectClicked" );
		// The buttons show only while the character is unlocked.
		foreach ( Transform lo_Button in new[] { lo_Capsule.ButtonObject.transform, lo_Capsule.SelectButton, lo_Capsule.SelectedButton } )
		{
			lo_Button.parent = lo_Capsule.UnlockObject.transform;
		}
		lo_Capsule.gameObject.AddComponent<CapsuleName>();
		return lo_Capsule.gameObject;
	}

	// The page's cards, each a button with a "New" banner, in a row.
	private static GameObject ScareCardsCapsulePrefab( int page )
	{
		ScareCardsCapsule lo_Capsule = new GameObject( "ScareCardsCapsule" ).AddComponent<ScareCardsCapsule>();
		lo_Capsule.CardsTransform = Child( lo_Capsule.transform, "Cards", Vector3.zero ).transform;
		lo_Capsule.NewBanners = new GameObject[(int)ScareCard.COUNT];
		for ( int i = 0; i < kCardsPerPage; i++ )
		{
			ScareCard le_Card = (ScareCard)( page * kCardsPerPage + i );
			GameObject lo_Card = Child( lo_Capsule.CardsTransform, le_Card.ToString(), new Vector3( ( i - 2 ) * 200, 0, 0 ) );
			lo_Card.AddComponent<UISprite>();
			lo_Card.AddComponent<BoxCollider>();
			// The card's picture under its cover: a blank shipped one that the content server's replaces.
			UITexture lo_Picture = Child( lo_Card.transform, "Thumbnail", Vector3.zero ).AddComponent<UITexture>();
			lo_Picture.mainTexture = new Texture2D( 1, 1 ) { name = "ScareCardThumbnail_" + le_Card + "+shipped" };
			lo_Picture.gameObject.AddComponent<CDNUITexture>();
			lo_Capsule.NewBanners[(int)le_Card] = Child( lo_Card.transform, "New", Vector3.zero );
		}
		Buttons( lo_Capsule.gameObject, Array.ConvertAll( Array.FindAll( (ScareCard[])Enum.GetValues( typeof( ScareCard ) ),
			c => (int)c / kCardsPerPage == page ), c => "Cards/" + c + ":OnSelectClicked" ) );
		return lo_Capsule.gameObject;
	}

	private static GameObject PopupInfoPrefab()
	{
		PopupInfo lo_Popup = new GameObject( "PopupInfo" ).AddComponent<PopupInfo>();
		lo_Popup.TabIconsParent = Children( Child( lo_Popup.transform, "TabIconsParent", Vector3.zero ), "Tab1", "Tab2" );
		foreach ( Transform lo_Icon in lo_Popup.TabIconsParent.transform )
		{
			lo_Icon.gameObject.AddComponent<UISprite>();
		}
		lo_Popup.BackgroundInputControl = Zone( lo_Popup.transform, "Background", 1136, 640, -1 );
		lo_Popup.TabSelectedColor = new Color( 1, 1, 1 );
		lo_Popup.TabUnselectedColor = new Color( 0.5f, 0.5f, 0.5f );
		FillReferences( lo_Popup );
		Buttons( lo_Popup.gameObject, "Back:OnClickBack", "ReplayTutorial:OnReplayTutorialClick", "WatchIntro:OnWatchIntroClick",
			"Previous:PreviousPage", "Next:NextPage" );
		return lo_Popup.gameObject;
	}

	private static ScareCardsData ScareCardsDataAsset()
	{
		ScareCardsData lo_Data = ScriptableObject.CreateInstance<ScareCardsData>();
		lo_Data.ScareCards = new System.Collections.Generic.List<ScareCardsData.ScareCardInfo>();
		for ( ScareCard le_Card = 0; le_Card < ScareCard.COUNT; le_Card++ )
		{
			lo_Data.ScareCards.Add( new ScareCardsData.ScareCardInfo { Name = le_Card, ThumbnailAssetName = "ScareCardThumbnail_" + le_Card, FullViewAssetName = "ScareCard_" + le_Card } );
		}
		return lo_Data;
	}

	// ----- Helpers -----

	private static GameObject Child( Transform parent, string name, Vector3 localPosition )
	{
		GameObject lo_Child = new GameObject( name );
		lo_Child.transform.parent = parent;
		lo_Child.transform.localPosition = localPosition;
		return lo_Child;
	}

	private static GameObject Children( GameObject parent, params string[] names )
	{
		foreach ( string lz_Name in names )
		{
			Child( parent.transform, lz_Name, Vector3.zero );
		}
		return parent;
	}

	// A touch zone of that size in pixels, depth pixels behind its parent.
	private static InputControl Zone( Transform parent, string name, float width, float height, float depth )
	{
		GameObject lo_Zone = Child( parent, name, new Vector3( 0, 0, depth ) );
		lo_Zone.AddComponent<BoxCollider>().size = new Vector3( width, height, 1 );
		return lo_Zone.AddComponent<InputControl>();
	}
}

// The host's own: names a level or character capsule after what it shows, once its screen has set it up, so that
// a player's `send` can pick it.
public class CapsuleName : MonoBehaviour
{
	private void Start()
	{
		LevelCapsule lo_Level = GetComponent<LevelCapsule>();
		name = lo_Level != null ? "Level" + lo_Level.Level : "Character" + GetComponent<CharacterCapsule>().Character;
	}
}
