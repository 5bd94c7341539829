/*
 * Shows a modal purchase prompt for a powerup, built once from a resource and reused. ShowPopup
 * adds the caller's handler to a static event, fills the labels and icon through InitYesNo or
 * InitOk (both finish in InitMore), and opens the window. Yes or Ok reports true, and No or Escape
 * reports false. Each of these goes through Dispose, which calls every handler added since the
 * last close, clears them and closes the window. PopupActive follows Open and Close so other code
 * can tell whether the prompt is showing.
 */
using UnityEngine;

/// <summary>
/// Custom Modal in-game dialog with personalized Texts, and 2 buttons: Cancel and Ok
/// </summary>
public class PopupDialogBuy : UIWindow
{
	private static bool _popupActive = false;
	
	public static bool PopupActive
	{
		get { return PopupDialogBuy._popupActive; }
	}

    private const string kPopupResourcePath = "UIWindow/PopupDialogBuy";

    public UILabel LabelTitle;
    public UILabel LabelContent;
    public UILabel LabelItemCost;
    public UISprite SpriteItemIcon;
	public Transform CashTransform;
	public UIButton ButtonOk;
	public UIButton ButtonYes;
	public UIButton ButtonNo;

    public delegate void PopupMenuClickDelegate(bool isYes);

    protected static PopupDialogBuy _instance;
    /// <summary>
    /// Handlers stack with += across ShowPopup calls, so two calls before a close make both
    /// handlers run with the same result.
    /// </summary>
    private static event PopupMenuClickDelegate _clickEvent;

    public static PopupDialogBuy Instance
    {
        get
        {
            if (PopupDialogBuy._instance == null)
            {
                // Created on first read only. Unity's null check also treats a destroyed instance
                // as null, so a destroyed popup gets rebuilt on the next read.
                PopupDialogBuy._instance = GameObjectTools.InstanciateFromRessource<PopupDialogBuy>(PopupDialogBuy.kPopupResourcePath);
				PopupDialogBuy._instance.name = "PopupMenuBuySingleton";

				// instanciated prefab is "random located"
				// so set it back to default
				Vector3 oldPosition = PopupDialogBuy._instance.transform.localPosition;
				Quaternion oldRotation = PopupDialogBuy._instance.transform.localRotation;
				Vector3 oldScale = PopupDialogBuy._instance.transform.localScale;

                PopupDialogBuy._instance.transform.parent = ManagerSingleton<UIManager>.Instance.transform;
                PopupDialogBuy._instance.transform.localPosition = oldPosition;
				PopupDialogBuy._instance.transform.localRotation = oldRotation;
				PopupDialogBuy._instance.transform.localScale = oldScale;
            }
            return PopupDialogBuy._instance;
        }
    }
	
	public static bool IsValid()
	{
		return PopupDialogBuy._instance != null;
		
	}

	/// <summary>
	/// Single-button mode: only Ok shows and the cost area is hidden.
	/// </summary>
	private void InitOk(string title, PowerupType powerup, string content)
    {
		ButtonOk.gameObject.SetActive(true);
		ButtonYes.gameObject.SetActive(false);
		ButtonNo.gameObject.SetActive(false);
		CashTransform.gameObject.SetActive(false);
        
		InitMore(title, powerup, content);
	}
	
    /// <summary>
    /// Confirm mode: Yes, No and the cost area show, and labelCost is written exactly as passed.
    /// </summary>
    private void InitYesNo(string title, PowerupType powerup, string content, string labelCost)
    {
		ButtonOk.gameObject.SetActive(false);
		ButtonYes.gameObject.SetActive(true);
		ButtonNo.gameObject.SetActive(true);
		CashTransform.gameObject.SetActive(true);
		
        LabelItemCost.text = labelCost;
        
		InitMore(title, powerup, content);
	}

	private void InitMore(string title, PowerupType powerup, string content)
	{
		LabelTitle.text = title;
        LabelContent.text = content;
		
        SpriteItemIcon.gameObject.SetActive(true);
        // Each known powerup picks a sprite name, for example Magnet gives TallyBox_Magnet. Any
        // other value hides the icon, so a sprite from an earlier popup is not left showing.
        switch (powerup)
        {
        case PowerupType.Magnet:
            SpriteItemIcon.spriteName = "TallyBox_Magnet";
            break;
        case PowerupType.Invulnerability:
            SpriteItemIcon.spriteName = "TallyBox_Invulnerability";
            break;
        case PowerupType.BigCoin:
            SpriteItemIcon.spriteName = "Icon_Big_Coin";
            break;
        case PowerupType.TimeBonus:
            SpriteItemIcon.spriteName = "TallyBox_Time";
            break;
        case PowerupType.CoinMultiplier:
            SpriteItemIcon.spriteName = "TallyBox_2X";
            break;
        case PowerupType.SpeedBoost:
            SpriteItemIcon.spriteName = "TallyBox_Speed";
            break;
        default:
            SpriteItemIcon.gameObject.SetActive(false);
            break;
        }
    }

	protected override void Update()
	{
		base.Update();
		// Escape acts as No, but not while the window is in transition or the web manager is
		// active.
		if (!IsInTransition && Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
		{
			// cancel
			ClickOnNo();
		}
	}

	public static void ShowPopup(string title, PowerupType powerup, string content, string labelCost, PopupMenuClickDelegate delegateEvent)
    {
		if (delegateEvent != null)
		{
			_clickEvent += delegateEvent;
		}

		Instance.InitYesNo(title, powerup, content, labelCost);
        Instance.Open();
    }

	public static void ShowPopup(string title, PowerupType powerup, string content, PopupMenuClickDelegate delegateEvent)
    {
		if (delegateEvent!=null)
		{
			_clickEvent += delegateEvent;
		}
		Instance.InitOk(title, powerup, content);
        Instance.Open();
    }

	// -----------------
	// EVENT MANAGEMENT
	// -----------------
	
	private void ClickOnOk()
	{
		Dispose(true); // same as yes
	}
	
	private void ClickOnYes()
	{
		Dispose(true);
	}
	
	private void ClickOnNo()
	{
		Dispose(false);
	}

	// -----------------
	// SCREEN FUNCTIONS
	// -----------------

	public override void Open()
	{
		base.Open();
		_popupActive = true;
	}
	
	public override void Close()
	{
		base.Close();
		_popupActive = false;

		_clickEvent = null;
	}

    private void Dispose()
    {
		Dispose(false);
    }
	
	private void Dispose(bool clickResult)
	{
		// Handlers run before the event is cleared and before Close, so PopupActive is still true
		// while they execute.
		if (_clickEvent != null)
		{
			_clickEvent(clickResult);
		}

		_clickEvent = null;
		Close();
    }
	
}
