/*
 * Base class for store entries. It holds the entry's tab and two events: OnClick is raised from
 * OnBuyClicked when a buy button is pressed, and OnBuy is raised from Buy after a subclass
 * completes a purchase. SetValues and UpdateInterface are empty hooks for subclasses.
 */
using UnityEngine;
public class StoreCapsule : MonoBehaviour
{
	public delegate void OnClickHandler(StoreCapsule storeCapsule);

	public delegate void OnBuyHandler(StoreCapsule storeCapsule);

	private StoreMenu.TabType _tabType;

	public StoreMenu.TabType TabType
	{
		get
		{
			return this._tabType;
		}
		set
		{
			this._tabType = value;
		}
	}

	public event StoreCapsule.OnClickHandler OnClick;

	public event StoreCapsule.OnBuyHandler OnBuy;

	public virtual void SetValues(object CapsuleData, int level)
	{
	}

	public virtual void UpdateInterface()
	{
	}

	/// <summary>
	/// Subclasses call this before their own purchase logic, so OnClick fires even for purchases
	/// that are then refused.
	/// </summary>
	protected virtual void OnBuyClicked()
	{
		if (this.OnClick != null)
		{
			this.OnClick(this);
		}
	}

	protected void Buy()
	{
		if (this.OnBuy != null)
		{
			this.OnBuy(this);
		}
	}
}
