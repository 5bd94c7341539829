/*
 * Runs a save-me offer that steps through up to three layouts. It opens on a countdown, and
 * running out of time declines. Save Me either accepts at once when the player owns a second
 * chance or switches to a layout offering one for coins. If coins are short, it moves to a layout
 * selling the first coin pack that would cover the cost, fetching the store price and buying
 * through the in-app purchase manager, whose callbacks are hooked only between Open and Close.
 * Accept and Decline call the handlers given to ShowPopup, and every outcome closes the window.
 */
using UnityEngine;

/// <summary>
/// Custom Modal in-game dialog with personalized Texts, and 2 buttons: Cancel and Ok
/// </summary>
public class PopupSaveMe : UIWindow
{
	public delegate void AcceptSavesMeHandler();
	public delegate void DeclineSavesMeHandler();
	
	/// <summary>
	/// Chooses which of the three layout objects InitInterface activates.
	/// </summary>
	private enum LayoutType
	{
		Timer = 0,
		BuySecondChance,
		BuyCoinPack,
	}

	public const float TimeToRespond = 5; //seconds
	
    private const string kPopupResourcePath = "UIWindow/PopupSaveMe";

    public UILabel LabelTimerContent;
	public UILabel LabelTimer;
	public UILabel LabelSecondChanceContent;
	public UILabel LabelSecondChanceCost;
	public UILabel LabelCoinPackContent;
	public UILabel LabelCoinQuantity;
	public UILabel LabelCoinPrice;
	public StoreLoading StoreLoading; //in game popup loading
	public GameObject LayoutTimer;
	public GameObject LayoutBuySecondChance;
	public GameObject LayoutBuyCoinPack;
	public bool DeactivateCoinPackOption;

	private static bool _popupActive;

	/// <summary>
	/// Counts down the response time in the Timer layout; ShowPopup starts it with the given
	/// timeout.
	/// </summary>
	private SystemTimer _timer = new SystemTimer();
	private AcceptSavesMeHandler _onAcceptSavesMe;
	private DeclineSavesMeHandler _onDeclineSavesMe;
	/// <summary>
	/// Last whole second written to LabelTimer; -1 forces the first write.
	/// </summary>
	private int _lastTimerTextValue;
	private LayoutType _layoutType;
	private Store_Data.JSONTabItems.JSONItem _oneSecondChanceData;
	private Store_Data.JSONTabIAP.JSONItem _firstCoinPackData;
	/// <summary>
	/// _readyToBuy is set once the store returns info for the chosen pack, and _waitingToBuy
	/// records a Buy click. Update starts the purchase only when both hold.
	/// </summary>
	private bool _readyToBuy;
	private bool _waitingToBuy;
	private float _coinPackPrice;

	protected static PopupSaveMe _instance = null;
	public static PopupSaveMe Instance
	{
		get
		{
			if (_instance == null)
			{
				PopupSaveMe prefab = (PopupSaveMe)UnityEngine.Resources.Load(kPopupResourcePath, typeof(PopupSaveMe));
				_instance = (PopupSaveMe)Instantiate(prefab);
				_instance.name = "PopupSaveMeSingleton";
				
				// instanciated prefab is "random located"
				// so set it back to default
				Vector3 oldPosition = _instance.transform.localPosition;
				Quaternion oldRotation = _instance.transform.localRotation;
				Vector3 oldScale = _instance.transform.localScale;
				_instance.transform.parent = ManagerSingleton<UIManager>.Instance.transform;
				_instance.transform.localPosition = oldPosition;
				_instance.transform.localRotation = oldRotation;
				_instance.transform.localScale = oldScale;
			}
			
			return _instance;
		}
	}
	
	public static bool PopupActive
	{
		get { return PopupSaveMe._popupActive; }
	}
	
    public static bool IsValid()
	{
		return PopupSaveMe._instance != null;
	}

	/// <summary>
	/// Handlers are replaced, not added, so only the latest caller's pair is called.
	/// </summary>
	public static void ShowPopup(float timeout, AcceptSavesMeHandler onAccept, DeclineSavesMeHandler onDecline)
	{
		Instance._onAcceptSavesMe = onAccept;
		Instance._onDeclineSavesMe = onDecline;
		
		Instance._timer.Start(timeout);
		Instance._layoutType = LayoutType.Timer;
		Instance.InitInterface();
        Instance.Open();
	}

	public void InitInterface()
	{
		// Both purchase flags reset on every layout change, so a pending click or store answer
		// from before does not carry over.
		_readyToBuy = false;
		_waitingToBuy = false;

		switch (_layoutType)
		{
			case LayoutType.Timer:
				LabelTimerContent.text = SellariaLocalization.Instance.GetValue("Popup_SaveMe_ContentTimer");
				_lastTimerTextValue = -1;
				break;

			case LayoutType.BuySecondChance:
				LabelSecondChanceContent.text = SellariaLocalization.Instance.GetValue("Popup_SaveMe_BuySecondChance");
				LabelSecondChanceCost.text = string.Format("{0}", SellariaLocalization.Instance.GetFormattedInt(_oneSecondChanceData.CoinCost));
				break;

			case LayoutType.BuyCoinPack:
				LabelCoinPackContent.text = SellariaLocalization.Instance.GetValue("GotoStoreToBuyCoinPack");
				LabelCoinQuantity.text = string.Format("{0}", SellariaLocalization.Instance.GetFormattedInt(_firstCoinPackData.CoinsQuantity));
				// A placeholder price from the data, replaced by the store's formatted price when
				// OnGetItemsSucceeded answers this request for the pack's info.
				LabelCoinPrice.text = string.Format("${0}", _firstCoinPackData.DefaultPrice);
				ManagerSingleton<InAppPurchasesManager>.Instance.UpdateItemsInfo(new System.Collections.Generic.List<string> { _firstCoinPackData.StoreId });
				break;
		}

		LayoutTimer.SetActive(_layoutType == LayoutType.Timer);
		LayoutBuySecondChance.SetActive(_layoutType == LayoutType.BuySecondChance);
		LayoutBuyCoinPack.SetActive(_layoutType == LayoutType.BuyCoinPack);
	}

	public void UpdateInterface()
	{
		if (_layoutType == LayoutType.Timer)
		{
			//update timer label
			if (_timer.IsDone())
			{
				// Running out of time counts as declining.
				Decline();
				Dispose(false);
			}
			else
			{
				// Rounding up shows the whole seconds remaining, for example 4.2 s left shows 5
				// and 0.1 s shows 1. The label is rewritten only when this value changes.
				int newTime = Mathf.CeilToInt(_timer.GetTimeLeft());
				if (newTime != _lastTimerTextValue)
				{
					_lastTimerTextValue = newTime;
					LabelTimer.text = _lastTimerTextValue.ToString();
				}
			}
		}
	}
		
	private void OnSaveMeClicked()
	{
		// With an owned second chance, the accept handler runs at once.
		if (GameData.Instance.CurrentPlayerData.SecondChanceCount > 0)
		{
			Accept();
			Dispose(false);
		}
		else
		{
			// Otherwise the first SecondChance store entry with quantity 1 is taken as the offer,
			// and its cost is shown.
			foreach (Store_Data.JSONTabItems.JSONItem jsonItem in AssetBundleJSONDataLoader<Store_Data>.Instance.TabItems.Items)
			{
				if (jsonItem.TypeName == StoreItemCapsule.ItemType.SecondChance.ToString() && jsonItem.ItemQuantity == 1)
				{
					_oneSecondChanceData = jsonItem;
					break;
				}
			}

			_layoutType = LayoutType.BuySecondChance;
			InitInterface();
		}
	}
	
	private void OnBuySecondChanceClicked()
	{
		if (BuySecondChance())
		{
			Accept();
			Dispose(false);
		}
		else
		{
			_layoutType = LayoutType.BuyCoinPack;
			foreach (Store_Data.JSONTabIAP.JSONItem jsonItem in AssetBundleJSONDataLoader<Store_Data>.Instance.TabIAP.Items)
			{
				// Picks the first pack, in data order, whose coins together with the player's
				// reach the cost. For example, with a cost of 500 and 200 coins, a 250 pack gives
				// 450 and is skipped, while a 1000 pack gives 1200 and is taken.
				if (jsonItem.CoinsQuantity + GameData.Instance.CurrentPlayerData.Coins >= _oneSecondChanceData.CoinCost)
				{
					_firstCoinPackData = jsonItem;
					break;
				}
			}

			InitInterface();
		}
	}
	
	private void OnBuySecondChanceDeclineClicked()
	{
		Decline();
		Dispose(false);
	}

	/// <summary>
	/// Ok on the coin-pack layout declines, the same as its Decline button.
	/// </summary>
	private void OnBuyCoinPackOKClicked()
	{
		Decline();
		Dispose(false);
	}

	private void OnBuyCoinPackClicked()
	{
		// Only records the request; Update performs the purchase once the pack's store info has
		// arrived.
		_waitingToBuy = true;
	}

	private void OnBuyCoinPackDeclineClicked()
	{
		Decline();
		Dispose(false);
	}
	
	private void Accept()
	{
		if (Instance._onAcceptSavesMe != null)
		{
			Instance._onAcceptSavesMe();
		}
    }
	
	private void Decline()
	{
		if (Instance._onDeclineSavesMe != null)
		{
			Instance._onDeclineSavesMe();
		}
    }

	private void OnGetItemsSucceeded(System.Collections.Generic.Dictionary<string, StoreItem> items)
	{
		StoreLoading.SetVisible(false);
		// Only the chosen pack is read from the answer. If the pack is absent, _readyToBuy stays
		// false and Buy starts nothing until a later answer includes it.
		if (items.ContainsKey(_firstCoinPackData.StoreId))
		{
			_readyToBuy = true;
			_coinPackPrice = items[_firstCoinPackData.StoreId].price;
			LabelCoinPrice.text = items[_firstCoinPackData.StoreId].formattedPrice;
		}
	}

	private void OnGetItemsFailed()
	{
		StoreLoading.SetVisible(false);
	}
	
	private void OnPurchaseSucceeded(PurchaseReceipt receipt)
	{
		StoreLoading.SetVisible(false);
		// Receipts for other items are ignored. For the pack, coins are credited and saved, then
		// the second chance is bought again. If the coins now cover it, the player is saved and
		// the popup closes; otherwise it stays open.
		if (receipt.ItemId == _firstCoinPackData.StoreId)
		{
			GameData.Instance.AddCoins(_firstCoinPackData.CoinsQuantity, false);
			GameData.Save();
			AnalyticsEvent.SendPaymentAction(_coinPackPrice, _firstCoinPackData.StoreId);
			if (BuySecondChance())
			{
				Accept();
				Dispose(false);
			}
		}
	}

	private void OnPurchaseFailed(string itemId)
	{
		StoreLoading.SetVisible(false);
	}

	private bool BuySecondChance()
	{
		// Spends the cost only when coins cover it, then adds the item's quantity and records the
		// spend for analytics.
		if (GameData.Instance.CurrentPlayerData.Coins >= _oneSecondChanceData.CoinCost)
		{
			GameData.Instance.AddSecondChances(_oneSecondChanceData.ItemQuantity);
			GameData.Instance.SpendCoins(_oneSecondChanceData.CoinCost);
			AnalyticsEvent.SendInAppCurrencyAction(_oneSecondChanceData.CoinCost, "saves purchase", _oneSecondChanceData.TypeName.ToString(), 1, GameData.Instance.CurrentPlayerData.Coins, "SavesMePopup", 0);
			return true;
		}

		return false;
	}

	// -----------------
	// SCREEN FUNCTIONS
	// -----------------
	
	public override void Open()
	{
		base.Open();
		_popupActive = true;

		// Store callbacks are attached while open and removed in Close, so answers arriving after
		// the close are not handled here.
		ManagerSingleton<InAppPurchasesManager>.Instance.OnPurchaseSucceeded += OnPurchaseSucceeded;
		ManagerSingleton<InAppPurchasesManager>.Instance.OnPurchaseFailed += OnPurchaseFailed;
		ManagerSingleton<InAppPurchasesManager>.Instance.OnGetItemsSucceeded += OnGetItemsSucceeded;
		ManagerSingleton<InAppPurchasesManager>.Instance.OnGetItemsFailed += OnGetItemsFailed;
	}
	
	public override void Close()
	{
		base.Close();
		_popupActive = false;

		// Clearing the handlers means Accept and Decline do nothing after the close.
		_onAcceptSavesMe = null;
	    _onDeclineSavesMe = null;

		ManagerSingleton<InAppPurchasesManager>.Instance.OnPurchaseSucceeded -= OnPurchaseSucceeded;
		ManagerSingleton<InAppPurchasesManager>.Instance.OnPurchaseFailed -= OnPurchaseFailed;
		ManagerSingleton<InAppPurchasesManager>.Instance.OnGetItemsSucceeded -= OnGetItemsSucceeded;
		ManagerSingleton<InAppPurchasesManager>.Instance.OnGetItemsFailed -= OnGetItemsFailed;
	}
	
    private void Dispose()
    {
		Dispose(false);
    }
	
	private void Dispose(bool clickResult)
	{
		Close();
    }

	protected override void Update()
	{
		base.Update();

		UpdateInterface();

		// Shows the loading overlay, asks the store to buy the pack and clears _waitingToBuy so
		// one click makes one purchase request.
		if (_readyToBuy && _waitingToBuy)
		{
			StoreLoading.SetVisible(true);
			ManagerSingleton<InAppPurchasesManager>.Instance.PurchaseItem(_firstCoinPackData.StoreId);
			_waitingToBuy = false;
		}
	}
}
