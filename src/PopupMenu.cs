/*
 * Shows a reusable modal message box with either one Ok button or Yes and No buttons. The
 * ShowPopup overloads and Reopen set the texts, choose the button row and add the caller's handler
 * to one of two static events: one for yes/no handlers and one for Ok handlers. Every click and
 * Escape ends in Dispose, which takes both handler sets, clears them, closes the window and then
 * runs them with the click result. PopupActive lets other windows check whether a message box is
 * showing.
 */
using UnityEngine;

/// <summary>
/// Custom Modal in-game dialog with personalized Texts, and 1 button: Ok
/// </summary>
public class PopupMenu : UIWindow
{
	private const string kPopupResourcePath = "UIWindow/PopupDialog";
	
	private static bool _popupActive = false;
	public static bool PopupActive
	{
		get { return PopupMenu._popupActive; }
	}
	
	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
    private UILabel _contentLabel;

	[SerializeField]
	private GameObject _twoButtonParent;
	[SerializeField]
    private GameObject _oneButtonParent;
	
	public delegate void PopupMenuClickDelegate(bool isYes);
	public delegate void PopupMenuOkDelegate();
	
	protected static PopupMenu _instance;
	/// <summary>
	/// Receives the yes/no result. Several handlers can stack until the next Dispose or Close.
	/// </summary>
	private static event PopupMenuClickDelegate _clickEvent;
	/// <summary>
	/// Called with no argument after any click, including No, if one is registered.
	/// </summary>
	private static event PopupMenuOkDelegate _clickOkEvent;
	
	public static PopupMenu Instance
	{
		get
		{
			if (PopupMenu._instance == null)
			{
				PopupMenu._instance = GameObjectTools.InstanciateFromRessource<PopupMenu>(PopupMenu.kPopupResourcePath);
                PopupMenu._instance.name = "PopupMenuSingleton";

				// instanciated prefab is "random located"
				// so set it back to default
				Vector3 oldPosition = PopupMenu._instance.transform.localPosition;
				Quaternion oldRotation = PopupMenu._instance.transform.localRotation;
				Vector3 oldScale = PopupMenu._instance.transform.localScale;

				PopupMenu._instance.transform.parent = ManagerSingleton<UIManager>.Instance.transform;
				PopupMenu._instance.transform.localPosition = oldPosition;
				PopupMenu._instance.transform.localRotation = oldRotation;
				PopupMenu._instance.transform.localScale = oldScale;
			}
			return PopupMenu._instance;
		}
	}
	
	public static bool IsValid()
	{
		return PopupMenu._instance != null;
		
	}

	/// <summary>
	/// The two button rows exclude each other: oneButtonMode shows only the Ok row.
	/// </summary>
	private void Init(string title, string content, bool oneButtonMode)
    {
		_contentLabel.text = content;
		_titleLabel.text = title;
		_twoButtonParent.SetActive(!oneButtonMode);
		_oneButtonParent.SetActive(oneButtonMode);
	}

	protected override void Update()
	{
		base.Update();
		// Escape reports No unless a transition is running or the web manager is active.
		if (!IsInTransition && Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
		{
			// cancel
			ClickOnNo();
		}
	}

	/// <summary>
	/// Always two-button, even with a null handler, and called on an existing instance rather than
	/// through Instance.
	/// </summary>
	public void Reopen(string title, string content, PopupMenuClickDelegate delegateEvent)
	{
		bool oneButtonMode = false;

		if (delegateEvent != null)
		{
			_clickEvent += delegateEvent;
		}

		Init(title, content, oneButtonMode);
        Open();
    }

	/// <summary>
	/// One button and no handler, so Ok only closes the window.
	/// </summary>
	public static void ShowPopup(string title, string content)
	{
		bool oneButtonMode = true;
        
		Instance.Init(title, content, oneButtonMode);
        Instance.Open();
    }

	public static void ShowPopup(string title, string content, PopupMenuOkDelegate delegateEvent)
	{
		bool oneButtonMode = true;
		
		if (delegateEvent != null)
		{
			_clickOkEvent += delegateEvent;
		}
		
		Instance.Init(title, content, oneButtonMode);
		Instance.Open();
	}
	
    /// <summary>
    /// A non-null handler selects Yes/No; a null one gives a single Ok button with nothing to call.
    /// </summary>
    public static void ShowPopup(string title, string content, PopupMenuClickDelegate delegateEvent)
    {

        bool oneButtonMode = true;

		if (delegateEvent != null)
		{
			_clickEvent += delegateEvent;
			oneButtonMode = false;
		}
        
		Instance.Init(title, content, oneButtonMode);
        Instance.Open();
    }

	// -----------------
	// EVENT MANAGEMENT
	// -----------------

	private void ClickOnYes()
	{
		Dispose(true);
	}
	
	private void ClickOnNo()
	{
		Dispose(false);
	}

	/// <summary>
	/// Ok reports false to any yes/no handler, the same value as No.
	/// </summary>
	private void ClickOnOk()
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
		// Only the yes/no handlers are cleared here; Ok handlers are cleared in Dispose.
		_popupActive = false;

		_clickEvent = null;
	}
	
    private void Dispose()
    {
		Dispose(false);
    }
	
	private void Dispose(bool clickResult)
	{
		PopupMenuClickDelegate clickEvent = _clickEvent;
		PopupMenuOkDelegate clickOkEvent = _clickOkEvent;
		// Both events are cleared and the popup closed before they run, so each handler runs at
		// most once, and a handler that shows the popup again keeps it, with its own handler.
		_clickEvent = null;
		_clickOkEvent = null;
		Close();

		if (clickEvent != null)
		{
			clickEvent(clickResult);
		}

		if (clickOkEvent != null)
		{
			clickOkEvent();
		}
    }

}
