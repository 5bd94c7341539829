// The host's part: builds the store ("Store"): a camera and the input controller, and under a UI root with the
// window manager the store window: a tab (sprite and label) for boosts, second chances and coin packs, the
// capsule row with its position dots, a zone to swipe the row, the level, coin and second-chance labels, the
// loading spinner (hidden), a back button and the debug menu's give-money button. The capsules and the
// position dot are prefabs of the host's own ("Store/..."), in the order of the store's tab types: a background
// as wide as a capsule, a blank child for each label or object the capsule refers to, and a buy button.
// The billing service lists the store account's products: the coin packs of the store data, at placeholder prices
// (their default prices).
using System.Globalization;
using LitJson;
using UnityEngine;

public static class StoreScenes
{
	private static readonly string[] kCapsules = { "Store/StoreBoostCapsule", "Store/StoreItemCapsule", "Store/StoreIAPCapsule" };

	public static void Register()
	{
		Host.Prefabs[kCapsules[0]] = Capsule<StoreBoostCapsule>;
		Host.Prefabs[kCapsules[1]] = Capsule<StoreItemCapsule>;
		Host.Prefabs[kCapsules[2]] = Capsule<StoreIAPCapsule>;
		Host.Prefabs["Store/SelectDot"] = () => new GameObject( "SelectDot", typeof( UISprite ), typeof( GameSelectionSelectDot ) );
		Host.Scenes["Store"] = Scene;
		foreach ( Store_Data.JSONTabIAP.JSONItem lo_Pack in JsonMapper.ToObject<Store_Data>( ( (TextAsset)Resources.Load( "AmpsData/StoreSettings" ) ).text ).TabIAP.Items )
		{
			GoogleIAB.AddProduct( lo_Pack.Google_StoreId, lo_Pack.DefaultPrice.ToString( CultureInfo.InvariantCulture ) );
		}
	}

	private static void Scene()
	{
		new GameObject( "Camera" ).AddComponent<Camera>();
		InputController lo_Input = new GameObject( "InputController" ).AddComponent<InputController>();
		lo_Input.mte_ActiveControlModes = new InputControl.eControlMode[] { InputControl.eControlMode.ke_Normal };
		lo_Input.mo_ClickableLayers = -1;

		GameObject lo_Root = new GameObject( "UIRoot" );
		lo_Root.AddComponent<UIManager>();
		StoreMenu lo_Store = UIPrefabs.Window<StoreMenu>( "StoreMenu", "TabBoosts:OnTabBoostsClicked", "TabSecondChances:OnTabSecondChancesClicked",
			"TabBank:OnTabBankClicked", "Back:OnBackClicked", "DebugMenu/GiveMoney:OnDebugGiveMoneyClicked" ).GetComponent<StoreMenu>();
		lo_Store.transform.parent = lo_Root.transform;
		lo_Store.StoreLoading.gameObject.SetActive( false );

		string[] lk_Tabs = { "TabBoosts", "TabSecondChances", "TabBank" };
		for ( int i = 0; i < lk_Tabs.Length; i++ )
		{
			Transform lo_Tab = lo_Store.transform.Find( lk_Tabs[i] );
			new GameObject( "Sprite", typeof( UISprite ) ).transform.parent = lo_Tab;
			new GameObject( "Label", typeof( UILabel ) ).transform.parent = lo_Tab;
			lo_Store.Tabs.Add( new StoreMenu.Tab { TabObject = lo_Tab.gameObject, Type = (StoreMenu.TabType)i } );
		}
		foreach ( string lz_Capsule in kCapsules )
		{
			lo_Store.CapsulePrefabs.Add( (GameObject)Resources.Load( lz_Capsule ) );
		}
		lo_Store.SelectDotPrefab = (GameObject)Resources.Load( "Store/SelectDot" );
		UIPrefabs.Set( lo_Store, "_capsuleXSpacingOffset", 20f );

		// The swipe zone covers the camera's view.
		lo_Store.SwipeInputControl.mte_ActiveControlModes = new InputControl.eControlMode[] { InputControl.eControlMode.ke_Normal };
		lo_Store.SwipeInputControl.transform.position = new Vector3( 0, 0, 10 );
		BoxCollider lo_Zone = lo_Store.SwipeInputControl.gameObject.AddComponent<BoxCollider>();
		lo_Zone.isTrigger = true;
		lo_Zone.size = new Vector3( 100, 100, 1 );
	}

	private static GameObject Capsule<T>() where T : StoreCapsule
	{
		T lo_Capsule = new GameObject( typeof( T ).Name ).AddComponent<T>();
		Transform lo_Background = new GameObject( "Background", typeof( UISprite ) ).transform;
		lo_Background.parent = lo_Capsule.transform;
		lo_Background.localScale = new Vector3( 300, 400, 1 );
		UIPrefabs.FillReferences( lo_Capsule );
		UIPrefabs.Buttons( lo_Capsule.gameObject, "Buy:OnBuyClicked" );
		return lo_Capsule.gameObject;
	}
}
