using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The store, opened from the main menu as a player opens it.
public class StoreTests
{
	private const int kMagnet = (int)PowerupType.Magnet;

	// A new launch at the main menu; the player's data is set, then the store is opened from the menu.
	private static void OpenStore( int coins, int level = 7, int magnetLevel = 0, bool debugMenu = false )
	{
		MenuTests.Launch();
		Host.Step( 10 );
		GameData.Instance.CurrentPlayerData.Coins = coins;
		GameData.Instance.GetCurrentCharacterLevelProgression().Level = level;
		GameData.Instance.CurrentPlayerData.BoostUnlockLevel[kMagnet] = magnetLevel;
		BuildConfig_Data.Instance.StoreDebugMenu = debugMenu;
		GameObject.Find( "Store" ).SendMessage( "OnClick" );
		Host.Step( 10 );
		Assert.Equal( "Store", Application.loadedLevelName );
	}

	private static T[] Capsules<T>() where T : StoreCapsule
	{
		return UnityEngine.Object.FindObjectsOfType( typeof( T ) ).Cast<T>().ToArray();
	}

	private static void Buy( StoreCapsule capsule )
	{
		capsule.transform.Find( "Buy" ).gameObject.SendMessage( "OnClick" );
		Host.Step( 2 );
	}

	private static string PopupTitle()
	{
		PopupMenu lo_Popup = (PopupMenu)UnityEngine.Object.FindObjectOfType( typeof( PopupMenu ) );
		return lo_Popup == null ? null : lo_Popup.transform.Find( "titleLabel" ).GetComponent<UILabel>().text;
	}

	private static void Click( string button )
	{
		GameObject.Find( button ).SendMessage( "OnClick" );
		Host.Step( 2 );
	}

	private static string Label( string label )
	{
		return GameObject.Find( "UIRoot/StoreMenu/" + label ).GetComponent<UILabel>().text;
	}

	// Magnet's second level costs 2000 in StoreSettings.json.
	[Theory]
	[InlineData( 2500, 1, 500, null )]
	[InlineData( 1999, 0, 1999, "Not enough coins" )]
	public void BuyingABoostLevelSpendsItsPriceOrIsRefusedWithThePopup( int coins, int magnetLevel, int coinsLeft, string popup )
	{
		OpenStore( coins );

		Buy( Capsules<StoreBoostCapsule>().Single( c => c.BoostType == PowerupType.Magnet && c.LockState == StoreBoostCapsule.LockStateType.LockedByCoins ) );

		Assert.Equal( magnetLevel, GameData.Instance.CurrentPlayerData.BoostUnlockLevel[kMagnet] );
		Assert.Equal( coinsLeft, GameData.Instance.CurrentPlayerData.Coins );
		Assert.Equal( popup, PopupTitle() );
	}

	[Fact]
	public void ACoinPackComesBackUnpaidUnlessTheBillingLetsItThroughThenItsCoinsAreSaved()
	{
		OpenStore( 100 );
		Click( "TabBank" );
		StoreIAPCapsule lo_Pack = Capsules<StoreIAPCapsule>().Single( c => c.Data.StoreId == "coin_pack_1" );

		Buy( lo_Pack );
		Assert.Equal( 100, GameData.Instance.CurrentPlayerData.Coins );
		Assert.False( lo_Pack.StoreLoading.gameObject.activeSelf );

		GoogleIAB.SucceedNextPurchaseForTest();
		Buy( lo_Pack );
		ProcessStatics.Reset();
		Assert.Equal( 2600, GameData.Instance.CurrentPlayerData.Coins );
	}

	// Magnet's second level unlocks at player level 7 and needs the first level: below that level, without
	// the first level, and once owned (the store's top Magnet level) it is not sold, and nothing is spent.
	[Theory]
	[InlineData( 6, 0, StoreBoostCapsule.LockStateType.LockedPlayerLevel )]
	[InlineData( 7, -1, StoreBoostCapsule.LockStateType.LockedItemLevel )]
	[InlineData( 7, 1, StoreBoostCapsule.LockStateType.Unlocked )]
	public void ABoostLevelIsNotSoldBelowItsPlayerLevelWithoutThePreviousLevelOrOnceOwned( int level, int magnetLevel, StoreBoostCapsule.LockStateType state )
	{
		OpenStore( 5000, level, magnetLevel );
		// The store offers every level of the boost that its data holds.
		Assert.Equal( AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items[kMagnet].Levels.Count, Capsules<StoreBoostCapsule>().Count( c => c.BoostType == PowerupType.Magnet ) );
		StoreBoostCapsule lo_Capsule = Capsules<StoreBoostCapsule>().Where( c => c.BoostType == PowerupType.Magnet ).ElementAt( 1 );

		Buy( lo_Capsule );

		Assert.Equal( state, lo_Capsule.LockState );
		Assert.Equal( magnetLevel, GameData.Instance.CurrentPlayerData.BoostUnlockLevel[kMagnet] );
		Assert.Equal( 5000, GameData.Instance.CurrentPlayerData.Coins );
		Assert.Null( PopupTitle() );
	}

	// A second chance costs 500 coins.
	[Theory]
	[InlineData( 500, 1, 0, null )]
	[InlineData( 499, 0, 499, "Not enough coins" )]
	public void SecondChancesAreBoughtWithCoins( int coins, int secondChances, int coinsLeft, string popup )
	{
		OpenStore( coins );
		Click( "TabSecondChances" );

		Buy( Capsules<StoreItemCapsule>().Single() );

		Assert.Equal( secondChances, GameData.Instance.CurrentPlayerData.SecondChanceCount );
		Assert.Equal( coinsLeft, GameData.Instance.CurrentPlayerData.Coins );
		Assert.Equal( secondChances.ToString(), Label( "LabelSecondChanceCount" ) );
		Assert.Equal( popup, PopupTitle() );
	}

	[Fact]
	public void TheDebugMenuShowsOnlyWhenTheBuildEnablesItAndTheMoneyItGivesIsKeptOnLeaving()
	{
		OpenStore( 0 );
		Assert.Null( GameObject.Find( "DebugMenu" ) );

		OpenStore( 0, debugMenu: true );
		Click( "GiveMoney" );
		Assert.Equal( "1,000", Label( "LabelCoinCount" ) );
		Click( "Back" );
		Host.Step( 10 );

		Assert.Equal( "MainMenu", Application.loadedLevelName );
		ProcessStatics.Reset();
		Assert.Equal( 1000, GameData.Instance.CurrentPlayerData.Coins );
	}

	// The tally's suggestion: the second Magnet level is the seventh capsule (the first levels of the six
	// boosts come first). The suggestion is used once.
	[Fact]
	public void TheStoreOpensOnTheSuggestedBoostOnce()
	{
		StoreMenu.StartBoostToShow = PowerupType.Magnet;
		StoreMenu.StartBoostToShowLevel = 1;
		OpenStore( 0 );
		Host.Step( 60 );

		Assert.Equal( 6, Array.FindIndex( UnityEngine.Object.FindObjectsOfType( typeof( GameSelectionSelectDot ) ), d => ( (GameSelectionSelectDot)d ).Selected ) );
		Assert.Equal( -Capsules<StoreCapsule>()[6].transform.localPosition.x, GameObject.Find( "UIRoot/StoreMenu/CapsuleObject" ).transform.localPosition.x, 0 );
		Assert.Equal( PowerupType.None, StoreMenu.StartBoostToShow );
		Assert.Equal( -1, StoreMenu.StartBoostToShowLevel );
	}
}
