/*
 * Fills one store entry for a single boost level and decides whether it can be bought. SetValues
 * stores the JSON item and level, parses the boost type from its name, and calls UpdateInterface.
 * UpdateInterface derives the lock state from the player's level and owned boost level, then
 * toggles the matching overlay and fills the labels. OnBuyClicked only proceeds in the coin-locked
 * state: it checks coins, raises the item level, spends the price and reports the purchase.
 */
using System;
using UnityEngine;
public class StoreBoostCapsule : StoreCapsule
{
	public enum LockStateType
	{
		LockedPlayerLevel,
		LockedItemLevel,
		LockedByCoins,
		Unlocked
	}

	public GameObject LockedPlayerLevelObject;

	public GameObject LockedItemLevelObject;

	public GameObject LockedCoinsObject;

	public GameObject UnlockedObject;

	public GameObject NewBannerObject;

	public UILabel LabelUnlockLevel;

	public UILabel LabelUnlockBoost;

	public UILabel LabelTitle;

	public UILabel LabelDescription;

	public UILabel LabelPrice;

	public UISprite SpriteIcon;

	private PowerupType _boostType;

	private StoreBoostCapsule.LockStateType _lockState;

	/// <summary>
	/// Index into _data.Levels. The title shows it plus one, while the player-level and owned-level
	/// checks compare against it directly.
	/// </summary>
	private int _level;

	private Store_Data.JSONTabBoost.JSONItem _data;

	public PowerupType BoostType
	{
		get
		{
			return this._boostType;
		}
	}

	public StoreBoostCapsule.LockStateType LockState
	{
		get
		{
			return this._lockState;
		}
		set
		{
			this._lockState = value;
		}
	}

	public override void SetValues(object capsuleData, int level)
	{
		base.SetValues(capsuleData, level);
		this._data = (capsuleData as Store_Data.JSONTabBoost.JSONItem);
		this._level = level;
		// Enum.Parse throws when TypeName names no PowerupType member, and because this runs
		// outside UpdateInterface's try block, the exception reaches the caller.
		this._boostType = (PowerupType)Enum.Parse(typeof(PowerupType), this._data.TypeName);
		this.UpdateInterface();
	}

	public override void UpdateInterface()
	{
		try
		{
			// Owned level of this boost, taken from the player data indexed by the boost's enum
			// value.
			int num = GameData.Instance.CurrentPlayerData.BoostUnlockLevel[(int)this._boostType];
			int powerupLevelForPlayerLevel = ManagerSingleton<GameManager>.Instance.GetPowerupLevelForPlayerLevel(this._boostType, GameData.Instance.PlayerLevel);
			// The checks run in order. For a capsule at level 3: player-level allowance 2 locks by
			// player level; otherwise owned 1 locks by item level; owned 2 makes it buyable with
			// coins; owned 3 or more marks it unlocked.
			if (powerupLevelForPlayerLevel < this._level)
			{
				this._lockState = StoreBoostCapsule.LockStateType.LockedPlayerLevel;
			}
			else if (num < this._level - 1)
			{
				this._lockState = StoreBoostCapsule.LockStateType.LockedItemLevel;
			}
			else if (num < this._level)
			{
				this._lockState = StoreBoostCapsule.LockStateType.LockedByCoins;
			}
			else
			{
				this._lockState = StoreBoostCapsule.LockStateType.Unlocked;
			}
			// Key in the form type_level, for example "2_3" for boost value 2 at level 3, matched
			// against the player's set of newly unlocked levels.
			string item = string.Concat(new object[]
			{
				(int)this._boostType,
				"_",
				this._level
			});
			this.NewBannerObject.SetActive(GameData.Instance.CurrentPlayerData.NewUnlockedBoostLevel.Contains(item));
			this.LockedPlayerLevelObject.SetActive(this._lockState == StoreBoostCapsule.LockStateType.LockedPlayerLevel);
			this.LockedItemLevelObject.SetActive(this._lockState == StoreBoostCapsule.LockStateType.LockedItemLevel);
			this.LockedCoinsObject.SetActive(this._lockState == StoreBoostCapsule.LockStateType.LockedByCoins);
			this.UnlockedObject.SetActive(this._lockState == StoreBoostCapsule.LockStateType.Unlocked);
			this.LabelUnlockLevel.text = "Unlocked at level " + (ManagerSingleton<GameManager>.Instance.GetPowerupUnlockLevel(this._boostType, this._level) + 1);
			this.LabelUnlockBoost.text = "Unlock\n" + SellariaLocalization.Instance.GetValue(this._data.Levels[this._level].TitleKey) + " " + this._level;
			this.LabelTitle.text = SellariaLocalization.Instance.GetValue(this._data.Levels[this._level].TitleKey) + " " + (this._level + 1);
			this.LabelDescription.text = SellariaLocalization.Instance.GetValue(this._data.Levels[this._level].DescriptionKey);
			// A price is shown only when coins are the one remaining requirement; every other
			// state shows the maxed text.
			if (this._lockState == StoreBoostCapsule.LockStateType.LockedByCoins)
			{
				this.LabelPrice.text = SellariaLocalization.Instance.GetFormattedInt(this._data.Levels[this._level].Price);
			}
			else
			{
				this.LabelPrice.text = SellariaLocalization.Instance.GetValue("IAP_AllreadyMaxed");
			}
			// The key is dropped right after the banner is set, so the banner appears on this
			// refresh and is off from the next UpdateInterface call on.
			GameData.Instance.CurrentPlayerData.NewUnlockedBoostLevel.Remove(item);
			this.SpriteIcon.spriteName = this._data.Icon;
			this.SpriteIcon.MakePixelPerfect();
		}
		catch (Exception ex)
		{
			// Any failure above is only logged, which can leave some labels or overlays from the
			// previous state.
			Debug.Log(base.GetType().ToString() + " error :" + ex.Message);
		}
	}

	protected override void OnBuyClicked()
	{
		if (this._lockState != StoreBoostCapsule.LockStateType.LockedByCoins)
		{
			return;
		}
		// Listeners receive OnClick before the coin check, so they see a click even when the
		// purchase fails for lack of coins.
		base.OnBuyClicked();
		int price = this._data.Levels[this._level].Price;
		if (GameData.Instance.CurrentPlayerData.Coins < price)
		{
			PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("StoreNoEnoughCoinTitle"), SellariaLocalization.Instance.GetValue("StoreNoEnoughCoinDescription"));
			return;
		}
		// The level is raised before the coins are spent; Buy then raises OnBuy for listeners.
		GameData.Instance.IncreaseBoostItemLevel(this._boostType, this._level);
		GameData.Instance.SpendCoins(price);
		this.Buy();
		AnalyticsEvent.SendInAppCurrencyAction(price, "boost purchase", this._boostType.ToString(), 1, GameData.Instance.CurrentPlayerData.Coins, "Store", this._level);
	}
}
