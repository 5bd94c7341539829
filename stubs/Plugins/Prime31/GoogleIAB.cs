// Plug-in stand-in: Prime31's Google in-app billing plug-in. Billing is a service, so this one answers unpaid: every
// purchase fails as cancelled unless a test's own call (SucceedNextPurchaseForTest) lets the next one through. It
// lists the store account's products that the host gave it (AddProduct), and a bought product stays owned until it
// is consumed. Its answers come on a later frame.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded
	}

	public string productId;
	public GooglePurchaseState purchaseState;
}

public class GoogleSkuInfo
{
	public string productId;
	// As the store shows it, with its currency symbol.
	public string price;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;

	internal static void BillingSupported() { PluginMessages.Send( () => billingSupportedEvent?.Invoke() ); }
	internal static void PurchaseSucceeded( GooglePurchase purchase ) { PluginMessages.Send( () => purchaseSucceededEvent?.Invoke( purchase ) ); }
	internal static void PurchaseFailed( string error ) { PluginMessages.Send( () => purchaseFailedEvent?.Invoke( error ) ); }
	internal static void ConsumeSucceeded( GooglePurchase purchase ) { PluginMessages.Send( () => consumePurchaseSucceededEvent?.Invoke( purchase ) ); }
	internal static void ConsumeFailed( string error ) { PluginMessages.Send( () => consumePurchaseFailedEvent?.Invoke( error ) ); }
	internal static void InventoryLoaded( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) { PluginMessages.Send( () => queryInventorySucceededEvent?.Invoke( purchases, skus ) ); }
}

public static class GoogleIAB
{
	private static readonly Dictionary<string, string> s_Prices = new Dictionary<string, string>();
	private static readonly List<GooglePurchase> s_Owned = new List<GooglePurchase>();
	private static bool s_SucceedNextPurchase;

	// The store account's products, with their prices as the store shows them; the host names them.
	public static void AddProduct( string productId, string price )
	{
		s_Prices[productId] = price;
	}

	// A test's own call.
	public static void SucceedNextPurchaseForTest()
	{
		s_SucceedNextPurchase = true;
	}

	public static void init( string publicKey )
	{
		GoogleIABManager.BillingSupported();
	}

	public static void enableLogging( bool shouldEnable )
	{
	}

	public static void setAutoVerifySignatures( bool shouldVerify )
	{
	}

	public static void queryInventory( string[] skus )
	{
		List<GoogleSkuInfo> lk_Skus = new List<GoogleSkuInfo>();
		foreach ( string lz_Sku in skus )
		{
			if ( s_Prices.ContainsKey( lz_Sku ) )
			{
				lk_Skus.Add( new GoogleSkuInfo { productId = lz_Sku, price = s_Prices[lz_Sku] } );
			}
		}
		GoogleIABManager.InventoryLoaded( new List<GooglePurchase>( s_Owned ), lk_Skus );
	}

	public static void purchaseProduct( string sku )
	{
		if ( !s_SucceedNextPurchase || !s_Prices.ContainsKey( sku ) )
		{
			GoogleIABManager.PurchaseFailed( "Purchase cancelled: " + sku );
			return;
		}
		s_SucceedNextPurchase = false;
		GooglePurchase lo_Purchase = new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
		s_Owned.Add( lo_Purchase );
		GoogleIABManager.PurchaseSucceeded( lo_Purchase );
	}

	public static void consumeProduct( string sku )
	{
		GooglePurchase lo_Purchase = s_Owned.Find( p => p.productId == sku );
		if ( lo_Purchase == null )
		{
			GoogleIABManager.ConsumeFailed( "Not owned: " + sku );
			return;
		}
		s_Owned.Remove( lo_Purchase );
		GoogleIABManager.ConsumeSucceeded( lo_Purchase );
	}
}
