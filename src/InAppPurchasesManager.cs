/*
 * Bridges the Google Play billing plugin to game code. Init subscribes the private handlers to the
 * plugin's static events and starts billing. PurchaseItem and UpdateItemsInfo send requests whose
 * results come back later through those handlers. Inventory results are cached in _fetchedItems
 * for GetItemInfo and passed on through OnGetItemsSucceeded. Purchases are reported through
 * OnPurchaseSucceeded or OnPurchaseFailed and then consumed, as are products found still owned
 * during an inventory query.
 */
using System.Collections.Generic;
using System.Globalization;

class InAppPurchasesManager : ManagerSingleton<InAppPurchasesManager>
{
	public delegate void OnPurchaseSucceededHandler(PurchaseReceipt receipt);
	/// <summary>
	/// Each event starts with an empty handler, so raising it with no subscribers does nothing.
	/// </summary>
	public event OnPurchaseSucceededHandler OnPurchaseSucceeded = (receipt) => { };
	
	public delegate void OnPurchaseFailedHandler(string itemId);
	public event OnPurchaseFailedHandler OnPurchaseFailed = (itemId) => { };
	
	public delegate void OnGetItemsSucceededHandler(Dictionary<string, StoreItem> items);
	public event OnGetItemsSucceededHandler OnGetItemsSucceeded = (items) => { };
	
	public delegate void OnGetItemsFailedHandler();
	public event OnGetItemsFailedHandler OnGetItemsFailed = () => { };
	
	#region Private members
	
	private Dictionary<string, StoreItem> _fetchedItems = new Dictionary<string, StoreItem>();
	#endregion
	
	#region Initialization
	
	protected override void Init ()
	{
		UnityEngine.Debug.Log("InAppPurchasesManager:Init");
		base.Init ();
		
		GoogleIABManager.billingSupportedEvent                       += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent                    += billingNotSupportedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent   += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent                      += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent                         += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent               += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent                  += consumePurchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent                += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent                   += queryInventoryFailedEvent;
		
		var key = "your public key from the Android developer portal here";
		GoogleIAB.init(key);
		
		GoogleIAB.enableLogging(true);
		GoogleIAB.setAutoVerifySignatures(false);
	}
	
	#endregion
	
	#region Public Functions
	
	public void PurchaseItem(string itemId)
	{
		GoogleIAB.purchaseProduct(itemId);
	}	

	void OnDestroy()
	{
		_instance = null;
	}
	
	/// <summary>
	/// The product list is built only for the log line; the result arrives later in
	/// queryInventorySucceededEvent or queryInventoryFailedEvent.
	/// </summary>
	public void UpdateItemsInfo(List<string> itemsId)
	{
		var products = "";
		foreach(var item in itemsId)
			products += "\n" + item;
		
		UnityEngine.Debug.Log("InAppPurchasesManager:UpdateItemsInfo:" + products);
		
		GoogleIAB.queryInventory(itemsId.ToArray());
	}
	
	/// <summary>
	/// Returns null for any id that no successful inventory query has returned.
	/// </summary>
	public StoreItem GetItemInfo(string itemId)
	{
		StoreItem item;
		
		if(_fetchedItems.TryGetValue(itemId, out item))
			return item;
		
		return null;
	}
	
	#endregion
	
	#region Billing callbacks
	
	void billingSupportedEvent()
	{
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		UnityEngine.Debug.Log( "----------------------------- ::: " + error );
	}
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		var result = new Dictionary<string, StoreItem>();
		
		foreach(var info in skus)
		{
			var item = new StoreItem();
			
			item.itemId = info.productId;
			// Parsing uses the current culture's currency format, while formattedPrice keeps the
			// plugin's text unchanged.
			item.price = float.Parse (info.price, NumberStyles.Currency);
			item.formattedPrice = info.price;
			
			// The cache keeps items from earlier queries, while result holds only this query's
			// items.
			_fetchedItems[item.itemId] = item;
			result[item.itemId] = item;
		}
		
		
		
		foreach(var p in purchases)
		{
			if( p.purchaseState == GooglePurchase.GooglePurchaseState.Purchased )
			{
				UnityEngine.Debug.Log("There was purchase that was not consumed :: " + p.productId);
				
				// Products left in the Purchased state are consumed here without raising
				// OnPurchaseSucceeded.
				GoogleIAB.consumeProduct(p.productId);
			}
		}
		
		if(OnGetItemsSucceeded != null)
			OnGetItemsSucceeded(result);
	}
	
	void queryInventoryFailedEvent( string error )
	{
		UnityEngine.Debug.Log("InAppPurchasesManager:queryInventoryFailedEvent :: " + error);
		
		if(OnGetItemsFailed != null)
			OnGetItemsFailed();
	}
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
	}
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		UnityEngine.Debug.Log("InAppPurchasesManager:purchaseSucceededEvent:" + purchase.ToString());
		
		var receipt = new PurchaseReceipt();
		
		receipt.ItemId = purchase.productId;
		
		// Subscriber exceptions are swallowed so the product is still consumed below.
		try
		{
			if(OnPurchaseSucceeded != null)
				OnPurchaseSucceeded(receipt);
		}
		catch
		{
			
		}
		
		GoogleIAB.consumeProduct(purchase.productId);
	}
	
	void purchaseFailedEvent( string error )
	{
		UnityEngine.Debug.Log("InAppPurchasesManager:purchaseFailedEvent:" + error);
		
		if(OnPurchaseFailed != null)
			OnPurchaseFailed(error);
	}
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
	}
	
	#endregion
}
