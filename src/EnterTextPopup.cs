/*
 * Shows one shared popup with a title and a message, in either a one-button OK layout or a
 * two-button Yes/No layout, and reports the press to static listeners. A static ShowPopup call
 * registers the listener, creates the instance from its resource under the UI manager on first
 * use, fills the labels through Init and opens it. A button press or Escape goes through Dispose.
 * Dispose copies and clears both listener events, closes the window, and only then calls the
 * listeners with the content label's text. The static active flag follows Open and Close.
 */
using UnityEngine;

public class EnterTextPopup : UIWindow
{
    private const string kPopupResourcePath = "UIWindow/EnterTextPopup";

    [SerializeField] private UILabel _titleLabel;
    [SerializeField] private UILabel _contentLabel;

    [SerializeField] private GameObject _yesButton;
    [SerializeField] private UILabel _yesButtonLabel;

    [SerializeField] private GameObject _noButton;
    [SerializeField] private UILabel _noButtonLabel;

    [SerializeField] private GameObject _okButton;
    [SerializeField] private UILabel _okButtonLabel;


    /// <summary>
    /// Static, so callers can query PopupActive without touching Instance, which would create the
    /// popup.
    /// </summary>
    private static bool _popupActive = false;

    public delegate void PopupMenuClickDelegate(bool isYes, string text);
    /// <summary>
    /// Holds the two-button listeners. Because handlers are added with +=, each ShowPopup call made
    /// before a press adds another handler, and all of them fire once on the next Dispose.
    /// </summary>
    private static event PopupMenuClickDelegate _clickEvent;

    public delegate void PopupMenuOkDelegate(string text);
    private static event PopupMenuOkDelegate _clickOkEvent;


    public static bool PopupActive { get { return _popupActive; } }

    protected static EnterTextPopup _instance;

    #region Public member
    public static EnterTextPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.Log(string.Format("kPopupResourcePath {0}\n", kPopupResourcePath));
                _instance = GameObjectTools.InstanciateFromRessource<EnterTextPopup>(kPopupResourcePath);
                _instance.name = "EnterTextPopup";

                // Need to save these values because setting the parent clears them
                Vector3 localPosition = _instance.transform.localPosition;
                Quaternion localRotation = _instance.transform.localRotation;
                Vector3 localScale = _instance.transform.localScale;

                _instance.transform.parent = ManagerSingleton<UIManager>.Instance.transform;

                // Restore values.
                _instance.transform.localPosition = localPosition;
                _instance.transform.localRotation = localRotation;
                _instance.transform.localScale = localScale;
            }

            return _instance;
        }
    }

    public static bool IsValid()
    {
        return _instance != null;
    }

    #endregion

    /// <summary>
    /// All four strings are localization keys, the button texts included. In one-button mode the OK
    /// label takes yesOrOkButtonText and noButtonTextIfApplicable is not read.
    /// </summary>
    private void Init(string titleKey, string contentKey, string yesOrOkButtonText, string noButtonTextIfApplicable, bool oneButtonMode)
    {
        bool missingTranslation;
        _contentLabel.text = SellariaLocalization.Instance.GetValue(contentKey, out missingTranslation);
        _titleLabel.text = SellariaLocalization.Instance.GetValue(titleKey, out missingTranslation);

        if (oneButtonMode)
        {
            _yesButton.SetActive(false);
            _noButton.SetActive(false);

            _okButton.SetActive(true);
            _okButtonLabel.text = SellariaLocalization.Instance.GetValue(yesOrOkButtonText, out missingTranslation);
        }
        else
        {
            _yesButton.SetActive(true);
            _yesButtonLabel.text = SellariaLocalization.Instance.GetValue(yesOrOkButtonText, out missingTranslation);

            _noButton.SetActive(true);
            _noButtonLabel.text = SellariaLocalization.Instance.GetValue(noButtonTextIfApplicable, out missingTranslation);

            _okButton.SetActive(false);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Escape is ignored during an open or close transition and while the web manager is
        // active. Otherwise it counts as No, and in one-button mode it also fires any OK listener,
        // since Dispose calls both events.
        if (!IsInTransition)
        {
            if (Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
            {
                ClickOnNo();
            }
        }
    }

    public static void ShowPopup(string title, string content, string okButtonText, PopupMenuOkDelegate delegateEvent)
    {
        bool oneButtonMode = true;

        if (delegateEvent != null)
        {
            _clickOkEvent += delegateEvent;
        }

        // Init runs before Open so the labels are filled in before the window is shown.
        Instance.Init(title, content, okButtonText, string.Empty, oneButtonMode);
        Instance.Open();
    }
    /// <summary>
    /// Registers only with the two-button event. A null delegate still opens the popup, but its
    /// press then adds no new listener to notify.
    /// </summary>
    public static void ShowPopup(string title, string content, string yesButtonText, string noButtonText, PopupMenuClickDelegate delegateEvent)
    {
        bool oneButtonMode = false;

        if (delegateEvent != null)
        {
            _clickEvent += delegateEvent;
            oneButtonMode = false;
        }

        Instance.Init(title, content, yesButtonText, noButtonText, oneButtonMode);
        Instance.Open();
    }

    private void ClickOnYes()
    {
        Dispose(true);
    }

    private void ClickOnNo()
    {
        Dispose(false);
    }

    /// <summary>
    /// OK reports false, the same as No. OK listeners receive only the text, so the flag matters
    /// only to any two-button listeners still registered.
    /// </summary>
    private void ClickOnOk()
    {
        Dispose(false);
    }

    public override void Open()
    {
        base.Open();
        _popupActive = true;
    }

    /// <summary>
    /// Clears only the two-button event; Dispose is what clears the OK event.
    /// </summary>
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
        // Copies are taken so the handlers can still run after the fields are reset below.
        PopupMenuClickDelegate clickEvent = _clickEvent;
        PopupMenuOkDelegate clickOkEvent = _clickOkEvent;
        string text = _contentLabel.text;
        // Cleared and closed before the listeners run, so that a listener reopening the popup
        // keeps it open and does not have its new handler wiped out afterwards.
        _clickEvent = null;
        _clickOkEvent = null;
        Close();

        if (clickEvent != null)
        {
            clickEvent(clickResult, text);
        }

        if (clickOkEvent != null)
        {
            clickOkEvent(text);
        }
    }
}
