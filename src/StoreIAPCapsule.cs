/*
 * Sells a real-money coin pack through the in-app purchases manager. Start and OnDestroy subscribe
 * and unsubscribe this entry for purchase results. OnBuyClicked shows the loading overlay and
 * starts the purchase, and the result handlers hide the overlay. Only a receipt matching this
 * entry's store id grants coins, saves and raises OnBuy.
 */
using UnityEngine;
public class StoreIAPCapsule : StoreGenericCapsule
{
	private Store_Data.JSONTabIAP.JSONItem _data;

	private float _price;

	private string _formattedPrice;

	private StoreLoading _storeLoading;

	public Store_Data.JSONTabIAP.JSONItem Data
	{
		get
		{
			return this._data;
		}
	}

	public StoreLoading StoreLoading
	{
		get
		{
			return this._storeLoading;
		}
		set
		{
			this._storeLoading = value;
		}
	}

	private void Start()
	{
		ManagerSingleton<InAppPurchasesManager>.Instance.OnPurchaseSucceeded += new InAppPurchasesManager.OnPurchaseSucceededHandler(this.OnPurchaseSucceeded);
		ManagerSingleton<InAppPurchasesManager>.Instance.OnPurchaseFailed += new InAppPurchasesManager.OnPurchaseFailedHandler(this.OnPurchaseFailed);
	}

	private void OnDestroy()
	{
		// Removing a newly built delegate works because C# delegates with the same target and
		// method compare equal.
		ManagerSingleton<InAppPurchasesManager>.Instance.OnPurchaseSucceeded -= new InAppPurchasesManager.OnPurchaseSucceededHandler(this.OnPurchaseSucceeded);
		ManagerSingleton<InAppPurchasesManager>.Instance.OnPurchaseFailed -= new InAppPurchasesManager.OnPurchaseFailedHandler(this.OnPurchaseFailed);
	}

	private void OnPurchaseFailed(string itemId)
	{
		// Every capsule hides the overlay on any result, including results for other entries.
		this._storeLoading.SetVisible(false);
	}

	private void OnPurchaseSucceeded(PurchaseReceipt receipt)
	{
		this._storeLoading.SetVisible(false);
		// Every coin-pack entry receives each receipt, so the store-id match keeps the coins from
		// being granted by the wrong entry.
		if (receipt.ItemId == this._data.StoreId)
		{
			GameData.Instance.AddCoins(this._data.CoinsQuantity, true);
			GameData.Save();
			this.Buy();
			AnalyticsEvent.SendPaymentAction(this._price, this._data.StoreId);
		}
	}

	public override void SetValues(object CapsuleData, int level)
	{
		base.SetValues(CapsuleData, level);
		this._data = (CapsuleData as Store_Data.JSONTabIAP.JSONItem);
		this.UpdateInterface();
	}

	public override void UpdateInterface()
	{
		base.UpdateInterface();
		this.LabelTitle.text = SellariaLocalization.Instance.GetValue(this._data.TitleStringKey);
		this.LabelQuantity.text = string.Format("{0}", SellariaLocalization.Instance.GetFormattedInt(this._data.CoinsQuantity));
		this.SpriteIcon.spriteName = this._data.Icon;
		this.UpdateValuesFromInAppPurchaseManager();
		// Price text falls back in order: the store's formatted price, then its raw price with a
		// dollar sign (0.99 shows as $0.99), then the JSON default price when the store reported
		// none or zero.
		if (!string.IsNullOrEmpty(this._formattedPrice))
		{
			this.LabelPrice.text = this._formattedPrice;
		}
		else if (this._price != 0f)
		{
			this.LabelPrice.text = string.Format("${0}", this._price);
		}
		else
		{
			this.LabelPrice.text = string.Format("${0}", this._data.DefaultPrice);
		}
	}

	public void UpdateValuesFromInAppPurchaseManager()
	{
		StoreItem itemInfo = ManagerSingleton<InAppPurchasesManager>.Instance.GetItemInfo(this._data.StoreId);
		if (itemInfo != null)
		{
			this._price = itemInfo.price;
			this._formattedPrice = itemInfo.formattedPrice;
		}
	}

	protected override void OnBuyClicked()
	{
		base.OnBuyClicked();
		// OnClick has already fired by this point, even when guided access or a lack of
		// connectivity stops the purchase.
		if (SellariaGuidedAccessDetector.IsGuidedAccessEnabled())
		{
			PopupMenu.ShowPopup("Purchased failed", "In-App Purchases are not enabled on this device");
			return;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupMenu.ShowPopup("Purchased failed", "Internet is not available");
			return;
		}
		this._storeLoading.SetVisible(true);
		ManagerSingleton<InAppPurchasesManager>.Instance.PurchaseItem(this._data.StoreId);
	}
}
