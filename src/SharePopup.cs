/*
 * Shows one shared share dialog that posts the current run's high score to Facebook, email or
 * Twitter, and notifies static listeners when it closes. A static busy flag goes up when a
 * Facebook or Twitter post starts. It comes down only through the completion callbacks or a
 * cancelled or offline text entry, and while it is up the dialog will not close. When Twitter
 * cannot show its own tweet sheet, the message goes through EnterTextPopup, and its Send result
 * comes back to TwitterSendTextCallback.
 */
using UnityEngine;

public class SharePopup : UIWindow
{

    private const string kPopupResourcePath = "UIWindow/ShareDialog";

    public delegate void SharePopupClickDelegate();
    private static event SharePopupClickDelegate _clickEvent;

    /// <summary>
    /// Set after the email composer is launched and cleared by the next Update outside a
    /// transition. Close, Facebook and Twitter clicks in between are ignored.
    /// </summary>
    private static bool _justReturnedFromEmail;


    private static bool _isBusy = false;

    private static SellariaFacebookWrapper.ExecutionCompleteDelegate _socialCommandComplete;
    private static SellariaTwitterWrapper.TwitterDelegate _twitterCommandComplete;
    /// <summary>
    /// These completion delegates are built once, when the instance is created, and reused for
    /// every post.
    /// </summary>
    private static EnterTextPopup.PopupMenuClickDelegate _twitterSendTextCallback;


    /// <summary>
    /// Also counts as busy while the GUI helper reports itself active, even when no post is
    /// running.
    /// </summary>
    public bool IsBusy { get { return _isBusy || GUIHelper.IsActive; } }

    protected static SharePopup _instance;

    #region Public member
    public static SharePopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObjectTools.InstanciateFromRessource<SharePopup>(kPopupResourcePath);
                _instance.name = "PopupShare";

                // Need to save these values because setting the parent clears them
                Vector3 localPosition = _instance.transform.localPosition;
                Quaternion localRotation = _instance.transform.localRotation;
                Vector3 localScale = _instance.transform.localScale;

                _instance.transform.parent = ManagerSingleton<UIManager>.Instance.transform;

                // Restore values.
                _instance.transform.localPosition = localPosition;
                _instance.transform.localRotation = localRotation;
                _instance.transform.localScale = localScale;

                _socialCommandComplete		= new SellariaFacebookWrapper.ExecutionCompleteDelegate( SocialCommandComplete );
                _twitterCommandComplete 	= new SellariaTwitterWrapper.TwitterDelegate( TwitterCommandComplete );
                _twitterSendTextCallback 	= new EnterTextPopup.PopupMenuClickDelegate( TwitterSendTextCallback );
            }

            return _instance;
        }
    }

    public static bool IsValid()
    {
        return _instance != null;
    }

    #endregion

    protected virtual void Init()
    {
        // Each ShowPopup resets the busy flag, so a post still running from an earlier opening no
        // longer blocks closing.
        _isBusy = false;
	}

    public static void ShowPopup(SharePopupClickDelegate delegateEvent)
    {
        if (delegateEvent != null)
        {
            _clickEvent += delegateEvent;
        }

        Instance.Init();
        Instance.Open();
    }

    protected override void Update()
    {
        base.Update();

        if (!IsInTransition)
        {
            if (Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
            {
                ClickClose();
            }
            // Cleared only outside transitions, so the guard lasts at least until any open or
            // close transition finishes.
            if ( _justReturnedFromEmail )
            {
                _justReturnedFromEmail = false;
            }
        }
    }

    private void ClickFacebook()
    {
        if ( !IsBusy && !_justReturnedFromEmail && GUIHelper.CheckInternetAvailability())
        {
            _isBusy = true;

            // Title and message are written into the shared post command before it runs. The
            // message gets an empty link here, and the Facebook app URL goes into Link instead.
            SellariaFacebookWrapper.FB_Command_PostScore.Title = GameManager.GetHighScoreMessageTitle( GameManager.CurrentMinigame, 
                                                                GameData.Instance.CurrentRunData.TotalScore );

		    SellariaFacebookWrapper.FB_Command_PostScore.Message = GameManager.GetHighScoreMessage( GameManager.CurrentMinigame, 
		                                        GameData.Instance.CurrentRunData.TotalScore, GameManager.SelectedDifficulty, "" );
            SellariaFacebookWrapper.FB_Command_PostScore.Link = AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.AndroidAppUrlFacebook;

            // Runs as a coroutine on this popup and is passed _socialCommandComplete, which wraps
            // SocialCommandComplete and clears the busy flag when called.
            StartCoroutine( SellariaFacebookWrapper.CommandPostScore.Execute( _socialCommandComplete ) );
        }
    }
    
    private void ClickEmail()
    {
        // Email neither checks _justReturnedFromEmail nor raises the busy flag. The composer opens
        // with no recipients and a plain-text body that includes the email app URL.
        if ( !IsBusy && GUIHelper.CheckInternetAvailability())
        {
            bool validEmail = false;
            string appUrl = "";
            appUrl = AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.AndroidAppUrlEmail;
            validEmail = true;

            if ( validEmail )
            {
	            EtceteraAndroid.showEmailComposer( 
                                            string.Empty   // email recipients
 			                                , GameManager.GetHighScoreMessageTitle( GameManager.CurrentMinigame, 
			                                    GameData.Instance.CurrentRunData.TotalScore )	       // email subject
			                                , GameManager.GetHighScoreMessage( GameManager.CurrentMinigame, 
				                                    GameData.Instance.CurrentRunData.TotalScore, 
				                                    GameManager.SelectedDifficulty, appUrl )		    // email body
			                                , false                                                     // isHTML
			                                );
            
            }
            else
            {
                 PopupMenu.ShowPopup( SellariaLocalization.Instance.GetValue( "Popup_InvalidEmailTitle" ), SellariaLocalization.Instance.GetValue( "Popup_InvalidEmail" ) );
                 Dispose( false );
            }
            
            _justReturnedFromEmail = true;
        }
    }
    
    private void ClickTwitter()
    {        
        if ( !IsBusy && !_justReturnedFromEmail && GUIHelper.CheckInternetAvailability())
        {
            _isBusy = true;
			
            string twitterUrl = "";
            twitterUrl = AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.AndroidAppUrlTwitter;
            // With a tweet sheet the message is posted directly. Otherwise it appears in a
            // two-button EnterTextPopup, where "Send" and "Cancel" are used as localization keys.
            if ( ManagerSingleton<SellariaTwitterWrapper>.Instance.CanUseTweetSheet() )
            {
                ManagerSingleton<SellariaTwitterWrapper>.Instance.PostStatusUpdate( 
                            GameManager.GetHighScoreMessage( GameManager.CurrentMinigame, 
                                    GameData.Instance.CurrentRunData.TotalScore,
                                    GameManager.SelectedDifficulty, twitterUrl ), 
                            _twitterCommandComplete );
            }
            else
            {
                EnterTextPopup.ShowPopup("Twitter", 
                                        GameManager.GetHighScoreMessage( GameManager.CurrentMinigame, 
                                                GameData.Instance.CurrentRunData.TotalScore,
                                                GameManager.SelectedDifficulty, twitterUrl), 
                                        "Send", "Cancel",
                                        _twitterSendTextCallback);
            }
        }
    }
    
    /// <summary>
    /// text is whatever EnterTextPopup's content label holds when a button is pressed. Cancel or a
    /// missing connection clears the busy flag here, since no completion callback will arrive.
    /// </summary>
    public static void TwitterSendTextCallback( bool isYes, string text )
    {
        if (isYes && GUIHelper.CheckInternetAvailability())
        {
            if ( GUIHelper.CheckInternetAvailability() )
            {
                ManagerSingleton<SellariaTwitterWrapper>.Instance.PostStatusUpdate( text, _twitterCommandComplete );
            }
            else
            {
                _isBusy = false;
            }
        }
        else
        {
            _isBusy = false;
        }
    }

    private void ClickClose()
    {
        if ( !IsBusy && !_justReturnedFromEmail )
        {
            Dispose(false);
        }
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
        // While busy, the dialog stays open and its listeners are kept, so a close attempt has to
        // be repeated after the post completes.
        if (!IsBusy)
        {
            if (_clickEvent != null)
            {
                _clickEvent();
            }
            _clickEvent = null;

            Close();
        }
    }
        
    public static void SocialCommandComplete()
    {
        Debug.Log ( "SocialCommandComplete!\n" );
        _isBusy = false;
    }
    
    /// <summary>
    /// Clears the busy flag whatever success and error report.
    /// </summary>
    public static void TwitterCommandComplete( bool success, string error )
    {
        Debug.Log ( "TwitterCommandComplete!\n" );
        _isBusy = false;
    }

	public static void CloseInvalidEmailPopupDelegate( bool isYes )
	{
	}
}
