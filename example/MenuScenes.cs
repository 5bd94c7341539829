// The host's part: builds the boot scene ("DevSplash": the splash with its two promoter ads, which then loads
// "MainMenu") and the main menu ("MainMenu": the menu window under a UI root with a button for each of its click
// handlers, the banner with its button, the pre-game ad, the little card, and a blank animated model for each
// character), the settings ("Settings": the window with its sliders, which tell the window when pressed, moved and
// let go, and its buttons) and "About".
using System.Collections.Generic;
using UnityEngine;

public static class MenuScenes
{
	public static void Register()
	{
		Host.Scenes["DevSplash"] = () =>
		{
			DevSplash lo_Splash = new GameObject( "DevSplash" ).AddComponent<DevSplash>();
			lo_Splash.NextSceneName = "MainMenu";
			lo_Splash.LoadingScreenPrefabName = "LoadingScreen_Black";
			lo_Splash.ELVOFENPromoterSponsor = PromoterAd( lo_Splash, ELVOFENPromoterBinding.AdType.BootSplash );
			lo_Splash.ELVOFENPromoterStartInterstitial = PromoterAd( lo_Splash, ELVOFENPromoterBinding.AdType.BootInterstitial );
		};
		Host.Scenes["MainMenu"] = () =>
		{
			MainMenu lo_Menu = MenuWindow<MainMenu>( "MainMenu", "Play:Play", "Settings:OnSettingsClicked", "Store:OnClickShop",
				"ScareCards:OnClickScareCards", "MoreMonsters:OnClickMoreMonsters", "MoreCytera:OnClickMoreCytera",
				"GameCenterButton:OnClickGameCenter" );
			lo_Menu.CyteraBanner.gameObject.AddComponent<UITexture>();
			ChaseScenes.BannerButton( lo_Menu.CyteraBanner );
			UIPrefabs.FillReferences( lo_Menu.LittleCard );
			UIPrefabs.Buttons( lo_Menu.LittleCard.gameObject, ":OnCardClicked" );

			GameObject lo_Models = new GameObject( "CharacterModels" );
			lo_Models.SetActive( false );
			lo_Menu.Characters = new List<MainMenu.CharacterType>();
			for ( GameManager.Characters le_Character = 0; le_Character < GameManager.Characters.Count; le_Character++ )
			{
				GameObject lo_Model = new GameObject( le_Character.ToString() );
				lo_Model.transform.parent = lo_Models.transform;
				lo_Menu.Characters.Add( new MainMenu.CharacterType { Character = le_Character, Animator = lo_Model.AddComponent<Animator>() } );
			}
		};
		Host.Scenes["Settings"] = () => UnderRoot( SettingsWindow() );
		Host.Scenes["About"] = () => MenuWindow<AboutMenu>( "AboutMenu", "Back:OnBackClicked", "CustomerSupport:OnClickCustomerSupport", "VisitUs:OnClickVisitUs" );
	}

	// The settings window, with its sliders' sounds and receivers and its buttons; the menus' scene and the
	// games' window manager hold it.
	public static SettingsMenu SettingsWindow()
	{
		SettingsMenu lo_Menu = UIPrefabs.Window<SettingsMenu>( "SettingsMenu", "Back:OnBackClicked", "Reset:OnResetClicked", "Facebook:OnFacebookClick",
			"Twitter:OnTwitterClick", "Info:OnInfoClicked", "Privacy:OnClickPrivavy", "TermsOfUse:OnClickTermsOfUse" ).GetComponent<SettingsMenu>();
		lo_Menu.SliderDownSoundPath = "SFX.UI.Slider.Down";
		lo_Menu.SliderUpSoundPath = "SFX.UI.Slider.Up";
		lo_Menu.SliderSlideSoundPath = "SFX.UI.Slider.Slide";
		Receive( lo_Menu.SliderMusic, "OnMusicSliderChanged", "OnMusicSlider" );
		Receive( lo_Menu.SliderSound, "OnSoundSliderChanged", "OnSoundSlider" );
		Receive( lo_Menu.SliderSubtitles, "OnSubSwithChanged" );
		Receive( lo_Menu.SliderAccelerometerEnable, "OnAccSwitchChanged" );
		Receive( lo_Menu.SliderAccelerometerSensitivity, "OnAccSliderChanged" );
		return lo_Menu;
	}

	// A menu window under a UI root.
	private static T MenuWindow<T>( string name, params string[] buttons ) where T : UIWindow
	{
		return UnderRoot( UIPrefabs.Window<T>( name, buttons ).GetComponent<T>() );
	}

	private static T UnderRoot<T>( T menu ) where T : UIWindow
	{
		GameObject lo_Root = new GameObject( "UIRoot" );
		lo_Root.AddComponent<UIManager>();
		menu.transform.parent = lo_Root.transform;
		return menu;
	}

	// The slider tells its window when it moves, and with a prefix when it is pressed ("<prefix>Pressed") and let
	// go ("<prefix>Release").
	private static void Receive( UISlider slider, string function, string prefix = null )
	{
		slider.eventReceiver = slider.transform.parent.gameObject;
		slider.functionName = function;
		if ( prefix != null )
		{
			Message( slider, UIButtonMessage.Trigger.OnPress, prefix + "Pressed" );
			Message( slider, UIButtonMessage.Trigger.OnRelease, prefix + "Release" );
		}
	}

	private static void Message( UISlider slider, UIButtonMessage.Trigger trigger, string function )
	{
		UIButtonMessage lo_Message = slider.gameObject.AddComponent<UIButtonMessage>();
		lo_Message.target = slider.eventReceiver;
		lo_Message.trigger = trigger;
		lo_Message.functionName = function;
	}

	private static ELVOFENPromoterInterstitial PromoterAd( DevSplash splash, ELVOFENPromoterBinding.AdType type )
	{
		ELVOFENPromoterInterstitial lo_Ad = new GameObject( type.ToString() ).AddComponent<ELVOFENPromoterInterstitial>();
		lo_Ad.transform.parent = splash.transform;
		lo_Ad.Type = type;
		return lo_Ad;
	}
}
