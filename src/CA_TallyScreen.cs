/*
 * Runs the end-of-run tally screen as a timed state machine. Open resets the widgets and enters
 * the first counting state, and each Update drives UpdateState, which counts up the difficulty,
 * coin and time bonuses and the total score through LabelAnimation objects, lights stars and fills
 * the XP bar. It may then flip to the level-up panel, list unlocks and offer a boost or character
 * purchase before settling in FinalResult. SetState runs OnStateEnd for the old state before
 * OnStateStart for the new one and resets the state timer. The navigation buttons share one
 * _isBusy guard, save once through SaveGameData, and then run coroutines that wait on optional
 * interstitials and an end-level image before leaving the screen.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CA_TallyScreen : UIWindow
{
    /// <summary>
    /// Read as the cumulative XP score at the start of the XP count-up; this class only reads it,
    /// so it must hold the pre-run value when the total-score state starts.
    /// </summary>
    public static float            sLastTotalPoints = 0;
    /// <summary>
    /// Shown as the high score when the screen opens, and compared with the run's total score when
    /// the total-score state ends to decide whether a new high score is announced.
    /// </summary>
    public static int sLastHighScore = 0;
    
    // Ad placements
    [SerializeField] private BurstlyInterstitial _burstlyPostGameInterstitial;
    /// <summary>
    /// Optional: every wait loop and ShowELVOFENPromoterAd null-check it, so a scene without this
    /// placement skips the promoter ad.
    /// </summary>
    [SerializeField] private ELVOFENPromoterInterstitial _elvofenPromoterPostGameInterstitial;
    /// <summary>
    /// Optional banner, shown in Open only when the ad config enables it and hidden in Close and
    /// before the end-level image.
    /// </summary>
    [SerializeField] private CyteraBanner _cyteraBanner;
    
    // Object references 
    [SerializeField] private GameObject _nextLevelButton;
    [SerializeField] private GameObject _scorePanel;
    [SerializeField] private GameObject _levelUpPanel;
    [SerializeField] private UILabel _difficultyBonusLabel;
    [SerializeField] private UILabel _timeBonusLabel;
    [SerializeField] private UILabel _coinsLabel;
    [SerializeField] private UILabel _totalScoreLabel;
    [SerializeField] private UILabel _highScoreLabel;
    [SerializeField] private ParticleSystem _highScoreParticleSystem;
    [SerializeField] private GameObject _xpBarObject;
    [SerializeField] private UITweener _xpBarTween;
    [SerializeField] private UISlider _xpBarSlider;
    [SerializeField] private ParticleSystem _xpSparkleParticle;
    [SerializeField] private GameObject _statusBarObject;
    [SerializeField] private UITweener _statusBarTween;
    [SerializeField] private UILabel _statusBarCoinLabel;
    [SerializeField] private UILabel _statusBarSecondChanceLabel;
    [SerializeField] private UILabel _stageLabel;
    [SerializeField] private UILabel _levelLabel;
    [SerializeField] private ParticleSystem _levelUpParticle;
    [SerializeField] private UIButton _flipToLevelUpButton;
    /// <summary>
    /// Filled in order by the Unlocks state: a level-up line, then a boost or second-chance line,
    /// then a next-boost line, so up to three entries are indexed.
    /// </summary>
    [SerializeField] private List<UILabel> _unlockTextLabels;
    /// <summary>
    /// Parallel to _unlockTextLabels: entry i holds the icon for label i, and both are enabled
    /// together.
    /// </summary>
    [SerializeField] private List<UISprite> _unlockIconSprites;
    [SerializeField] private UIButton _replayButton;
    [SerializeField] private UIButton _shareButton;
    [SerializeField] private UIButton _nextButton;
    /// <summary>
    /// SetStartInterfaceValues touches indexes 0 to 2 of this list, _starsGrayed, _starsParticle
    /// and _starsActivated, so each needs at least three entries; UpdateState walks _stars.Count
    /// and indexes _starsTweener and _starsParticle in step.
    /// </summary>
    [SerializeField] private List<UISprite> _stars;
    [SerializeField] private List<UISprite> _starsGrayed;
    [SerializeField] private List<UITweener> _starsTweener;
    [SerializeField] private List<ParticleSystem> _starsParticle;
    [SerializeField] private UILabel _winLabel;
    [SerializeField] private UILabel _failLabel;
    [SerializeField] private GameObject _homeIcon;
    [SerializeField] private GameObject _levelSelectIcon;
    [SerializeField] private UITexture _scareCardUITexture;
    [SerializeField] private Transform _scareCardGotoTransform;
    /// <summary>
    /// Seconds the scare card takes to slide in, and again to slide back.
    /// </summary>
    private const float _kScareCardMoveTime = 1f;
    /// <summary>
    /// Seconds the scare card rests at its destination; with two moves the whole animation lasts 1
    /// + 5 + 1 = 7 seconds.
    /// </summary>
    private const float _kScareCardStayTime = 5f;

    // Animations
    private float _animationDuration = 2;
    /// <summary>
    /// Starts as None on each Open so the first SetState runs no end-of-state action left over from
    /// a previous opening.
    /// </summary>
    private State _currentState;
    /// <summary>
    /// Seconds since the last SetState; every state timeout in UpdateState and the flip progress
    /// are measured against it.
    /// </summary>
    private float _timeSinceLastState;
    /// <summary>
    /// Kept apart from _labelAnimations so the star checks can read the running total; once
    /// finished it is dropped from the list but keeps reporting its final value.
    /// </summary>
    private LabelAnimation TotalScoreAnimation;
    private List<LabelAnimation> _labelAnimations = new List<LabelAnimation>();
    private Vector3 _baseReplayPosition;
    private Vector3 _baseNextPosition;
    /// <summary>
    /// Set when XPCounting ends; a flip back to the score panel then goes to FinalResult instead of
    /// restarting the counts.
    /// </summary>
    private bool _finishedCountingScore;
    /// <summary>
    /// Set when Unlocks ends; a flip to the level-up panel then goes to FinalResult instead of
    /// replaying LevelUp.
    /// </summary>
    private bool _finishedLevelUp;
    /// <summary>
    /// Running cumulative score shown by the XP bar, moving from sLastTotalPoints to the
    /// character's current cumulative score.
    /// </summary>
    private float _currentXPTotalScore;
    /// <summary>
    /// Cumulative score where _currentXPLevel begins; with _nextLevelTotalScore it frames the
    /// slider's fill.
    /// </summary>
    private float _startLevelTotalScore;
    private float _nextLevelTotalScore;
    /// <summary>
    /// Score per second for the XP count-up, chosen so the whole gain takes two seconds.
    /// </summary>
    private float _xpCountSpeed;
    private int _currentXPLevel;
    /// <summary>
    /// Value of _timeSinceLastState when the XP count-up reached its target; the one-second pause
    /// before leaving XPCounting is measured from it.
    /// </summary>
    private float _timeXPBarFinished;
    /// <summary>
    /// -1 means the XP count-up has not finished; any other value means it has and counts seconds
    /// since then.
    /// </summary>
    private float _XPBarTimeSinceFinishCounting;
    /// <summary>
    /// One flag per star so each star pops, with tween, particles and sound, at most once per
    /// opening.
    /// </summary>
    private List<bool> _starsActivated;
    /// <summary>
    /// Shared guard for Home, LevelSelection, Restart, PlayNext, Store and Share: the first one
    /// accepted blocks the others until Open or the share callback clears it.
    /// </summary>
    private bool _isBusy = false;
    /// <summary>
    /// Makes SaveGameData run its body once per opening, although several buttons and FinalResult
    /// call it.
    /// </summary>
    private bool _hasSaved = false;
    /// <summary>
    /// Set by either bundle callback; PlayNextRoutine waits on it before restarting.
    /// </summary>
    private bool _hasLoadedLoadingScreen = false;

    // ScareCard
    private Vector3 _scareCardStartingPosition;
    /// <summary>
    /// Destination of the scare card slide, taken from the card texture's own layout position.
    /// </summary>
    private Vector3 _scareCardGotoPosition;
    /// <summary>
    /// Despite its name this holds elapsed seconds of the scare card animation, not a 0-1 ratio.
    /// </summary>
    private float _scareCardMoveRatio;

    /// <summary>
    /// Boost unlocked by this run's level-up, or None; read by BoostPopup and handed to the store
    /// by GoToStoreRoutine.
    /// </summary>
    private PowerupType _newUnlocked = PowerupType.None;
    /// <summary>
    /// Zero-based level of _newUnlocked; shown to the player as this value plus one.
    /// </summary>
    private int _newUnlockLevel = 0;
    /// <summary>
    /// Store entry whose TypeName matches _newUnlocked; supplies the title key and price for the
    /// boost popup.
    /// </summary>
    private Store_Data.JSONTabBoost.JSONItem _newUnlockData = null;
    /// <summary>
    /// Stored once so the share popup always receives the same delegate instance.
    /// </summary>
    private SharePopup.SharePopupClickDelegate _sharePopupDelegate;
    
    /// <summary>
    /// Scare card catalogue; loaded in Awake when a card was won, or lazily in the total-score
    /// state if still null.
    /// </summary>
    private ScareCardsData _data;

    /// <summary>
    /// Checks the inspector references, builds one inactive star flag per star, caches the button
    /// positions and loads the scare card data when the run won a card; a ScareCardWon below
    /// ScareCard.COUNT is taken as a won card.
    /// </summary>
    protected void Awake()
    {
        DebugTools.Assert(_nextLevelButton != null, string.Format("ChaseBelnono_TallyScreen {0} has no _nextLevelButton\n", DebugTools.GetHierarchy(gameObject))); 
        DebugTools.Assert(_difficultyBonusLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _levelBonusLabel\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_timeBonusLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _timeBonusLabel\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_coinsLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _coinsLabel\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_totalScoreLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _totalScoreLabel\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_highScoreLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _highScoreLabel\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_levelLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _levelLabel\n", DebugTools.GetHierarchy(gameObject)));
        _isBusy = false;

        _starsActivated = new List<bool>();
        for (int i = 0; i < _stars.Count; i++)
        {
            DebugTools.Assert(_stars[i] != null, string.Format("ChaseBelnono_TallyScreen {0} has no Star #{1}\n", DebugTools.GetHierarchy(gameObject), (i + 1)));
            _starsActivated.Add(false); 
        }

        // Cached because OnStateEnd for XPCounting moves the replay button into the next button's
        // slot when next is hidden and must be able to put it back.
        _baseReplayPosition = _replayButton.transform.localPosition;
        _baseNextPosition = _nextButton.transform.localPosition;

        _sharePopupDelegate = SharePopupDelegate;

        // Get ScareCard
        if (GameData.Instance.CurrentRunData.ScareCardWon < ScareCard.COUNT)
        {
            // The as-cast leaves _data null if the asset is not of this type; the total-score
            // state tries the load again in that case.
            _data = Resources.Load("Services/ScareCardsData") as ScareCardsData;
        }


        // The slide animation in UpdateState runs only while this object is active in the
        // hierarchy, so it starts hidden.
        _scareCardUITexture.gameObject.SetActive(false);
    }

    // UIWindow
    public override void Open()
    {
        base.Open();

        // Clearing these lets a reopened screen accept a button again and save the new run once.
        _isBusy = false;
        _hasSaved = false;
        SetStartInterfaceValues();

        _finishedCountingScore = false;
        _finishedLevelUp = false;

        // None has no case in OnStateEnd, so the following SetState ends nothing and avoids
        // replaying end actions such as showing buttons or the rate prompt.
        _currentState = State.None;
        // Entering the first counting state shows the score panel and starts the difficulty bonus
        // count.
        SetState(State.PointCountingDifficultyBonus);

        if (_cyteraBanner != null)
        {
            if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.CyteraBannerEnabled)
            {
                _cyteraBanner.Show();
            }
        }
        
        // The end-level banner is shown only when the ad config enables it; Close and
        // RestartRoutine hide it again.
        if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyEndLevelBannerEnabled)
            BurstlyPlugin.Instance.ShowAd(BurstlyIds.Instance.PublisherId, 
                                          BurstlyIds.Instance.GetZoneIdString(BurstlyIds.ZoneIdTypes.EndLevelMenuBanner),
                                          BurstlyIds.Instance.GetAdType(BurstlyIds.ZoneIdTypes.EndLevelMenuBanner));

        // Exactly one of the two result labels is active, chosen by the run's Win flag.
        _winLabel.gameObject.SetActive(GameData.Instance.CurrentRunData.Win);
        _failLabel.gameObject.SetActive(!GameData.Instance.CurrentRunData.Win);
    }

    /// <summary>
    /// Hides both banner placements so they do not stay on screen after the tally closes.
    /// </summary>
    public override void Close()
    {
        base.Close();
        BurstlyPlugin.Instance.HideAd(BurstlyPlugin.AdType.Banner);
        
        if (_cyteraBanner != null)
        {
            _cyteraBanner.Hide();
        }
    }

    /// <summary>
    /// Shows the full-screen end-level image only when the ad config enables it, the difficulty is
    /// exactly 30 and the run was won; banners are hidden first, then it yields each frame until
    /// the image reports closed or closing. In every other case it ends at once.
    /// </summary>
    public IEnumerator EndLevelImageRoutine()
    {
        AdManager_Data datas = AssetBundleJSONDataLoader<AdManager_Data>.Instance;
        if(datas.FullScreenEndLevelImageEnabled && GameManager.SelectedDifficulty == 30 && GameData.Instance.CurrentRunData.Win)
        {
            BurstlyPlugin.Instance.HideAd(BurstlyPlugin.AdType.Banner);
            if (_cyteraBanner != null)
            {
                _cyteraBanner.Hide();
            }
            FullScreenEndLevelImage.ShowScreen(string.Empty, string.Empty, datas.FullScreenEndLevelLabelURL, datas.FullScreenEndLevelURL);
            while (!FullScreenEndLevelImage.Instance.IsClosedOrClosing)
            {
                yield return null;
            }
        }
        yield break;
    }

    /// <summary>
    /// Saves before starting the route so the run is stored even while the ads play; a second click
    /// is ignored by _isBusy.
    /// </summary>
    public void Home()
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;
        SaveGameData();
        StartCoroutine(HomeRoutine());
    }

    /// <summary>
    /// Reports the win achievement counter with the difficulty and adds the total score to the
    /// active mode's score, picking whichever mode manager exists, then saves and sends
    /// achievements and scores. With neither manager present only the save and send happen.
    /// </summary>
    public void SaveGameData()
    {
        if (!_hasSaved)
        {
            Debug.Log("SaveGameData\n");

            // Update GameCenter
            if (GameData.Instance.CurrentRunData.Win)
            {
                if (ChaseBelnonoGameManager.Instance != null)
                {
                    UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.ScarePigSaddler, GameManager.SelectedDifficulty);
                    GameData.Instance.AddScoreToCatchBelnono(GameData.Instance.CurrentRunData.TotalScore);
                }
                else if (ToxicityChallengeGameManager.Instance != null)
                {
                    UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.SewerSprinter, GameManager.SelectedDifficulty);
                    GameData.Instance.AddScoreToToxicity(GameData.Instance.CurrentRunData.TotalScore);
                }
            }
			        
            // Save and send run for wins and losses alike; only the achievement and score update
            // depends on Win.
            GameData.Save();
            UnityService<GameCenterService>.Instance.SendAchievementsAndScores();

            _hasSaved = true;
        }
    }

    // Back to Main Screen
    public IEnumerator HomeRoutine()
    {
        // Show elvofen promoter ad
        ShowELVOFENPromoterAd();
        // Yields each frame until the promoter interstitial reports IsDone; with no interstitial
        // assigned the loop is skipped.
        while (_elvofenPromoterPostGameInterstitial != null && !_elvofenPromoterPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show burstly Ad
        ShowBurstlyInterstitial();
        // Same wait for the post-game interstitial, which ShowBurstlyInterstitial may or may not
        // have shown.
        while (_burstlyPostGameInterstitial != null && !_burstlyPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show End Level Image
        IEnumerator endLevelEnumerator = EndLevelImageRoutine();
        // The end-level routine is stepped inline here rather than started as its own coroutine,
        // so the return to the menu waits for it.
        while (endLevelEnumerator.MoveNext())
        {
            yield return null;
        }

        // Music fades and the window closes before control goes back to the menu.
        ManagerSingleton<AudioManager>.Instance.FadeMusic(true);
        Close();
        ManagerSingleton<GameManager>.Instance.ReturnToMenu();
    }

    /// <summary>
    /// Same ad and end-level sequence as HomeRoutine, ending in the store instead of the menu.
    /// </summary>
    public IEnumerator GoToStoreRoutine()
    {
        // Show elvofen promoter ad
        ShowELVOFENPromoterAd();
        while (_elvofenPromoterPostGameInterstitial != null && !_elvofenPromoterPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show burstly Ad
        ShowBurstlyInterstitial();
        while (_burstlyPostGameInterstitial != null && !_burstlyPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show End Level Image
        IEnumerator endLevelEnumerator = EndLevelImageRoutine();
        while (endLevelEnumerator.MoveNext())
        {
            yield return null;
        }

        ManagerSingleton<AudioManager>.Instance.FadeMusic(true);
        Close();
		
		// Reached through Store, which has already saved, so this call finds _hasSaved set and
		// does nothing.
		SaveGameData();
		
		// The store opens on the boost unlocked in this run, at its level, or on None.
		StoreMenu.StartBoostToShow = _newUnlocked;
		StoreMenu.StartBoostToShowLevel = _newUnlockLevel;
		
        // Runs after StartBoostToShow and its level are set, so the store can read them when it
        // opens.
        ManagerSingleton<GameManager>.Instance.ReturnToStore();
    }

    // Back to Level Selection
    public void LevelSelection()
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;
        SaveGameData();
        StartCoroutine(LevelSelectionRoutine());
    }

    /// <summary>
    /// Same ad and end-level sequence as HomeRoutine, ending in level selection; Update's Escape
    /// handling in FinalResult also leads here.
    /// </summary>
    IEnumerator LevelSelectionRoutine()
    {
        // Show elvofen promoter ad
        ShowELVOFENPromoterAd();
        while (_elvofenPromoterPostGameInterstitial != null && !_elvofenPromoterPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show burstly Ad
        ShowBurstlyInterstitial();
        while (_burstlyPostGameInterstitial != null && !_burstlyPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show End Level Image
        IEnumerator endLevelEnumerator = EndLevelImageRoutine();
        while (endLevelEnumerator.MoveNext())
        {
            yield return null;
        }

        ManagerSingleton<AudioManager>.Instance.FadeMusic(true);
        Close();
        ManagerSingleton<GameManager>.Instance.ReturnToLevelSelection();
    }

    public void Restart()
    {
        if (_isBusy)
        {
            return;
        }
        _isBusy = true;
        SaveGameData();
        StartCoroutine(RestartRoutine());
    }

    /// <summary>
    /// Hides the banner up front, does not fade music, and restarts the same difficulty instead of
    /// leaving the level.
    /// </summary>
    IEnumerator RestartRoutine()
    {
        BurstlyPlugin.Instance.HideAd(BurstlyPlugin.AdType.Banner);
        // Show elvofen promoter ad
        ShowELVOFENPromoterAd();
        while (_elvofenPromoterPostGameInterstitial != null && !_elvofenPromoterPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show burstly Ad
        ShowBurstlyInterstitial();
        while (_burstlyPostGameInterstitial != null && !_burstlyPostGameInterstitial.IsDone)
        {
            yield return null;
        }
        // Show End Level Image
        IEnumerator endLevelEnumerator = EndLevelImageRoutine();
        while (endLevelEnumerator.MoveNext())
        {
            yield return null;
        }

        Close();
        // false here, unlike PlayNextRoutine's true after raising the difficulty; only the mode
        // manager that exists is restarted.
        if (ChaseBelnonoGameManager.Instance != null)
        {
            ChaseBelnonoGameManager.Instance.RestartLevel(false);
        }
        else if (ToxicityChallengeGameManager.Instance != null)
        {
            ToxicityChallengeGameManager.Instance.RestartLevel(false);
        }
    }

    // Next level
    public void PlayNext()
    {
        // Below difficulty 30 the next level is played; at 30 or above the player goes to game
        // selection instead.
        if (_isBusy)
        {
            return;
        }
        _isBusy = true;
        SaveGameData();
        if (GameManager.SelectedDifficulty < 30)
        {
            StartCoroutine(PlayNextRoutine());
        }
        else
        {
            StartCoroutine(GameSelectionRoutine());
        }
    }

    public IEnumerator GameSelectionRoutine()
    {
        // Show elvofen promoter ad
        ShowELVOFENPromoterAd();
        while (_elvofenPromoterPostGameInterstitial != null && !_elvofenPromoterPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show burstly Ad
        ShowBurstlyInterstitial();
        while (_burstlyPostGameInterstitial != null && !_burstlyPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show End Level Image
        IEnumerator endLevelEnumerator = EndLevelImageRoutine();
        while (endLevelEnumerator.MoveNext())
        {
            yield return null;
        }

        ManagerSingleton<AudioManager>.Instance.FadeMusic(true);
        Close();
        ManagerSingleton<GameManager>.Instance.ReturnToGameSelection();
    }

    /// <summary>
    /// Either outcome of the loading-screen bundle load sets the flag, so PlayNextRoutine proceeds
    /// whether the load succeeds or fails.
    /// </summary>
    public void OnAtlasLoaded(BundleInfo bundleInfo, object customData)
    {
        _hasLoadedLoadingScreen = true;
    }

    public void OnAtlasLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {
        _hasLoadedLoadingScreen = true;
    }

    /// <summary>
    /// Waits for the ads, then for the loading-screen bundle, then raises the difficulty and
    /// restarts; it skips the end-level image, which only appears at difficulty 30 and this route
    /// runs only below it.
    /// </summary>
    IEnumerator PlayNextRoutine()
    {
        // Show elvofen promoter ad
        ShowELVOFENPromoterAd();
        while (_elvofenPromoterPostGameInterstitial != null && !_elvofenPromoterPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show burstly Ad
        ShowBurstlyInterstitial();
        while (_burstlyPostGameInterstitial != null && !_burstlyPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Cleared before LoadBundle so a callback fired during the call is not overwritten, which
        // would leave the wait below running for ever.
        _hasLoadedLoadingScreen = false;
        UnityService<BundleDownloadManager>.Instance.LoadBundle("Image_Background_Loading",
                                false, 
                                OnAtlasLoaded,
                                OnAtlasLoadFailed);

        while (!_hasLoadedLoadingScreen)
        {
            yield return null;
        }

        // Raised before RestartLevel so the restarted level runs at the next difficulty.
        GameManager.SelectedDifficulty ++;
        if (ChaseBelnonoGameManager.Instance != null)
        {
            ChaseBelnonoGameManager.Instance.RestartLevel(true);
        }
        else if (ToxicityChallengeGameManager.Instance != null)
        {
            ToxicityChallengeGameManager.Instance.RestartLevel(true);
        }
    }

    /// <summary>
    /// Routes through GoToStoreRoutine, which also passes the newly unlocked boost to the store.
    /// </summary>
    public void Store()
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;
        SaveGameData();
        StartCoroutine(GoToStoreRoutine());
    }

    /// <summary>
    /// Same ad and end-level sequence as HomeRoutine, ending with ReturnToMenu.
    /// </summary>
    private IEnumerator StoreRoutine()
    {
        // Show elvofen promoter ad
        ShowELVOFENPromoterAd();
        while (_elvofenPromoterPostGameInterstitial != null && !_elvofenPromoterPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show burstly Ad
        ShowBurstlyInterstitial();
        while (_burstlyPostGameInterstitial != null && !_burstlyPostGameInterstitial.IsDone)
        {
            yield return null;
        }

        // Show End Level Image
        IEnumerator endLevelEnumerator = EndLevelImageRoutine();
        while (endLevelEnumerator.MoveNext())
        {
            yield return null;
        }

        ManagerSingleton<AudioManager>.Instance.FadeMusic(true);
        Close();
        ManagerSingleton<GameManager>.Instance.ReturnToMenu();
    }

    /// <summary>
    /// Hides every counted label, bar, button and unlock entry, clears the unlock state left by an
    /// earlier run, and sets the high score, stage and level labels before counting starts.
    /// </summary>
    private void SetStartInterfaceValues()
    {
        _difficultyBonusLabel.enabled = false;
        _coinsLabel.enabled = false;
        _timeBonusLabel.enabled = false;
        _totalScoreLabel.enabled = false;

        _flipToLevelUpButton.gameObject.SetActive(false);

        _xpBarObject.SetActive(false);
        _statusBarObject.SetActive(false);

        _replayButton.gameObject.SetActive(false);
        _nextButton.gameObject.SetActive(false);
        _shareButton.gameObject.SetActive(false);
        _homeIcon.SetActive(false);
        _levelSelectIcon.SetActive(false);

        _newUnlocked = PowerupType.None;
        _newUnlockLevel = 0;
        _newUnlockData = null;

        foreach (UISprite sprite in _unlockIconSprites)
        {
            sprite.enabled = false;
        }

        foreach (UILabel label in _unlockTextLabels)
        {
            label.enabled = false;
        }

        _highScoreLabel.text = SellariaLocalization.Instance.GetFormattedInt(sLastHighScore);

        bool isValueMissing;
        // A missing localisation key is logged and replaced by an English format that still takes
        // one argument.
        string levelFormat = SellariaLocalization.Instance.GetValue("CA_Message_Stage", out isValueMissing);
        if (isValueMissing)
        {
            Debug.LogError("TallyScreen - key " + "CA_Message_Stage" + " not found in " + SellariaLocalization.Instance.CurrentLanguage);
            levelFormat = "Stage {0}"; // using english as default.
        }

        _stageLabel.text = string.Format(levelFormat, SellariaLocalization.Instance.GetFormattedInt(GameManager.SelectedDifficulty));
        _stageLabel.enabled = true;

        // When the run levelled up, the label starts one level lower because the XP count-up
        // raises it again when it crosses the threshold; a stored Level 4 then shows "4" first and
        // "5" after the crossing.
        int currentLevel = GameData.Instance.GetCurrentCharacterLevelProgression().Level;
        if (GameData.Instance.CurrentRunData.HasLevelledUp)
        {
            currentLevel--;
        }

        _levelLabel.text = (currentLevel + 1).ToString();
        // Fixed at three stars: each is hidden, unflagged, ungrayed and its particles stopped.
        for (int i = 0; i < 3; ++i)
        {
            _stars[i].enabled = false;
            _starsActivated[i] = false;
            _starsGrayed[i].enabled = false;
            _starsParticle[i].Stop();
        }
    }

    /// <summary>
    /// The state machine advances once per frame after the base window update.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        
        UpdateState();
        // Escape acts as the level-selection button only once the final result is shown and the
        // web view is not active.
        if (_currentState == State.FinalResult && 
            Input.GetKeyUp(KeyCode.Escape) &&
           !ManagerSingleton<WebManager>.Instance.IsActive())
        {
            LevelSelection();
        }
    }

    /// <summary>
    /// Ignored while any flip is running, so a flip cannot restart its timer halfway through the
    /// rotation.
    /// </summary>
    private void FlipToLevelUp()
    {
        if (_currentState != State.FlipToLevelUp && _currentState != State.FlipToScoreCounting)
        {
            SetState(State.FlipToLevelUp);
        }
    }

    /// <summary>
    /// Same guard as FlipToLevelUp, for the flip back to the score panel.
    /// </summary>
    private void FlipToScoreCounting()
    {
        if (_currentState != State.FlipToLevelUp && _currentState != State.FlipToScoreCounting)
        {
            SetState(State.FlipToScoreCounting);
        }
    }

    /// <summary>
    /// Shows the promoter interstitial when the config enables it and the placement exists; the
    /// first callback mutes game audio through VolumeFactorForAd and the second restores it.
    /// </summary>
    public void ShowELVOFENPromoterAd()
    {
        if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.ELVOFENPromoterEndGameInterstitialEnabled && _elvofenPromoterPostGameInterstitial != null)
        {
            _elvofenPromoterPostGameInterstitial.ShowAd(() => 
            { 
                ManagerSingleton<AudioManager>.Instance.VolumeFactorForAd = 0f; 
            }
            , () => 
            { 
                ManagerSingleton<AudioManager>.Instance.VolumeFactorForAd = 1f; 
            });
        }
    }

    /// <summary>
    /// Only won runs count: an ad is shown when the attempt count is a multiple of the configured
    /// interval, and the count rises after every won call. With an interval of 3, attempts 0, 3 and
    /// 6 show an ad and 1, 2, 4 and 5 do not.
    /// </summary>
    public void ShowBurstlyInterstitial()
    {
        if (GameData.Instance.CurrentRunData.Win && 
            AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyPostGameInterstitialEnabled && 
            AdsManager.Instance.BurstlyPostGameInterstitialShowAttemptCount % AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyPostGameInterstitialInterval == 0 &&
            _burstlyPostGameInterstitial != null)
        {
             _burstlyPostGameInterstitial.ShowAd(() => 
            { 
                ManagerSingleton<AudioManager>.Instance.VolumeFactorForAd = 0f; 
            },
            () => 
            {
                // The shown count rises only in the second callback, separately from the attempt
                // count.
                AdsManager.Instance.BurstlyPostGameInterstitialShowCount++;
                ManagerSingleton<AudioManager>.Instance.VolumeFactorForAd = 1f; 
            });
        }
        if (GameData.Instance.CurrentRunData.Win)
        {
            AdsManager.Instance.BurstlyPostGameInterstitialShowAttemptCount++;
        }
    }

    /// <summary>
    /// End actions of the old state run before the new state starts, and the timer resets last so
    /// the new state measures its duration from zero.
    /// </summary>
    public void SetState(State newState)
    {
        OnStateEnd(_currentState);

        _currentState = newState;
        OnStateStart(newState);

        _timeSinceLastState = 0;
    }

    /// <summary>
    /// One-time setup per state; the per-frame progress and timeouts live in UpdateState.
    /// </summary>
    public void OnStateStart(State state)
    {
        switch (state)
        {
            case State.PointCountingDifficultyBonus:
                _scorePanel.gameObject.SetActive(true);
                _levelUpPanel.gameObject.SetActive(false);
                // Each counting state adds a LabelAnimation, which enables its label and plays the
                // flip sound while counting from zero to the run's value over _animationDuration.
                _labelAnimations.Add(new LabelAnimation(_difficultyBonusLabel, ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.NumberFlip"), GameData.Instance.CurrentRunData.DifficultyBonus, _animationDuration));
                break;
            case State.PointCountingCoins:
                _labelAnimations.Add(new LabelAnimation(_coinsLabel, ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.NumberFlip"), GameData.Instance.CurrentRunData.CoinScore, _animationDuration));
                break;
            case State.PointCountingTimeBonus:
                _labelAnimations.Add(new LabelAnimation(_timeBonusLabel, ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.NumberFlip"), GameData.Instance.CurrentRunData.TimeBonus, _animationDuration));
                break;
            case State.PointCountingTotalScore:
                // Hides the stage label, brings in the XP bar, grays all stars, starts the XP
                // count from the pre-run score and starts the total count and the scare card.
                _stageLabel.enabled = false;

                // XP, Coins, Second chances, Next Bar
                _xpBarObject.SetActive(true);
                _xpSparkleParticle.Stop();
                _xpBarTween.Reset();
                _xpBarTween.Play(true);

                for (int i = 0; i < _stars.Count; ++i)
                {
                    _starsGrayed[i].enabled = true;
                }

                // The XP bar resumes from the pre-run cumulative score; its level and that level's
                // start and next thresholds come from the game manager.
                _currentXPTotalScore = sLastTotalPoints;
                _currentXPLevel = GameManager.GetLevelByCumulativeScore((int)sLastTotalPoints);
                _startLevelTotalScore = GameManager.GetCumulativeScoreForLevel(_currentXPLevel);
                _nextLevelTotalScore = GameManager.GetCumulativeScoreForLevel(_currentXPLevel + 1);
                // Spreads the gain over two seconds: from 1000 to a current 1600 gives 300 points
                // per second.
                _xpCountSpeed = (GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore - _currentXPTotalScore) / 2;
                // Marks the XP count as not finished so XPCounting starts counting once the bar
                // tween ends.
                _XPBarTimeSinceFinishCounting = -1;
                UpdateSlider();

                // Assigned inline so UpdateState can compare the running total with each star's
                // threshold.
                _labelAnimations.Add(TotalScoreAnimation = new LabelAnimation(_totalScoreLabel, ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.NumberFlip"), GameData.Instance.CurrentRunData.TotalScore, _animationDuration));
                

                // Any exception from loading the card data or starting the texture load is caught
                // and dropped, so the state change still completes.
                try
                {
                    if (GameData.Instance.CurrentRunData.ScareCardWon < ScareCard.COUNT)
                    {
                        if (_data == null)
                        {
                            _data = Resources.Load("Services/ScareCardsData") as ScareCardsData;
                        }
                        ScareCardsData.ScareCardInfo wonCard = _data.GetScareCard(GameData.Instance.CurrentRunData.ScareCardWon);
                        if (wonCard != null)
                        {
                            CDNUITextureSetter textureSetter;
                            // Setup movement
                            _scareCardMoveRatio = 0;
                            // The card starts at the other transform's position and slides to
                            // where the texture was laid out, then UpdateState moves it back.
                            _scareCardStartingPosition = _scareCardGotoTransform.position;
                            _scareCardGotoPosition = _scareCardUITexture.transform.position;

                            _scareCardUITexture.transform.position = _scareCardStartingPosition;
                            textureSetter = new CDNUITextureSetter(wonCard.ThumbnailAssetName, name, _scareCardUITexture, _scareCardUITexture.gameObject);
                            StartCoroutine(textureSetter.LoadTextureAsync());
                        }
                    }
                }
                catch(Exception e)
                {
                    e.GetHashCode();
                }
                break;
            // These states have no start action; their work is done each frame in UpdateState.
            case State.XPCounting:
                break;
            case State.FlipToLevelUp:
                break;
            case State.FlipToScoreCounting:
                break;
            // The score panel is hidden and the level-up screen component on the other panel
            // opens.
            case State.LevelUp:
                _scorePanel.gameObject.SetActive(false);
                _levelUpPanel.GetComponent<CA_LevelUpScreen>().Open();
                break;
            // Fills the unlock list from index 0: a level-up entry and a boost or second-chance
            // entry when the run levelled up, then a next-boost entry if one exists.
            case State.Unlocks:
                PowerupType newUnlock = PowerupType.None;
                int unlockLevel = -1;

                int unlockIndex = 0;

                if (GameData.Instance.CurrentRunData.HasLevelledUp)
                {
                    _unlockTextLabels[unlockIndex].text = string.Format("You reached\n[FAE002]Level {0}", GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1);
                    _unlockIconSprites[unlockIndex].spriteName = "Icon_LevelUp";
                    _unlockTextLabels[unlockIndex].enabled = true;
                    _unlockIconSprites[unlockIndex].enabled = true;
                    unlockIndex++;

                    // Looks up the boost unlocked at the level just reached; None means this level
                    // grants a second chance instead.
                    ManagerSingleton<GameManager>.Instance.GetUnlockedPowerUpAtLevel(GameData.Instance.GetCurrentCharacterLevelProgression().Level, out newUnlock, out unlockLevel);
                    if (newUnlock != PowerupType.None)
                    {
                        _newUnlocked = newUnlock;
                        _newUnlockLevel = unlockLevel;
                        // Stored levels are zero-based, so level 0 shows as "I" and level 1 as
                        // "II".
                        string powerUpname = TempGetPowerupName(_newUnlocked) + " " + SellariaLocalization.IntToRomanString(_newUnlockLevel + 1);
                        _unlockTextLabels[unlockIndex].text = powerUpname;
                        string newText = powerUpname;
                        // A free boost is granted outright and reads "unlocked!"; a priced one
                        // reads "available!", which BoostPopup rewrites if the player buys it.
                        if (ManagerSingleton<GameManager>.Instance.GetPowerUpPrice(_newUnlocked, _newUnlockLevel) == 0)
                        {
                            newText += " unlocked!";
                        }
                        else
                        {
                            newText += " available!";
                        }
                        _unlockTextLabels[unlockIndex].text = newText;
                        _unlockIconSprites[unlockIndex].spriteName = TempGetPowerupSpriteName(newUnlock);
                        _unlockTextLabels[unlockIndex].enabled = true;
                        _unlockIconSprites[unlockIndex].enabled = true;

                        // First store item whose TypeName equals the enum name wins; with no match
                        // _newUnlockData keeps the null set when the screen opened.
                        foreach (Store_Data.JSONTabBoost.JSONItem boost in AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items)
                        {
                            if (boost.TypeName == _newUnlocked.ToString())
                            {
                                _newUnlockData = boost;
                                break;
                            }
                        }

                        unlockIndex++;
                    }
                    else
                    {
                        _unlockTextLabels[unlockIndex].text = string.Format("Got 1 Second chance!");
                        _unlockIconSprites[unlockIndex].spriteName = "TallyBox_saves";
                        _unlockTextLabels[unlockIndex].enabled = true;
                        _unlockIconSprites[unlockIndex].enabled = true;
                        unlockIndex++;
                    }
                }
                // The next boost is searched from the level after the current one and written at
                // the next free index.
                ManagerSingleton<GameManager>.Instance.GetNextUnlockablePowerUpAtLevel(GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1, out newUnlock, out unlockLevel);
                if (newUnlock != PowerupType.None)
                {
                    // The format string places only the second argument, the 1-based unlock level.
                    int newUnlockLevel = ManagerSingleton<GameManager>.Instance.GetPowerupUnlockLevel(newUnlock, unlockLevel) + 1;
                    _unlockTextLabels[unlockIndex].text = string.Format("Next boost\nLevel {1}", TempGetPowerupName(newUnlock), newUnlockLevel);
                    _unlockIconSprites[unlockIndex].spriteName = TempGetPowerupSpriteName(newUnlock);
                    _unlockTextLabels[unlockIndex].enabled = true;
                    _unlockIconSprites[unlockIndex].enabled = true;
                    unlockIndex++;
                }
                break;
            // With a new boost, records it as new for the player and offers it; without one, may
            // offer a character unlocked at the reached level. Every branch ends in FinalResult,
            // from the popup callback or at once.
            case State.BoostPopup:
                if (_newUnlocked != PowerupType.None)
                {
                    // Key is the enum's integer value, an underscore and the zero-based level,
                    // e.g. "2_1" for value 2 at level 1.
                    string powerUpLevelString = ((int)_newUnlocked).ToString() + "_" + _newUnlockLevel;

                    GameData.Instance.CurrentPlayerData.NewUnlockedBoostLevel.Add(powerUpLevelString);
                    GameData.Instance.CurrentPlayerData.HasNewPowerUpUnlocked = true;
                    // A free boost only shows a congratulation popup; any answer moves on to
                    // FinalResult.
                    if (ManagerSingleton<GameManager>.Instance.GetPowerUpPrice(_newUnlocked, _newUnlockLevel) == 0)
                    {
                        PopupDialogBuy.ShowPopup("CONGRATULATIONS!", _newUnlocked, SellariaLocalization.Instance.GetValue(_newUnlockData.Levels[_newUnlockLevel].TitleKey) + " I unlocked!",
                            (isYes) =>
                            {
                                SetState(State.FinalResult);
                            });
                    }
                    else
                    {
                        int unlockPrice = _newUnlockData.Levels[_newUnlockLevel].Price;
                        PopupDialogBuy.ShowPopup("BOOST AVAILABLE!", _newUnlocked, "Buy " + SellariaLocalization.Instance.GetValue(_newUnlockData.Levels[_newUnlockLevel].TitleKey) + " " + SellariaLocalization.IntToRomanString(_newUnlockLevel + 1) + " now?", unlockPrice.ToString(),
                            (isYes) =>
                            {
                                if (isYes)
                                {
                                    // The coin check is made when the player answers, not when the
                                    // popup opens.
                                    if(GameData.Instance.CurrentPlayerData.Coins >= unlockPrice)
                                    {
                                        // The type is parsed back from the store entry's TypeName
                                        // and its level raised before the coins are spent.
                                        PowerupType unlockType = (PowerupType)Enum.Parse(typeof(PowerupType), _newUnlockData.TypeName);
                                        
                                        GameData.Instance.IncreaseBoostItemLevel(unlockType, _newUnlockLevel);
                                        GameData.Instance.SpendCoins(unlockPrice);
                                        AnalyticsEvent.SendInAppCurrencyAction(unlockPrice, "boost purchase", _newUnlockData.TypeName, 1, GameData.Instance.CurrentPlayerData.Coins, "Tally", _newUnlockLevel);


                                        // Every unlock label ending in " available!" is rewritten
                                        // to end in " unlocked!" so the list reflects the
                                        // purchase.
                                        foreach (UILabel label in _unlockTextLabels)
                                        {
                                            if (label.text.EndsWith(" available!"))
                                            {
                                                label.text = label.text.Substring(0,label.text.Length-" available!".Length) + " unlocked!";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("StoreNoEnoughCoinTitle"), SellariaLocalization.Instance.GetValue("GotoStoreToBuyCoinPack"));
                                    }
                                    SetState(State.FinalResult);
                                }
                                else
                                {
                                    SetState(State.FinalResult);
                                }
                            });
                    }
                }
                else
                {
                    // Uses the level reached by the XP count-up; GameManager.Characters.Count
                    // means no character unlocks there, and a level above 1 plus a level-up this
                    // run are also required.
                    GameManager.Characters character = GameSettings_Data.GetUnlockedCharacterAtLevel(_currentXPLevel);
                    if (character != GameManager.Characters.Count && _currentXPLevel > 1 && GameData.Instance.CurrentRunData.HasLevelledUp)
                    {
                        // Marked as newly unlocked before the player answers, so it is recorded
                        // even if the purchase is declined.
                        GameData.Instance.CurrentPlayerData.NewUnlockedCharacters.Add((int)character);
                        PopupDialogBuyMonster.ShowPopup(SellariaLocalization.Instance.GetValue("monster_unlocked_title"), character, string.Format(SellariaLocalization.Instance.GetValue("monster_unlocked"), GameManager.GetCharacterName(character)), GameSettings_Data.GetPriceOfCharacter(character).ToString(),
                            (isYes) =>
                            {
                                if (isYes)
                                {
                                    if (GameData.Instance.CurrentPlayerData.Coins >= GameSettings_Data.GetPriceOfCharacter(character))
                                    {
                                        GameData.Instance.SpendCoins(GameSettings_Data.GetPriceOfCharacter(character));
                                        // Setting this flag to true is what completes the
                                        // character purchase.
                                        GameData.Instance.CurrentPlayerData.CharacterLockStatus[(int)character] = true;
                                        AnalyticsEvent.SendInAppCurrencyAction(GameSettings_Data.GetPriceOfCharacter(character), "Monster purchase", GameManager.GetCharacterName(character), 1, GameData.Instance.CurrentPlayerData.Coins, "Tally", 1);
                                    }
                                    else
                                    {
                                        PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("StoreNoEnoughCoinTitle"), SellariaLocalization.Instance.GetValue("StoreNoEnoughCoinDescription"));
                                    }
                                }
                                SetState(State.FinalResult);
                            });
                    }
                    else
                    {
                        SetState(State.FinalResult);
                    }
                }
                break;
            // Saves once on reaching the final result; later navigation calls then find _hasSaved
            // set.
            case State.FinalResult:
                SaveGameData(); 
               
                break;
        }
    }

    /// <summary>
    /// Advances the timer, runs the current state's timeout or per-frame work, then steps the label
    /// counts, the scare card slide and the post-XP timer; a SetState here takes effect from the
    /// next frame's switch.
    /// </summary>
    public void UpdateState()
    {
        _timeSinceLastState += Time.deltaTime;

        switch (_currentState)
        {
            case State.PointCountingDifficultyBonus:
                // The difficulty and coin counts take 2 seconds and each state waits 2.5, leaving
                // half a second before the next count.
                if (_timeSinceLastState > _animationDuration + 0.5f)
                {
                    SetState(State.PointCountingCoins);
                }
                break;
            case State.PointCountingCoins:
                if (_timeSinceLastState > _animationDuration + 0.5f)
                {
                    SetState(State.PointCountingTimeBonus);
                }
                break;
            case State.PointCountingTimeBonus:
                // The time bonus state waits 4 seconds, a longer pause before the total appears.
                if (_timeSinceLastState > _animationDuration + 2.0f)
                {
                    SetState(State.PointCountingTotalScore);
                }
                break;
            case State.PointCountingTotalScore:
                if (TotalScoreAnimation != null)
                {
                    for (int i = 0; i < _stars.Count; ++i)
                    {
                        float score = 0;

                        if (ChaseBelnonoGameManager.Instance != null)
                        {
                            score = ChaseBelnonoGameManager.Instance.GetScoreForStar(i);
                        }
                        else if (ToxicityChallengeGameManager.Instance != null)
                        {
                            score = ToxicityChallengeGameManager.Instance.GetScoreForStar(i);    
                        }

                        // A star lights once the counting total reaches its threshold, but never
                        // beyond the star count awarded for the run, so the count-up cannot award
                        // more stars than were earned.
                        bool shouldActivate = TotalScoreAnimation.CurrentValue >= score && i < GameData.Instance.CurrentRunData.StarCount;
                        // With shouldActivate true, the second test means the star is not yet lit,
                        // so each star pops only once.
                        if (shouldActivate && _starsActivated[i] != shouldActivate)
                        {
                            _stars[i].enabled = true;
                            _starsActivated[i] = true;
                            _starsTweener[i].Reset();
                            _starsTweener[i].Play(true);
                            _starsParticle[i].Play();
                            ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.StarPop").Play();
                        }
                    }
                }

                // Leaves after 2 seconds, when the total count has reached its value.
                if (_timeSinceLastState > _animationDuration)
                {
                    SetState(State.XPCounting);
                }
                break;
            case State.XPCounting:
                // The XP count starts only once the bar's intro tween has disabled itself and
                // stops once the finish sentinel is cleared.
                if (!_xpBarTween.enabled && _XPBarTimeSinceFinishCounting == -1)
                {
                    if (!_xpSparkleParticle.isPlaying)
                    {
                        _xpSparkleParticle.Play();
                    }
                    if (!ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.XPBar").IsPlaying())
                        ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.XPBar").Play();
                    
                    float deltaXPCount = _xpCountSpeed * Time.deltaTime;

                    float oldXPValue = _currentXPTotalScore;
                    // Clamped at the current cumulative score so the last frame cannot overshoot
                    // the target.
                    _currentXPTotalScore = Mathf.Min(_currentXPTotalScore + deltaXPCount, GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore);

                    // A level is gained only when this frame's step crosses the next threshold, at
                    // most one level per frame; the thresholds then move up one level.
                    if (oldXPValue < _nextLevelTotalScore && _currentXPTotalScore >= _nextLevelTotalScore)
                    {
                        _currentXPLevel++;
                        _startLevelTotalScore = GameManager.GetCumulativeScoreForLevel(_currentXPLevel);
                        _nextLevelTotalScore = GameManager.GetCumulativeScoreForLevel(_currentXPLevel + 1);
                        ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.HighScore").Play();
                        _levelUpParticle.Play();
                        _levelLabel.text = SellariaLocalization.Instance.GetFormattedInt(_currentXPLevel + 1);
                    }

                    UpdateSlider();

                    // On reaching the target, records when, stops sparkles and sound, plays the XP
                    // bar tween backwards and brings in the status bar with the current coins and
                    // second chances.
                    if (_XPBarTimeSinceFinishCounting == -1 && _currentXPTotalScore >= GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore)
                    {
                        _timeXPBarFinished = _timeSinceLastState;
                        _XPBarTimeSinceFinishCounting = 0;
                        _xpSparkleParticle.Stop();
                        ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.XPBar").Stop();
                        _xpBarObject.SetActive(true);
                        _xpBarTween.Play(false);

                        _statusBarObject.SetActive(true);
                        _statusBarTween.Reset();
                        _statusBarTween.Play(true);
                        _statusBarCoinLabel.text = SellariaLocalization.Instance.GetFormattedInt(GameData.Instance.CurrentPlayerData.Coins);
                        _statusBarSecondChanceLabel.text = GameData.Instance.CurrentPlayerData.SecondChanceCount.ToString();
                    }
                }

                // One second after the XP count finished, the screen flips to the level-up panel
                // if the run levelled up, otherwise shows the final result.
                if (_XPBarTimeSinceFinishCounting != -1 && _timeSinceLastState - _timeXPBarFinished > 1f)
                {
                    if (GameData.Instance.CurrentRunData.HasLevelledUp)
                    {
                        SetState(State.FlipToLevelUp);
                    }
                    else
                    {
                        SetState(State.FinalResult);
                    }
                }
                break;
            case State.FlipToLevelUp:
                // The first flip goes to LevelUp; once Unlocks has ended it goes straight to
                // FinalResult.
                UpdateFlipState(_scorePanel, _levelUpPanel, _finishedLevelUp ? State.FinalResult : State.LevelUp);
                break;
            case State.FlipToScoreCounting:
                // Flips back to the score panel, resuming at the coin count until XPCounting has
                // finished.
                UpdateFlipState(_levelUpPanel, _scorePanel, _finishedCountingScore ? State.FinalResult : State.PointCountingCoins);
                break;
            case State.LevelUp:
                // LevelUp lasts 0.2 seconds, or ends on the next frame when the run did not level
                // up.
                if (_timeSinceLastState > 0.2f || !GameData.Instance.CurrentRunData.HasLevelledUp)
                {
                    SetState(State.Unlocks);
                }
                break;
            case State.Unlocks:
                // Unlocks lasts a single frame: its labels are set at start and the popup follows
                // at once.
                SetState(State.BoostPopup);
                break;
            case State.FinalResult:
                // Re-applied every frame while the final result shows.
                _homeIcon.SetActive(true);
                _levelSelectIcon.SetActive(true);
                _shareButton.gameObject.SetActive(true);
                break;
            default:
                break;
        }

        // Finished animations are removed in place; stepping i back keeps the element that shifted
        // into slot i from being skipped.
        for (int i = 0; i < _labelAnimations.Count; ++i)
        {
            _labelAnimations[i].Update();
            if (_labelAnimations[i].Finished)
            {
                _labelAnimations.RemoveAt(i);
                i--;
            }
        }

        // UI Move logic
        if (_scareCardUITexture.gameObject.activeInHierarchy)
        {
            // Accumulates seconds; the branches below select the slide-in, rest, slide-back and
            // hide phases.
            _scareCardMoveRatio += Time.deltaTime;

            if (_scareCardMoveRatio < _kScareCardMoveTime)
            {
                // Squaring eases the start: half a second into the one-second move gives 0.25 of
                // the way.
                float ratio = _scareCardMoveRatio / _kScareCardMoveTime;
                ratio = ratio * ratio;
                _scareCardUITexture.transform.position = Vector3.Lerp(_scareCardStartingPosition, _scareCardGotoPosition, ratio);
            }
            else if (_scareCardMoveRatio < (_kScareCardMoveTime + _kScareCardStayTime))
            {
                _scareCardUITexture.transform.position = _scareCardGotoPosition;
            }
            else if (_scareCardMoveRatio < (_kScareCardMoveTime * 2 + _kScareCardStayTime))
            {
                // Time into the return phase: at 6.5 seconds this is 0.5, eased to 0.25 of the way
                // back.
                float returnTime = _scareCardMoveRatio - _kScareCardMoveTime - _kScareCardStayTime;
                float ratio = returnTime / _kScareCardMoveTime;
                ratio = ratio * ratio;
                _scareCardUITexture.transform.position = Vector3.Lerp(_scareCardGotoPosition, _scareCardStartingPosition, ratio);
            }
            else
            {
                // After seven seconds the card is snapped home and deactivated, which stops this
                // block from running.
                _scareCardUITexture.transform.position = _scareCardStartingPosition;
                _scareCardUITexture.gameObject.SetActive(false);
            }
        }

        // Control of extra status bar active time
        if (_XPBarTimeSinceFinishCounting != -1)
        {
            // Counts seconds after the XP count finished; only its comparison with -1 steers the
            // states.
            _XPBarTimeSinceFinishCounting += Time.deltaTime;
        }
    }

    /// <summary>
    /// Maps progress inside the current level onto 0.13 to 1.0 so the bar never looks empty: start
    /// 1000, next 1500 and current 1250 give 0.5 × 0.87 + 0.13 = 0.565.
    /// </summary>
    private void UpdateSlider()
    {
        _xpBarSlider.sliderValue = (_currentXPTotalScore - _startLevelTotalScore) / (_nextLevelTotalScore - _startLevelTotalScore) * 0.87f + 0.13f;
    }

    /// <summary>
    /// Half a second in total: the current panel turns from 0 to 90 degrees and hides, then the
    /// next panel shows and turns from 90 back to 0; at 0.125 seconds the current panel is at 45
    /// degrees.
    /// </summary>
    private void UpdateFlipState(GameObject currentPanel, GameObject nextPanel, State nextState)
    {
        float flipTime = 0.5f;
        float flipRatio = Mathf.Clamp(_timeSinceLastState / flipTime, 0, 1);

        currentPanel.gameObject.SetActive(flipRatio < 0.5f);
        nextPanel.gameObject.SetActive(flipRatio >= 0.5f);
        if (flipRatio < 0.5f)
        {
            currentPanel.transform.rotation = Quaternion.Euler(0.0f, 180.0f * flipRatio, 0.0f);
        }
        else
        {
            nextPanel.transform.rotation = Quaternion.Euler(0.0f, 180.0f * (1.0f - flipRatio), 0.0f);
        }

        // The state changes only after the full half second, when the next panel has turned back
        // to face front.
        if (_timeSinceLastState > flipTime)
        {
            SetState(nextState);
        }
    }

    /// <summary>
    /// Clean-up and reveals tied to leaving a state: the high score on leaving the total count, the
    /// buttons and rate prompt on leaving XP counting, panel rotations after the flip, and the
    /// level-up flag after the unlock list.
    /// </summary>
    public void OnStateEnd(State state)
    {
        switch (state)
        {
            case State.PointCountingTotalScore:
                // Only a total above the previous high score updates the label and plays the
                // effects.
                if (GameData.Instance.CurrentRunData.TotalScore > sLastHighScore)
                {
                    _highScoreLabel.text = SellariaLocalization.Instance.GetFormattedInt(GameData.Instance.CurrentRunData.TotalScore);
                    _highScoreParticleSystem.Play();
                    ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.HighScore").Play();
                }
                break;
            case State.XPCounting:
                _flipToLevelUpButton.gameObject.SetActive(true);
                _replayButton.gameObject.SetActive(true);
                // The next button appears only when the current difficulty is below the highest
                // difficulty unlocked for this minigame; otherwise replay takes its slot.
                bool shouldShowNextButton = GameManager.SelectedDifficulty < GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[(int)GameManager.CurrentMinigame];
                if (shouldShowNextButton)
                {
                    _replayButton.transform.localPosition = _baseReplayPosition;
                    _nextButton.gameObject.SetActive(true);
                }
                else
                {
                    _replayButton.transform.localPosition = _baseNextPosition;
                    _nextButton.gameObject.SetActive(false);
                }

                // Makes a later flip back to the score panel go to FinalResult rather than
                // recounting.
                _finishedCountingScore = true;

                // Some hack to have RateMy dialog popup only when 3 stars were gotten but only once.
                if (GameData.Instance.Preferences == null)
                {
                    // Missing preferences are created so the flag below can be read and written.
                    GameData.Instance.Preferences = new GameData.PlayerPreferences();
                    GameData.Instance.Preferences.RateMeAlreadyShowed = false;
                }

                // Asks for a review once per player, only after a three-star run at difficulty 3
                // or above, and marks it shown straight away.
                if (!GameData.Instance.Preferences.RateMeAlreadyShowed &&
                    GameData.Instance.CurrentRunData.StarCount == 3 &&
                    GameManager.SelectedDifficulty >= 3)
                {
                    bool ignore;
                    string rateMyTitle = SellariaLocalization.Instance.GetValue("RateMyAppTitle", out ignore) + "\n\n";
                    string rateMy = SellariaLocalization.Instance.GetValue("RateMyAppMsg", out ignore);

                    EtceteraAndroid.askForReviewNow(rateMyTitle, rateMy, false);
                    GameData.Instance.Preferences.RateMeAlreadyShowed = true;
                }
                break;
            case State.FlipToLevelUp:
                // Both panels return to no rotation, because the flip leaves the current one
                // rotated when it is hidden.
                _scorePanel.transform.rotation = Quaternion.identity;
                _levelUpPanel.transform.rotation = Quaternion.identity;
                break;
            case State.Unlocks:
                // Lets a later flip to the level-up panel go to FinalResult instead of LevelUp.
                _finishedLevelUp = true;
                break;
        }
    }

    /// <summary>
    /// Counts a label from zero to a target at constant speed, with the flip sound playing from
    /// construction until the target is reached.
    /// </summary>
    public class LabelAnimation
    {
        private UILabel _label;
        private float _currentValue;
        private float _wantedValue;
        private float _speed;
        private bool _finished;
        private AudioNode _flipSound;

        public LabelAnimation(UILabel label, AudioNode flipSound, float wantedValue, float duration)
        {
            _label = label;
            _flipSound = flipSound;
            _currentValue = 0;
            _wantedValue = wantedValue;
            // Speed is chosen so the count takes the given duration: 500 over 2 seconds gives 250
            // per second.
            _speed = (_wantedValue - _currentValue) / duration;
            _finished = false;
            // Enabling the label and starting the sound here means the count is visible and
            // audible as soon as it is created.
            _label.enabled = true;
            _flipSound.Play();
        }

        public bool Finished
        {
            get { return _finished; }
        }

        public float CurrentValue
        {
            get { return _currentValue; }
        }

        /// <summary>
        /// Steps by speed × deltaTime; once the remaining gap is no larger than one step it snaps
        /// to the target, finishes and stops the sound. A zero target has zero speed and finishes
        /// on its first update.
        /// </summary>
        public void Update()
        {
            if (!_finished)
            {
                float delta = _speed * Time.deltaTime;
                if (Mathf.Abs(_wantedValue - _currentValue) > Mathf.Abs(delta))
                {
                    _currentValue += _speed * Time.deltaTime;
                }
                else
                {
                    _currentValue = _wantedValue;
                    _finished = true;
                    _flipSound.Stop();
                }
                // The label is rewritten every frame, including the frame that snaps to the
                // target.
                _label.text = SellariaLocalization.Instance.GetFormattedInt(_currentValue);
            }
        }
    }

    /// <summary>
    /// States in the tally's usual order; None is only the start value set in Open.
    /// </summary>
    public enum State
    {
        PointCountingDifficultyBonus,
        PointCountingCoins,
        PointCountingTimeBonus,
        PointCountingTotalScore,
        XPCounting,
        FlipToLevelUp,
        FlipToScoreCounting,
        LevelUp,
        Unlocks,
        BoostPopup,
        FinalResult,
        None,
    }

    /// <summary>
    /// Lower-case display names used in the unlock labels; any value not listed yields an empty
    /// string.
    /// </summary>
    private string TempGetPowerupName(PowerupType powerupType)
    {
        switch (powerupType)
        {
            case PowerupType.Magnet:
                return "magnet";
            case PowerupType.Invulnerability:
                return "invulnerability";
            case PowerupType.BigCoin:
                return "big coin";
            case PowerupType.TimeBonus:
                return "time bonus";
            case PowerupType.CoinMultiplier:
                return "coin multiplier";
            case PowerupType.SpeedBoost:
                return "speed boost";
            case PowerupType.Count:
                return "...count?";
            case PowerupType.None:
                return "...none?";
        }

        return string.Empty;
    }

    /// <summary>
    /// Sprite names for the unlock icons; Count, None and unlisted values yield an empty name.
    /// </summary>
    private string TempGetPowerupSpriteName(PowerupType powerupType)
    {
        switch (powerupType)
        {
            case PowerupType.Magnet:
                return "TallyBox_Magnet";
            case PowerupType.Invulnerability:
                return "TallyBox_Invulnerability";
            case PowerupType.BigCoin:
                return "Icon_Big_Coin";
            case PowerupType.TimeBonus:
                return "TallyBox_Time";
            case PowerupType.CoinMultiplier:
                return "TallyBox_2X";
            case PowerupType.SpeedBoost:
                return "TallyBox_Speed";
            case PowerupType.Count:
                return string.Empty;
            case PowerupType.None:
                return string.Empty;
        }

        return string.Empty;
    }

    /// <summary>
    /// English descriptions per boost type; unlisted values yield an empty string.
    /// </summary>
    private string TempGetPowerupDescription(PowerupType powerupType)
    {
        switch (powerupType)
        {
            case PowerupType.Magnet:
                return "Attracts surrounding coins for 12 seconds";
            case PowerupType.Invulnerability:
                return "Cannot stumble on obstacles";
            case PowerupType.BigCoin:
                return "Increases coin bonus";
            case PowerupType.TimeBonus:
                return "Increases time bonus";
            case PowerupType.CoinMultiplier:
                return "Multiplies points by 2";
            case PowerupType.SpeedBoost:
                return "Give player a speed boost";
            case PowerupType.Count:
                return "...count?";
            case PowerupType.None:
                return "...none?";
        }

        return string.Empty;
    }

    /// <summary>
    /// Clears the shared guard when the share popup invokes it, so the tally buttons respond again.
    /// </summary>
    public void SharePopupDelegate()
    {
        _isBusy = false;
    }

    /// <summary>
    /// Unlike the navigation buttons it does not save; it sets the guard and opens the share popup,
    /// which clears the guard through the stored delegate.
    /// </summary>
    public void Share()
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;
        SharePopup.ShowPopup(_sharePopupDelegate);
    }
}
