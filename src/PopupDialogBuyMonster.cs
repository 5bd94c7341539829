/*
 * Shows a modal prompt for buying a monster character, built once from its resource and reused.
 * ShowPopup adds the caller's handler to a static event, sets the title and content (and in
 * confirm mode the cost label), then opens the window. Yes or Ok reports true, and No or Escape
 * reports false. Dispose calls every stacked handler, clears them and closes. No item icon is set.
 */
using UnityEngine;

/// <summary>
/// Custom Modal in-game dialog with personalized Texts, and 2 buttons: Cancel and Ok
/// </summary>
public class PopupDialogBuyMonster : UIWindow
{
	private static bool _popupActive = false;
	
	public static bool PopupActive
	{
		get { return PopupDialogBuyMonster._popupActive; }
	}

    private const string kPopupResourcePath = "UIWindow/PopupDialogBuyMonster";

    public UILabel LabelTitle;
    public UILabel LabelContent;
    public UILabel LabelItemCost;
	public Transform CashTransform;
	public UIButton ButtonOk;
	public UIButton ButtonYes;
	public UIButton ButtonNo;

    public delegate void PopupMenuClickDelegate(bool isYes);

    protected static PopupDialogBuyMonster _instance;
    /// <summary>
    /// Static, so handlers from successive ShowPopup calls add up until Dispose or Close clears
    /// them.
    /// </summary>
    private static event PopupMenuClickDelegate _clickEvent;

    public static PopupDialogBuyMonster Instance
    {
        get
        {
            if (PopupDialogBuyMonster._instance == null)
            {
                // Built lazily on first read. Because of Unity's null check, a destroyed instance
                // is rebuilt the same way.
                PopupDialogBuyMonster._instance = GameObjectTools.InstanciateFromRessource<PopupDialogBuyMonster>(PopupDialogBuyMonster.kPopupResourcePath);
				PopupDialogBuyMonster._instance.name = "PopupMenuBuyMonsterSingleton";

				// instanciated prefab is "random located"
				// so set it back to default
				Vector3 oldPosition = PopupDialogBuyMonster._instance.transform.localPosition;
				Quaternion oldRotation = PopupDialogBuyMonster._instance.transform.localRotation;
				Vector3 oldScale = PopupDialogBuyMonster._instance.transform.localScale;

                PopupDialogBuyMonster._instance.transform.parent = ManagerSingleton<UIManager>.Instance.transform;
                PopupDialogBuyMonster._instance.transform.localPosition = oldPosition;
				PopupDialogBuyMonster._instance.transform.localRotation = oldRotation;
				PopupDialogBuyMonster._instance.transform.localScale = oldScale;
            }
            return PopupDialogBuyMonster._instance;
        }
    }
	
	public static bool IsValid()
	{
		return PopupDialogBuyMonster._instance != null;
		
	}

	/// <summary>
	/// Ok-only mode hides Yes, No and the cost area, and the handler gets true when Ok is pressed.
	/// </summary>
	private void InitOk(string title, GameManager.Characters monster, string content)
    {
		ButtonOk.gameObject.SetActive(true);
		ButtonYes.gameObject.SetActive(false);
		ButtonNo.gameObject.SetActive(false);
		CashTransform.gameObject.SetActive(false);
        
		InitMore(title, monster, content);
	}
	
    /// <summary>
    /// Yes/No mode shows the cost area with labelCost exactly as passed.
    /// </summary>
    private void InitYesNo(string title, GameManager.Characters monster, string content, string labelCost)
    {
		ButtonOk.gameObject.SetActive(false);
		ButtonYes.gameObject.SetActive(true);
		ButtonNo.gameObject.SetActive(true);
		CashTransform.gameObject.SetActive(true);
		
        LabelItemCost.text = labelCost;
        
		InitMore(title, monster, content);
	}

	private void InitMore(string title, GameManager.Characters monster, string content)
	{
		LabelTitle.text = title;
        LabelContent.text = content;
    }

	protected override void Update()
	{
		base.Update();
		// Escape counts as No unless a transition is running or the web manager is active.
		if (!IsInTransition && Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
		{
			// cancel
			ClickOnNo();
		}
	}

	public static void ShowPopup(string title, GameManager.Characters monster, string content, string labelCost, PopupMenuClickDelegate delegateEvent)
    {
		if (delegateEvent != null)
		{
			_clickEvent += delegateEvent;
		}

		Instance.InitYesNo(title, monster, content, labelCost);
        Instance.Open();
    }

	public static void ShowPopup(string title, GameManager.Characters monster, string content, PopupMenuClickDelegate delegateEvent)
    {
		if (delegateEvent!=null)
		{
			_clickEvent += delegateEvent;
		}
		Instance.InitOk(title, monster, content);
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
		// PopupActive turns true here and false in Close, whichever path closes the window.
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
		// Handlers are invoked while PopupActive is still true, then cleared before Close.
		if (_clickEvent != null)
		{
			_clickEvent(clickResult);
		}

		_clickEvent = null;
		Close();
    }
	
}
