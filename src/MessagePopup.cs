/*
 * Shows one shared, localized message dialog that closes after a timeout or on Escape and then
 * notifies static listeners. Both ShowPopup overloads go through StartPopup. StartPopup adds the
 * listener, creates the instance on first use, formats the text and opens the dialog. The timed
 * overload then starts the timer and turns on auto-close. Update counts the timer down and
 * disposes once it is done, and Dispose calls the listeners before closing.
 */
using UnityEngine;

public class MessagePopup : UIWindow
{

    private const string kPopupResourcePath = "UIWindow/MessageDialog";

    [SerializeField] private UILabel _contentLabel;
    private Timer _timer;
    private bool _autoClose;

    protected static MessagePopup _instance = null;

    public delegate void MessagePopupClickDelegate();
    private static event MessagePopupClickDelegate _clickEvent;


    #region Public member
    public static MessagePopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObjectTools.InstanciateFromRessource<MessagePopup>(kPopupResourcePath);
                _instance.name = "PopupMessage";

                // Need to save these values because setting the parent clears them
                Vector3 localPosition = _instance.transform.localPosition;
                Quaternion localRotation = _instance.transform.localRotation;
                Vector3 localScale = _instance.transform.localScale;

                _instance.transform.parent = ManagerSingleton<UIManager>.Instance.transform;

                // Restore values.
                _instance.transform.localPosition = localPosition;
                _instance.transform.localRotation = localRotation;
                _instance.transform.localScale = localScale;

                // The timer is made once with the instance and reused afterwards. The instance
                // starts inactive until Open shows it.
                _instance._timer = new Timer();

                _instance.gameObject.SetActive(false);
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
    /// A missing key logs an error and returns, leaving the label with whatever text it already
    /// had. Otherwise the value is used as a format string: a value of "{0} left" with args { 3 }
    /// shows "3 left".
    /// </summary>
    protected virtual void Init(string contentKey, params object[] args)
    {
        bool missingTranslation;
        string contentValue = SellariaLocalization.Instance.GetValue(contentKey, out missingTranslation);
        if (missingTranslation)
        {
            Debug.LogError(string.Format("MessagePopup - key {0} not found in {1}", contentKey, SellariaLocalization.Instance.CurrentLanguage));
            return;
        }
        _contentLabel.text = string.Format(contentValue, args);
    }

    /// <summary>
    /// message is read as a localization key with no format arguments. The timer is started after
    /// StartPopup, so Instance already exists at this point.
    /// </summary>
    public static void ShowPopup(string message, float timeToShow, MessagePopupClickDelegate delegateEvent)
    {
        StartPopup(message, delegateEvent);

        // Auto close out
        _instance._timer.Start(timeToShow);
        _instance._autoClose = true;
    }

    public static void ShowPopup(string messageKey, MessagePopupClickDelegate delegateEvent, params object[] args)
    {
        StartPopup(messageKey, delegateEvent, args);
        // Reset because the shared instance may still hold true from an earlier timed popup.
        _instance._autoClose = false;
    }

    private static void StartPopup(string messageKey, MessagePopupClickDelegate delegateEvent, params object[] args)
    {
        if (delegateEvent != null)
        {
            _clickEvent += delegateEvent;
        }

        Instance.Init(messageKey, args);
        Instance.Open();
    }

    /// <summary>
    /// Does nothing if the popup was never created. Otherwise the listeners fire just as they would
    /// on Escape.
    /// </summary>
    public static void CloseCurrentPopup()
    {
        if (_instance != null)
        {
            _instance.Dispose(false);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (!IsInTransition)
        {
            if (_instance._autoClose)
            {
                _timer.Update(Time.deltaTime);
                if (_timer.IsDone())
                {
                    Dispose(false);
                }
            }
            if (Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
            {
                ClickClose();
            }
        }
    }

    private void ClickClose()
    {
        Dispose(false);
    }

    public override void Close()
    {
        base.Close();
        _clickEvent = null;
    }

    protected void Dispose()
    {
        Dispose(false);
    }

    protected void Dispose(bool clickResult)
    {
        // Listeners run while the window is still open, before Close is called.
        if (_clickEvent != null)
        {
            _clickEvent();
        }
        _clickEvent = null;

        Close();
    }
}
