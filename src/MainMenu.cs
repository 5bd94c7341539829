/*
 * Runs the main menu: it spawns the selected character, plays the menu music, asks once about push
 * notifications, and turns each button press into a scene load, a web page, the referral store or
 * Game Center. Handlers first check IsBusy, which combines the local flag with scene loading, an
 * open web view, the open store, a running web-page timer and GUIHelper's state. Most handlers
 * then set the flag so a second tap does nothing. Update does nothing while the game is paused or
 * the pre-game interstitial is unfinished, and AdRoutine, started from Start, shows that
 * interstitial before the banner.
 */
using System;
using UnityEngine;
using System.Collections;

public class MainMenu : UIWindow
{
    /// <summary>
    /// Seconds that IsBusy stays true after a web page or the Game Center screen is opened;
    /// _webPageBusyTimer counts it down.
    /// </summary>
    private const float kTimeToDeactivateButtonsAfterWebpageClicked = 1f;
    /// <summary>
    /// Wait before LaunchDelayedAction runs its action.
    /// </summary>
    private const float kf_SecondsBeforeDelayedAction = 0.3f;

    #region Inspector variables

    /// <summary>
    /// Update ignores all input until this ad's IsDone is true; AdRoutine decides whether it is
    /// shown.
    /// </summary>
    public BurstlyInterstitial BurstlyPreGameAd;
    public CyteraBanner CyteraBanner;

    public LittleCard LittleCard;

    /// <summary>
    /// The selected character's Animator object is cloned under this at zero local offset, no
    /// rotation and unit scale.
    /// </summary>
    public Transform CharacterParent;

    /// <summary>
    /// Inspector entry that pairs a character with the Animator whose object is cloned when that
    /// character is selected.
    /// </summary>
    [Serializable]
    public class CharacterType
    {
        public GameManager.Characters Character;
        public Animator Animator;
    }

    /// <summary>
    /// Awake takes the first entry whose character matches; later duplicates are ignored.
    /// </summary>
    public System.Collections.Generic.List<CharacterType> Characters;

    public Transform ShopNewRibbon;
    public Transform ScareCardNewRibbon;
    /// <summary>
    /// Hidden in Start, after authentication is requested.
    /// </summary>
    public GameObject GameCenterButton;
    #endregion

    #region Private variables
    /// <summary>
    /// Stopped in Awake and Open, and reset when a web page or Game Center opens; IsBusy stays true
    /// until IsDone reports it finished.
    /// </summary>
    private Timer _webPageBusyTimer = new Timer(kTimeToDeactivateButtonsAfterWebpageClicked);
    /// <summary>
    /// True from the moment the store is requested until OnShowReferralStore(false) or the
    /// application resumes.
    /// </summary>
    private bool _cyteraStoreOpen = false;
    /// <summary>
    /// Audio pause state saved just before the store opens and restored when it closes.
    /// </summary>
    private bool _originalAudioManagerPauseState;
    /// <summary>
    /// Local part of IsBusy; writing IsBusy changes only this.
    /// </summary>
    private bool _isBusy = false;
    /// <summary>
    /// Covers the screen while the store is opening; hidden when the store reports it closed.
    /// </summary>
    public GameObject inputBlocker;
    #endregion

    private enum DelayedActions
    {
        MoreCytera,
        MoreMonsters,
        Count
    }

    /// <summary>
    /// Static, so the first-boot reload in Update happens once per run of the app and not again
    /// after this scene reloads.
    /// </summary>
    private static bool firstTimeUpdate = true;

    /// <summary>
    /// Audio group played once by the next Update that gets past the pause and interstitial checks,
    /// then cleared to empty.
    /// </summary>
    public static string voToPlay = string.Empty;

	/// <summary>
	/// When an update check is needed, stores the next and loading scene names for the download
	/// scene, loads it and returns true; otherwise loads nothing and returns false so the caller
	/// loads its own scene.
	/// </summary>
	public static bool OpenDownloadSceneIfNeeded(string nextScene, string loadingScene)
	{
		if (ManagerSingleton<AmpsGameManager>.Instance.IsCheckForUpdateNeeded)
		{
			DownloadingScreen.sNextSceneName = nextScene;
			DownloadingScreen.sNextLoadingSceneName = loadingScene;
			DownloadingScreen.CheckForUpdateOnly = true;
			DownloadingScreen.NotifyOnNetworkDown = false;
			GameFlowManager.LoadScene("DownloadScene", loadingScene);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Reading combines all blocking conditions, but writing sets only _isBusy, so after IsBusy =
	/// false it can still read true while a scene loads, a web view is up or the timer runs.
	/// </summary>
	bool IsBusy
	{
		get { return (_isBusy || GameFlowManager.IsLoading() || ManagerSingleton<WebManager>.Instance.IsActive() || _cyteraStoreOpen || !_webPageBusyTimer.IsDone() || GUIHelper.IsActive); }
		set { _isBusy = value; }
	}


	protected void Awake()
    {
        QualityManager.Instantiate();
        CrittersismPlugin.Instance.Init();

		UnityService<BundleDownloadManager>.Instance.LoadBundle("Image_Background_Loading", false, null, null, null);// Preload maingame bg
        LittleCard.OnLittleCardClicked += OnLittleCardClicked;

        // With no entry for the selected character, or no Animator in it, no character is shown.
        CharacterType characterType = Characters.Find(x => x.Character == GameManager.SelectedCharacter);
        // Only the Animator's game object is cloned, so the character comes with its whole
        // hierarchy.
        GameObject characterPrefab = characterType != null && characterType.Animator != null ? characterType.Animator.gameObject : null;

		if (characterPrefab != null)
		{
			GameObject characterObject = Instantiate(characterPrefab) as GameObject;

			characterObject.transform.parent = CharacterParent;
			characterObject.transform.localPosition = Vector3.zero;
			characterObject.transform.localRotation = Quaternion.identity;
			characterObject.transform.localScale = Vector3.one;

			characterObject.AddComponent<IdleBreakController>();
		}

		_webPageBusyTimer.Stop();

        // Each ribbon shows only while player data flags a new power-up or scare card.
        ShopNewRibbon.gameObject.SetActive(GameData.Instance.CurrentPlayerData.HasNewPowerUpUnlocked);
        ScareCardNewRibbon.gameObject.SetActive(GameData.Instance.CurrentPlayerData.HasNewScareCardUnlocked);
    }


    protected override void Start()
    {
		base.Start();

        // On the first start for a matching device model before the first-boot key exists, the
        // main camera is switched off and no music starts; Update then saves the key and reloads
        // this scene, whose Start plays the music.
        if(firstTimeUpdate && SystemInfo.deviceModel.ToLower().Contains("samsung") && !PlayerPrefs.HasKey("isFirstBoot"))
        {
            if (Camera.main != null)
                Camera.main.enabled = false;
        }
        else
        {
            ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Menu.MU_MonsU_MainMenu", true, false);
        }

        // New preferences start with the prompt not shown, so Update will ask; existing ones
        // reapply the answer already given.
        if (GameData.Instance.Preferences == null)
        {
            GameData.Instance.Preferences = new GameData.PlayerPreferences();
            GameData.Instance.Preferences.RateMeAlreadyShowed = false;
            GameData.Instance.Preferences.PushNotificationPromptAlreadyShown = false;
            GameData.Instance.Preferences.ArePushNotificationsEnabled = false;
        }
        else
        {
            if (GameData.Instance.Preferences.PushNotificationPromptAlreadyShown)
            {
                if (GameData.Instance.Preferences.ArePushNotificationsEnabled)
                {
                    UrbanAirshipWrapper.EnablePushNotification();
                }
                else
                {
                    UrbanAirshipWrapper.DisablePushNotification();
                }
            }
        }

		UnityService<GameCenterService>.Instance.AuthenticatePlayer();
		AnalyticsEvent.SendAdAction("Main_Button", "More_Cytera", "Impression");
        GameCenterButton.SetActive(false);

        // set the busy true while web page is being shown
        ManagerSingleton<WebManager>.Instance.OnShowWebPage += this.OnShowWebPage;

		// Show Ads if it's configured to be shown
		this.StartCoroutine(this.AdRoutine());
    }

    /// <summary>
    /// WebManager callback: the local flag follows the page, so closing the page clears _isBusy.
    /// </summary>
    private void OnShowWebPage(bool show)
    {
        _isBusy = show;
    }
    
    /// <summary>
    /// Removes the handler so the WebManager event keeps no reference to a destroyed menu.
    /// </summary>
    private void OnDestroy()
    {
        ManagerSingleton<WebManager>.Instance.OnShowWebPage -= this.OnShowWebPage;
    }

    /// <summary>
    /// Clears only the local flag and stops the timer; the other IsBusy conditions stay as they
    /// are.
    /// </summary>
    public override void Open()
	{
		base.Open();
		IsBusy = false;
		_webPageBusyTimer.Stop();
	}
	
    /// <summary>
    /// Notifications are enabled only when the pressed button's text equals the localized OK label;
    /// any other button disables them, and the choice is saved.
    /// </summary>
    void OnAllowPushNotificationAnswered(string buttonText)
    {
        Debug.Log("OnAllowPushNotificationAnswered: " + buttonText);

        //Remove remaining event, subscribed in Update.
        EtceteraAndroidManager.alertButtonClickedEvent -= OnAllowPushNotificationAnswered;
        EtceteraAndroidManager.promptCancelledEvent -= OnAllowPushNotificationCancelled;

        bool hasBeenBakedInLanguage;
        string okLabel = SellariaLocalization.Instance.GetValue("Popup_ButtonOk",out hasBeenBakedInLanguage);

        GameData.Instance.Preferences.ArePushNotificationsEnabled = (buttonText == okLabel);

        if (GameData.Instance.Preferences.ArePushNotificationsEnabled)
        {
            UrbanAirshipWrapper.EnablePushNotification();
        }
        else
        {
            UrbanAirshipWrapper.DisablePushNotification();
        }

        GameData.Save();
    }

    /// <summary>
    /// Cancelling the prompt counts as a refusal and is saved the same way.
    /// </summary>
    void OnAllowPushNotificationCancelled()
    {
        Debug.Log("OnAllowPushNotificationCancelled");

        EtceteraAndroidManager.alertButtonClickedEvent -= OnAllowPushNotificationAnswered;
        EtceteraAndroidManager.promptCancelledEvent -= OnAllowPushNotificationCancelled;

        GameData.Instance.Preferences.ArePushNotificationsEnabled = false;
        UrbanAirshipWrapper.DisablePushNotification();

        GameData.Save();
    }

    protected override void Update()
    {
        base.Update();

        // Returning here and on the next check also skips the timer update, so the web-page block
        // does not count down while paused or during the interstitial.
        if (GameFlowManager.IsPaused())
        {
            return;
        }

        if (!BurstlyPreGameAd.IsDone) // Don't do anything w/ user interaction till Pre-game interstitial is done
        {
            return;
        }

        _webPageBusyTimer.Update(Time.deltaTime);

        if (firstTimeUpdate)
        {
			firstTimeUpdate = false;

            // The key is saved before the reload, so the reloaded menu plays music in Start and
            // this branch does not repeat.
            if (SystemInfo.deviceModel.ToLower().Contains("samsung") && !PlayerPrefs.HasKey("isFirstBoot"))
            {
                Debug.Log(SystemInfo.deviceModel);
                Debug.Log("MainMenu.Update - firstTimeUpdate && isFirstBoot");
                PlayerPrefs.SetInt("isFirstBoot", 0);
                GameFlowManager.LoadScene("MainMenu", "LoadingScreen_Black");
            }
        }

        // Marked shown before the alert opens so later frames don't open it again; it reaches disk
        // only when an answer or cancel handler saves.
        if (!GameData.Instance.Preferences.PushNotificationPromptAlreadyShown && !IsBusy)
        {
            GameData.Instance.Preferences.PushNotificationPromptAlreadyShown = true;

            EtceteraAndroidManager.alertButtonClickedEvent += OnAllowPushNotificationAnswered;
            EtceteraAndroidManager.promptCancelledEvent += OnAllowPushNotificationCancelled;
            bool hasBeenBakedInLanguage;
            string pushNotificationPromptTitle = SellariaLocalization.Instance.GetValue("PushNotificationPromptTitle",out hasBeenBakedInLanguage);
            string pushNotificationPromptMessage = SellariaLocalization.Instance.GetValue("PushNotificationPromptMessage",out hasBeenBakedInLanguage);
            string okLabel = SellariaLocalization.Instance.GetValue("Popup_ButtonOk", out hasBeenBakedInLanguage);
            string cancelLabel = SellariaLocalization.Instance.GetValue("PopupButton_DontAllow", out hasBeenBakedInLanguage);
            EtceteraAndroid.showAlert(pushNotificationPromptTitle, pushNotificationPromptMessage, okLabel, cancelLabel);
        }

        // Escape opens the exit popup and leaves IsBusy set until ConfirmExit receives a no.
        if (!IsBusy && Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive()) //Exit game button. AKA back button in android.
        {
            IsBusy = true;

            PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("MainMenu_ExitTitle"), SellariaLocalization.Instance.GetValue("MainMenu_ExitMsg"), ConfirmExit);
        }

        if (voToPlay != string.Empty) //Plays a sound.
        {
            if (!IsBusy && Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
            {
                IsBusy = true;

                PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("MainMenu_ExitTitle"), SellariaLocalization.Instance.GetValue("MainMenu_ExitMsg"), ConfirmExit);
            }

            // The sound plays whether or not the menu is busy; only the popup above depends on
            // IsBusy.
            ManagerSingleton<AudioManager>.Instance.GetAudioGroup(voToPlay).PlayOneShot();
            voToPlay = string.Empty;

        }
    }
    
    /// <summary>
    /// When an update check is pending, the player goes to the download scene first, which then
    /// moves on to this scene.
    /// </summary>
    private void StartNextSceneToPlay(string scene, string loadingScene)
    {
		if (OpenDownloadSceneIfNeeded(scene, loadingScene))
		{
			return;
		}

		GameFlowManager.LoadScene(scene, loadingScene);
	}	
	
    private void Play()
    {
        if (IsBusy) return;
        // Set before the scene load starts so repeated taps are ignored; GameFlowManager.IsLoading
        // then also keeps IsBusy true.
        IsBusy = true;

        HideBanners();  //Banners are not served yet, but when it will be the case, hide them.

        StartNextSceneToPlay("GameSelection",  "LoadingScreen_Black");
    }
    
    void OnApplicationPause(bool pause)
    {
        // Returning to the app clears both flags, so the menu does not stay locked after the
        // store.
        if (_cyteraStoreOpen && !pause)  //If player fling game in the IAD, restor normal state after this point.
        {
            _cyteraStoreOpen = false;
            IsBusy = false;           
        }
    }

    /// <summary>
    /// Yes quits the application; no unlocks the menu that the Escape handler locked.
    /// </summary>
    private void ConfirmExit(bool isYes)
    {
        if (isYes)
        {
            Application.Quit();
        }
        else
        {
            IsBusy = false;
        }
    }
    
    private void HideBanners()
    {
    }

    // All button press handlers
    private void OnSettingsClicked()
    {
        if (IsBusy) return;
        IsBusy = true;
        HideBanners();
        GameFlowManager.LoadScene("Settings", "LoadingScreen_Black");
    }
    
    void OnClickMoreMonsters()
    {
        if (IsBusy)
        {
            return;
        }

		// Without internet the tap does nothing and the menu stays usable.
		if (!GUIHelper.CheckInternetAvailability())
		{
			return;
		}


        if (Debug.isDebugBuild)
        {
            Debug.Log("More monsters");
        }
        // Only the local flag is set here; the delayed action later also resets the web-page
        // timer.
        _isBusy = true;

        StartCoroutine(LaunchDelayedAction(kf_SecondsBeforeDelayedAction, DelayedActions.MoreMonsters));
    }
    
    /// <summary>
    /// The action waits kf_SecondsBeforeDelayedAction (0.3 s) before it runs. MoreCytera pauses
    /// audio and keeps the earlier pause state so it can be restored later.
    /// </summary>
    private IEnumerator LaunchDelayedAction(float seconds, DelayedActions action)
    {
        yield return new WaitForSeconds(seconds);

        switch(action)
        {
            case DelayedActions.MoreCytera:
                ReferralStorePlugin.Instance.OpenMoreGamesWindow(OnShowReferralStore);
                _originalAudioManagerPauseState = ManagerSingleton<AudioManager>.Instance.IsPaused;
                ManagerSingleton<AudioManager>.Instance.PauseAudioManager(true);
                break;
            case DelayedActions.MoreMonsters:
                string monstersUrl =  "http://cdn.example/monstersu/more-monsters/mu_goo_us.html";
                // Languages other than English get the second address.
                if (SellariaLocalization.Instance.CurrentLanguage != "English")
                {
                    monstersUrl =  "http://cdn.example/monstersu/more-monsters/mu_goo_world.html";
                }

                AnalyticsEvent.showWebPage("Customer Support",monstersUrl);
                // Keeps IsBusy true for one second after the page is asked to open.
                _webPageBusyTimer.Reset();
                break;
        }
    }

    /// <summary>
    /// Store callback: both busy flags follow the shown state; on close it also hides the input
    /// blocker and restores the saved audio pause state.
    /// </summary>
    private void OnShowReferralStore(bool shown)
    {
        Debug.Log(string.Format("ShowReferralStore {0}\n", shown));
        _cyteraStoreOpen = shown;
	    IsBusy = shown;

        if (!shown)
        {
            inputBlocker.SetActive(false);
        	ManagerSingleton<AudioManager>.Instance.PauseAudioManager( _originalAudioManagerPauseState );
        }
    }

    public void OnClickMoreCytera()// Tag as used by button in scene
    {
        if(IsBusy)
        {
            return;
        }

        // The store flag, busy flag and input blocker are set at once so nothing else reacts
        // during the 0.3 s wait before the store opens.
        if (GUIHelper.CheckInternetAvailability())
        {
            // The store plugin tends to screw up IAD dimensions, so just wait a moment before showing this thing!
            _cyteraStoreOpen = true;
            IsBusy = true;

            inputBlocker.SetActive(true);
            StartCoroutine(LaunchDelayedAction(kf_SecondsBeforeDelayedAction, DelayedActions.MoreCytera));
        }
    }
    
    private void OnClickGameCenter()
    {
        // The busy flag is not set here; resetting the timer blocks the buttons for one second
        // instead.
        if (IsBusy) return;
		AnalyticsEvent.SendNavigationOption("Game Center", "Main Menu", "Game Center", string.Empty);
        UnityService<GameCenterService>.Instance.ShowAchievementsScreen();
        _webPageBusyTimer.Reset();
    }

    private void OnLittleCardClicked(LittleCard littleCard)
    {
        if (IsBusy) return;
        // The flag is left set because the scene changes; scene loading also keeps IsBusy true in
        // the meantime.
        IsBusy = true;

        //LastSceneName is used for backbutton on CharacterSelection. We want to go back from here and not main menu.
        CharacterSelection.LastSceneName = "MainMenu";
        GameFlowManager.LoadScene("CharacterSelect", "LoadingScreen_Black");
    }

    private void OnClickShop()
    {
        if (IsBusy) return;
        // Same pattern as the other scene buttons: check, mark busy, load.
        IsBusy = true;

        GameFlowManager.LoadScene("Store", "LoadingScreen_Black");
    }

    private void OnClickScareCards()
    {
        if (IsBusy) return;
        IsBusy = true;

        //LastSceneName is used for backbutton on ScareCardsSelection. We want to go back from here and not main menu.
        ScareCardsSelection.LastSceneName = "MainMenu";
        GameFlowManager.LoadScene("ScareCards", "LoadingScreen_Black");
    }


	/// <summary>
	/// Shows the pre-game interstitial only when it is enabled and its show count is still zero,
	/// muting audio through VolumeFactorForAd while it plays. The second callback raises the count
	/// and restores the volume, so the ad is not shown again while the count stays above zero.
	/// </summary>
	IEnumerator AdRoutine()
	{
		// Prefer the Burstly to show the pre-Main menu interstitial
		if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyPreGameInterstitialEnabled &&
			AdsManager.Instance.BurstlyPreGameInterstitialShowCount == 0)
		{
			this.BurstlyPreGameAd.ShowAd(() => { ManagerSingleton<AudioManager>.Instance.VolumeFactorForAd = 0; },
										 () => { 
												 AdsManager.Instance.BurstlyPreGameInterstitialShowCount++;
												 ManagerSingleton<AudioManager>.Instance.VolumeFactorForAd = 1f;
											   });
			// Waits a frame at a time until the ad is done, so the banner below is shown only
			// afterwards.
			while(this.BurstlyPreGameAd.IsDone == false)
			{
				yield return null;
			}
		}

		// show Cytera banner if enabled
		if (this.CyteraBanner != null && 
			AssetBundleJSONDataLoader<AdManager_Data>.Instance.CyteraBannerEnabled)
		{
			// show Cytera's ad
			this.CyteraBanner.Show();
		}
	}
}
