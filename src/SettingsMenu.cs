/*
 * Runs the settings window: sliders and switches edit a working copy of the game settings, and
 * every change is pushed to the settings manager and applied at once. Other buttons toggle
 * Facebook and Twitter login, open the about scene or a web page, and leave the menu. Awake loads
 * the working copy from the manager and snapshots it. After that, input flows through the On
 * handlers into Apply. One IsBusy gate blocks the back, social, info and page buttons; it is fed
 * by a pending social login, a short timer after a web page opens, and two external activity
 * flags. The sliders are not gated.
 */
using UnityEngine;

public class SettingsMenu : UIWindow
{
    private const float kTimeToDeactivateButtonsAfterWebpageClicked = 1.0f; // If the buttons on the settings menu are deactivated for more than 1 second, we believe the webpage must have failed to respond, so we'll respond the button click to not have the user being stuck wiaitng for something that will never happen.

    public UISlider SliderMusic;
    public UISlider SliderSound;
    public UISlider SliderSubtitles;
    public UISlider SliderAccelerometerEnable;
    public UISlider SliderAccelerometerSensitivity;

    public string SliderDownSoundPath;
    public string SliderUpSoundPath;
    public string SliderSlideSoundPath;
    /// <summary>
    /// Snapshot taken by SetStartValues, used by Revert as the values to restore; _currentSettings
    /// below is the working copy that every slider edits and Apply pushes.
    /// </summary>
    private GameSettings _startSettings;
    private GameSettings _currentSettings;

    [SerializeField]
    GameObject _facebookLoggedInButtonVisuals;

    [SerializeField]
    GameObject _facebookLoggedOutButtonVisuals;

    [SerializeField]
    GameObject _twitterLoggedInButtonVisuals;

    [SerializeField]
    GameObject _twitterLoggedOutButtonVisuals;

    [SerializeField]
    bool _isInGame;

    /// <summary>
    /// Set while a Facebook or Twitter login is in flight and cleared by its completion callback or
    /// by Open.
    /// </summary>
    bool _isBusy;
    /// <summary>
    /// Completion delegates are built once in Awake and handed to each login call.
    /// </summary>
    SellariaFacebookWrapper.ExecutionCompleteDelegate _socialCommandComplete;
    SellariaTwitterWrapper.TwitterDelegate _twitterCommandComplete;

    AudioNode _sliderDownSoundNode;
    AudioNode _sliderUpSoundNode;
    AudioNode _sliderSlideSoundNode;
    Timer _webPageBusyTimer = new Timer( kTimeToDeactivateButtonsAfterWebpageClicked );

    /// <summary>
    /// Any one of the four conditions blocks input. For example, a web page opened half a second
    /// ago keeps the timer running, so back and the social buttons do nothing yet.
    /// </summary>
    bool IsBusy { get { return _isBusy || !_webPageBusyTimer.IsDone() || GUIHelper.IsActive || ManagerSingleton<WebManager>.Instance.IsActive(); } }

    void Awake()
    {
        _socialCommandComplete = FacebookCommandComplete;
        _twitterCommandComplete = TwitterCommandComplete;

        DebugTools.Assert( _facebookLoggedInButtonVisuals != null, string.Format( "SettingsMenu {0} has no _facebookLoggedInButtonVisuals\n", DebugTools.GetHierarchy( gameObject ) ) );
        DebugTools.Assert( _facebookLoggedOutButtonVisuals != null, string.Format( "SettingsMenu {0} has no _facebookLoggedOutButtonVisuals\n", DebugTools.GetHierarchy( gameObject ) ) );
        DebugTools.Assert( _twitterLoggedInButtonVisuals != null, string.Format( "SettingsMenu {0} has no _twitterLoggedInButtonVisuals\n", DebugTools.GetHierarchy( gameObject ) ) );
        DebugTools.Assert( _twitterLoggedOutButtonVisuals != null, string.Format( "SettingsMenu {0} has no _twitterLoggedOutButtonVisuals\n", DebugTools.GetHierarchy( gameObject ) ) );

        _sliderDownSoundNode = ManagerSingleton<AudioManager>.Instance.GetAudioNode(SliderDownSoundPath);
        _sliderUpSoundNode = ManagerSingleton<AudioManager>.Instance.GetAudioNode(SliderUpSoundPath);
        _sliderSlideSoundNode = ManagerSingleton<AudioManager>.Instance.GetAudioNode(SliderSlideSoundPath);

        // UpdateInterfaceValues must run first: it fills _currentSettings from the manager, and
        // SetStartValues clones that field, which would still be null if the order were swapped.
        UpdateInterfaceValues();
        SetStartValues();

        // Stopping the timer here lets IsBusy read it as finished on first open; only the web-page
        // handlers restart it.
        _webPageBusyTimer.Stop();
    }

    protected override void Start()
    {
        base.Start();

        if (!_isInGame)
            ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Menu.MU_MonsU_MainMenu", true, false);

        ///Interstitial ad during the menus
        if ( AssetBundleJSONDataLoader<AdManager_Data>.Instance.IAdMenuBannerEnabled )
        {
            ManagerSingletonPlugins<SellariaIADManager>.Instance.ShowInterstitial();
        }
    }

    public override void Open()
    {
        base.Open();

        // A login started during a previous opening may never report back, so each open clears the
        // flag to keep the buttons usable.
        _isBusy = false;
    }

    protected override void Update()
    {
        base.Update();

        if( Input.GetKeyUp( KeyCode.Escape ) )
        {
            // Escape takes the same path as the back button, so it is also ignored while busy.
            OnBackClicked();
        }

        _webPageBusyTimer.Update( Time.deltaTime );
    }

    void OnBackClicked()
    {
        if( IsBusy )
        {
            return;
        }

        // Settings are committed before leaving, whichever way back leads.
        Apply();

        if( _isInGame )
        {
            Close();
            GameUIManager.Instance.ShowWindow( "PauseMenu" );
        }
        else
        {
            // Flags the web manager before the scene load starts.
            ManagerSingleton<WebManager>.Instance.IsLoadingScene = true;
            GameFlowManager.LoadScene( "MainMenu", "LoadingScreen_Black" );
        }
    }

    void OnResetClicked()
    {
        // Only the two volumes return to full; subtitles and accelerometer values stay as they
        // are. UpdateInterfaceValues then reloads from the manager so the sliders move to match.
        _currentSettings.MusicVolume = 1.0f;
        _currentSettings.SFXVolume = 1.0f;

        Apply();
        UpdateInterfaceValues();
    }
    
    void OnResetPopupResult( bool mustReset )
    {
        if( mustReset )
        {
            ManagerSingleton<SettingsManager>.Instance.ResetGameSettings( false, true );
            UpdateInterfaceValues();
            // The snapshot is retaken so that a later Revert restores the reset values rather than
            // those from before the reset.
            SetStartValues();
        }
    }

    void OnMusicSliderChanged( float value )
    {
        // The slide sound plays on every value change, and each change is applied immediately
        // instead of waiting for release.
        _sliderSlideSoundNode.Play();

        _currentSettings.MusicVolume = value;
        Apply();
    }

    void OnMusicSliderPressed()
    {
        _sliderDownSoundNode.Play();
    }

    void OnMusicSliderRelease()
    {
        _sliderUpSoundNode.Play();
    }

    void OnSubSwithChanged( float value )
    {
        // Switches report a float; only values above 0.5 count as on, so exactly 0.5 reads as off.
        _currentSettings.EnableSubtitles = value > 0.5f;
        Apply();
    }

    void OnSoundSliderChanged( float value )
    {
        _sliderSlideSoundNode.Play();

        _currentSettings.SFXVolume = value;
        Apply();
    }

    void OnSoundSliderPressed()
    {
        _sliderDownSoundNode.Play();
    }

    void OnSoundSliderRelease()
    {
        _sliderUpSoundNode.Play();
    }

    void OnAccSwitchChanged( float val )
    {
        _currentSettings.UseAccelerometer  = val > 0.5f;
        Apply();
    }

    void OnAccSliderChanged( float value )
    {
        _currentSettings.AccelerometerSensitivity = value;      
        Apply();
    }

    void SetStartValues()
    {
        _startSettings = (GameSettings)_currentSettings.Clone();
    }

    void UpdateInterfaceValues()
    {
        // Reloads the working copy from the manager, then writes it to the widgets; booleans
        // become 1 or 0 so the switch sliders sit at an end.
        _currentSettings = (GameSettings)ManagerSingleton<SettingsManager>.Instance.GameSettings.Clone();

        SliderMusic.sliderValue                = _currentSettings.MusicVolume;
        SliderSound.sliderValue                = _currentSettings.SFXVolume;
        SliderSubtitles.sliderValue              = _currentSettings.EnableSubtitles ? 1.0f : 0.0f;
        SliderAccelerometerEnable.sliderValue    = _currentSettings.UseAccelerometer ? 1.0f : 0.0f;
        SliderAccelerometerSensitivity.sliderValue = _currentSettings.AccelerometerSensitivity;

        UpdateFacebookButtonVisuals();
        UpdateTwitterButtonVisuals();
    }

    void Apply()
    {
        // The manager receives a fresh clone rather than the working copy itself, and
        // ApplyGameSettings then acts on it.
        ManagerSingleton<SettingsManager>.Instance.GameSettings = (GameSettings)_currentSettings.Clone();
        ManagerSingleton<SettingsManager>.Instance.ApplyGameSettings( true );
    }

    void Revert()
    {
        // The restored copy is applied first, as UpdateInterfaceValues reloads _currentSettings
        // from the manager.
        _currentSettings = (GameSettings)_startSettings.Clone();
        Apply();
        UpdateInterfaceValues();
    }

    public void OnFacebookClick()
    {
        if( IsBusy )
        {
            return;
        }

        if( GUIHelper.CheckInternetAvailability() )
        {
            // When logged in, a tap logs out and refreshes the icons at once. Otherwise the login
            // runs as a coroutine on this object, and _isBusy holds the other buttons until
            // FacebookCommandComplete clears it.
            if( SellariaFacebookWrapper.isSessionValid() )
            {
                SellariaFacebookWrapper.Logout();
                UpdateFacebookButtonVisuals();
            }
            else
            {
                // Unity stops coroutines started here if this object is deactivated, in which case
                // the completion callback is not reached and only Open clears _isBusy.
                StartCoroutine( SellariaFacebookWrapper.CommandLoginAndAuthorizePublish.Execute( _socialCommandComplete ) );
                _isBusy = true;
            }
        }
    }

    public void OnTwitterClick()
    {
        if( IsBusy )
        {
            return;
        }

        if( GUIHelper.CheckInternetAvailability() )
        {
            // Follows the same logout-now or login-and-wait pattern as the Facebook button, with
            // TwitterCommandComplete ending the wait.
            if( ManagerSingleton<SellariaTwitterWrapper>.Instance.IsLoggedIn() )
            {
                ManagerSingleton<SellariaTwitterWrapper>.Instance.Logout();
                UpdateTwitterButtonVisuals();
            }
            else
            {
                ManagerSingleton<SellariaTwitterWrapper>.Instance.Login( _twitterCommandComplete );
                _isBusy = true;
            }
        }
    }

    public void FacebookCommandComplete()
    {
        Debug.Log( "FacebookCommandComplete\n" );
        UpdateFacebookButtonVisuals();
        _isBusy = false;
    }

    public void UpdateFacebookButtonVisuals()
    {
        bool isLoggedIn = SellariaFacebookWrapper.isSessionValid();
        // Exactly one of the two visuals is active, chosen from the live session state rather than
        // from any cached flag.
        _facebookLoggedInButtonVisuals.SetActive( isLoggedIn );
        _facebookLoggedOutButtonVisuals.SetActive( !isLoggedIn );
    }

    public void TwitterCommandComplete( bool success, string error )
    {
        Debug.Log( "TwitterCommandComplete\n" );
        // success and error are not read; the icons are refreshed from IsLoggedIn, so a failed
        // login simply leaves the logged-out visuals showing.
        UpdateTwitterButtonVisuals();   
        _isBusy = false;
    }

    public void UpdateTwitterButtonVisuals()
    {
        bool isLoggedIn = ManagerSingleton<SellariaTwitterWrapper>.Instance.IsLoggedIn();
        _twitterLoggedInButtonVisuals.SetActive( isLoggedIn );
        _twitterLoggedOutButtonVisuals.SetActive( !isLoggedIn );
    }

    public void OnInfoClicked()
    {
        if( IsBusy )
        {
            return;
        }

        GameFlowManager.LoadScene( "About", "LoadingScreen_Black" );
    }

    public void OnClickPrivavy()
    {
        if( IsBusy )
        {
            return;
        }

        if( !GUIHelper.CheckInternetAvailability() )
        {
            return;
        }

        if(Debug.isDebugBuild)
            Debug.Log ("OnClickPrivavy");

        string url = "http://corporate.company.example/corporate/pp.html";
        AnalyticsEvent.showWebPage( "Customer Support", url );
        // Restarting the timer keeps IsBusy true for kTimeToDeactivateButtonsAfterWebpageClicked
        // seconds after the page request, which blocks double taps while the page opens.
        _webPageBusyTimer.Reset();
    }

    public void OnClickTermsOfUse()
    {
        if( IsBusy )
        {
            return;
        }

        if( !GUIHelper.CheckInternetAvailability() )
        {
            return;
        }

        if(Debug.isDebugBuild)
            Debug.Log ("OnClickTermsOfUse");

        string url = "http://corporate.company.example/corporate/terms-appgen.html";
        AnalyticsEvent.showWebPage( "Customer Support", url );
        // Same one-second lockout as the privacy page.
        _webPageBusyTimer.Reset();
    }
}
