/*
 * Sells a consumable item bundle for in-game coins. SetValues fills the labels from the JSON item,
 * and OnBuyClicked adds second chances, spends the coins, raises OnBuy and reports the purchase.
 * When coins are short, it shows the not-enough-coins popup instead.
 */
using System;
using UnityEngine;
public class StoreItemCapsule : StoreGenericCapsule
{
	public enum ItemType
	{
		SecondChance
	}

	private Store_Data.JSONTabItems.JSONItem _data;

	public override void SetValues(object CapsuleData, int level)
	{
		base.SetValues(CapsuleData, level);
		this._data = (CapsuleData as Store_Data.JSONTabItems.JSONItem);
		// Label failures are only logged, so a bad entry leaves some labels blank or stale.
		try
		{
			this.LabelTitle.text = SellariaLocalization.Instance.GetValue(this._data.TitleStringKey);
			this.LabelQuantity.text = string.Format("{0} ", SellariaLocalization.Instance.GetFormattedInt(this._data.ItemQuantity));
			this.LabelPrice.text = string.Format("{0}", SellariaLocalization.Instance.GetFormattedInt(this._data.CoinCost));
			this.SpriteIcon.spriteName = this._data.Icon;
		}
		catch (Exception ex)
		{
			Debug.Log(base.GetType().ToString() + " error :" + ex.Message);
		}
	}

	protected override void OnBuyClicked()
	{
		base.OnBuyClicked();
		// The comparison is inclusive: 100 coins buy an item costing 100, leaving 0.
		if (GameData.Instance.CurrentPlayerData.Coins >= this._data.CoinCost)
		{
			GameData.Instance.AddSecondChances(this._data.ItemQuantity);
			GameData.Instance.SpendCoins(this._data.CoinCost);
			this.Buy();
			AnalyticsEvent.SendInAppCurrencyAction(this._data.CoinCost, "saves purchase", this._data.TypeName.ToString(), 1, GameData.Instance.CurrentPlayerData.Coins, "Store", 0);
			return;
		}
		PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("StoreNoEnoughCoinTitle"), SellariaLocalization.Instance.GetValue("StoreNoEnoughCoinDescription"));
	}
}
