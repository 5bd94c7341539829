/*
 * Draws the in-game HUD from the CA_HUDData singleton and the current run data. Awake caches
 * widget objects, registers this window with CA_HUDData and attaches handlers that pause the game
 * when audio is unplugged, the battery is low or the shutdown menu appears. UpdateHUD compares
 * each cached value or widget state with its source and touches a label, object, tween or particle
 * only when the two differ. Open resets the cached numbers so the next UpdateHUD rewrites every
 * label. The Escape key, app suspension and the device handlers all lead to Pause, which does
 * nothing when the game is already paused or pausing is disabled.
 */
using System;
using UnityEngine;

/// <summary>
/// Implements the in-game HUD
/// </summary>
public class CA_GameHUD : UIWindow
{
    const float _timePercentLeftForPowerupFlash = 0.75f;   // UI powerup indicator will flash when time left is equal to or less than this value [0, 1].
    const float _powerupFlashOnTimePerPeriodPercent = 0.5f; // UI powerup indicator will flash with on/off time equal to this value [0, 1], which is percent of FlastStartPeriod or FlashEndPeriod (see below).

    const float _timerSlidePercentForZero = 0.15f;          // Percent of slider from right side to where 0 remaining time will be. Remainder of slider is offset to this value.
    const float _rideTimerSlidePercentForZero = 0.15f;      // Percent of slider from right side to where 0 remaining time will be. Remainder of slider is offset to this value.

    [SerializeField]
    private UILabel _coinsLabel = null;

    [SerializeField]
    private UILabel _highScoreLabel = null;

    [SerializeField]
    private UILabel _highScoreTitleLabel = null;

    [SerializeField]
    private UILabel _scoreLabel = null;

    [SerializeField]
    private UILabel _secondChanceCountLabel = null;

    [SerializeField]
    private GameObject _pounceButton = null;

    [SerializeField]
    private GameObject _leanLeftButton = null;

    [SerializeField]
    private GameObject _leanRightButton = null;

    [SerializeField]
    private UIRideIndicator _rideIndicator = null;

    /// <summary>
    /// PowerupIndicators should be added in same order as PowerupType enum
    /// </summary>
    [SerializeField]
    private GameObject[] _PowerUpIndicators = null;

    /// <summary>
    /// Progress bar that shows the time left on the current ride
    /// </summary>
    [SerializeField]
    UISlider _rideTimerSlider;

    /// <summary>
    /// Filled in Awake from the ride timer slider and the ride indicator, so UpdateHUD can show or
    /// hide their whole objects.
    /// </summary>
    GameObject _rideTimerObject = null;
    GameObject _rideIndicatorObject = null;

    /// <summary>
    /// Progress bar that shows the time left to complete the level
    /// </summary>
    [SerializeField]
    UISlider _gameTimerSlider;

    /// <summary>
    /// Serialized, but Awake overwrites it with the game timer slider's own object, so that object
    /// is the one UpdateHUD toggles.
    /// </summary>
    [SerializeField]
    GameObject _gameTimerObject;

    /// <summary>
    /// Particles that are active when the cat is riding the animal
    /// </summary>
    [SerializeField]
    private ParticleSystem _ridingScoreParticles = null;

    [SerializeField]
    private GameObject _goodJobLabel = null;

    [SerializeField]
    private GameObject _pauseButton = null;

    [SerializeField]
    private UITweener _scoreTween = null;

    [SerializeField]
    private UITweener _coinTween = null;

    [SerializeField]
    private UITweener _clockTween = null;

    [SerializeField]
    private UITweener _rideTimerTween = null;

    //////////

    Timer _powerupBlinkTimer = new Timer();

    /// <summary>
    /// Last powerup applied to the indicators; UpdateHUD compares it with CA_HUDData.CurrentPowerup
    /// to know when to hide the previous indicator.
    /// </summary>
    public PowerupType _currentPowerup = PowerupType.None;
    /// <summary>
    /// Whether the current powerup's indicator is shown; it is cleared on a powerup change so that
    /// the next visibility pass calls SetActive again.
    /// </summary>
    bool _powerUpVisible = false;

    /// <summary>
    /// The -1 values mark labels as never written, so the first UpdateHUD after Open sees a
    /// difference for any other value and sets the text.
    /// </summary>
    float _coinsValue = -1;
    float _scoreValue = -1;
    int _secondChanceCount = -1;
    float _highScoreValue = -1;

    /// <summary>
    /// Created in Awake; the callbacks of this and the two handlers below all end in Pause.
    /// </summary>
    AudioRouteChange _audioRouteChange = null;

    LowBatteryHandler _lowBatteryHandler = null;
    ShutdownMenuHandler _shutdownMenuHandler = null;

    /// <summary>
    /// Blink periods in seconds, since the blink timer is advanced by Time.deltaTime: the longest
    /// period is used at the start of the flash window and the shortest as the powerup runs out.
    /// </summary>
    const float kStartBlinkPeriod = 1.5f;
    const float kEndBlinkPeriod = 0.4f;

    /////

    protected void Awake()
    {
        // Caches the GameObjects whose active state UpdateHUD toggles; the ride timer and ride
        // indicator objects get their values only here.
        _rideTimerObject = _rideTimerSlider.gameObject;
        _rideIndicatorObject = _rideIndicator.gameObject;
        _gameTimerObject = _gameTimerSlider.gameObject;

        // The score tween starts disabled and nothing in this class enables it again, unlike the
        // coin, clock and ride timer tweens.
        _scoreTween.enabled = false;

        // Hands this window to CA_HUDData, the object UpdateHUD reads all its flags and ratios
        // from.
        CA_HUDData.Instance.Register(this);

        DebugTools.Assert(_coinsLabel != null, string.Format("CA_GameHUD {0} has no _coinsLabel\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_highScoreLabel != null, string.Format("CA_GameHUD {0} has no _highScoreLabel\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_scoreLabel != null, string.Format("CA_GameHUD {0} has no _scoreLabel\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_secondChanceCountLabel != null, string.Format("CA_GameHUD {0} has no _saveLabel\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_pounceButton != null, string.Format("CA_GameHUD {0} has no _pounceButton\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_leanLeftButton != null, string.Format("CA_GameHUD {0} has no _pounceButton\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_leanRightButton != null, string.Format("CA_GameHUD {0} has no _pounceButton\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_gameTimerSlider != null, string.Format("CA_GameHUD {0} has no _gameTimerSlider\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_rideTimerSlider != null, string.Format("CA_GameHUD {0} has no _gameTimerSlider\n", DebugTools.GetHierarchy(gameObject)));

        // Hide all the powerup indicators
        foreach (var powerupIndicator in _PowerUpIndicators)
        {
            // Null slots are allowed, so a powerup without an indicator is skipped here and in
            // UpdateHUD.
            if (powerupIndicator != null)
            {
                powerupIndicator.SetActive(false);
            }
        }

        _currentPowerup = PowerupType.None;
        _powerUpVisible = false;

        // Add the audio route change handler
        _audioRouteChange = gameObject.AddComponent<AudioRouteChange>();
        // Unplugging the audio device pauses the game through AudioDeviceUnplugged.
        _audioRouteChange.mo_OnAudioDeviceUnpluggedMethod = new AudioRouteChange.AudioRouteChangeDelegate(AudioDeviceUnplugged);

        // Add the low battery handler
        GameObject lowBatteryHandlerObject = new GameObject();
        lowBatteryHandlerObject.name = "LowBatteryHandler";
        // The low battery and shutdown handlers live on new root objects of their own, not on the
        // HUD object.
        _lowBatteryHandler = lowBatteryHandlerObject.AddComponent<LowBatteryHandler>();
        _lowBatteryHandler.mo_OnLowBatteryMethod = new LowBatteryHandler.LowBatteryDelegate(LowBattery);

        // Add the shutdown handler
        GameObject shutdownHandlerObject = new GameObject();
        shutdownHandlerObject.name = "ShutdownHandler";
        _shutdownMenuHandler = shutdownHandlerObject.AddComponent<ShutdownMenuHandler>();
        // The shutdown menu callback is also LowBattery, so both events go through
        // OnApplicationPause(true) to Pause.
        _shutdownMenuHandler.mo_OnShutdownMenuMethod = new ShutdownMenuHandler.ShutdownMenuDelegate(LowBattery);     
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void Open()
    {
        // Reset values to ensure the values are set in Update()
        _coinsValue = -1;
        _scoreValue = -1;
        _secondChanceCount = -1;
        _highScoreValue = -1;

        base.Open();

        // In tutorial levels the score, high score and high score title are hidden, while coins,
        // timers and buttons stay under UpdateHUD control.
        _highScoreLabel.gameObject.SetActive(!GameManager.Instance.IsTutorialLevel);
        _scoreLabel.gameObject.SetActive(!GameManager.Instance.IsTutorialLevel);
        _highScoreTitleLabel.gameObject.SetActive(!GameManager.Instance.IsTutorialLevel);
    }

    /////

    public override void UpdateHUD()
    {
        // Each check below compares the shown state with its source and acts only on a difference,
        // which keeps tweens and sounds from restarting on every call.
        var hudData = CA_HUDData.Instance;

        // Player is on last run created
        GameData.RunData recentRunData = GameData.Instance.CurrentPlayerData.RunsBestData[0].LevelData[GameManager.SelectedDifficulty];

        // Check if update coin label
        if (_coinsValue != GameData.Instance.CurrentRunData.Coins)
        {
            // A changed coin count also resets and replays the coin tween, so the label animates
            // once per change.
            _coinsValue = GameData.Instance.CurrentRunData.Coins;
            _coinsLabel.text = SellariaLocalization.Instance.GetFormattedInt(_coinsValue);

            _coinTween.enabled = true;
            _coinTween.Reset();
            _coinTween.Play(true);
        }

        // Check if update high score label
        if (_highScoreValue != recentRunData.TotalScore)
        {
            // The high score comes from the best-run entry at index 0 for the selected difficulty,
            // so that list must hold at least one entry before the HUD updates.
            _highScoreValue = recentRunData.TotalScore;
            _highScoreLabel.text = SellariaLocalization.Instance.GetFormattedInt(_highScoreValue);
        }

        // Check if update second chance count label
        if (_secondChanceCount != GameData.Instance.CurrentPlayerData.SecondChanceCount)
        {
            _secondChanceCount = GameData.Instance.CurrentPlayerData.SecondChanceCount;
            _secondChanceCountLabel.text = SellariaLocalization.Instance.GetFormattedInt(_secondChanceCount);
        }

        // Check if update run score label
        if (_scoreValue != GameData.Instance.CurrentRunData.DistanceScore)
        {
            // The running score shown is the run's DistanceScore, not the TotalScore used for the
            // high score.
            _scoreValue = GameData.Instance.CurrentRunData.DistanceScore;
            _scoreLabel.text = SellariaLocalization.Instance.GetFormattedInt(_scoreValue);
        }

        // Check if update game clock.
        if (_gameTimerObject.activeSelf != hudData.ClockStarted)
        {
            // Passing ClockStarted to both enabled and Play runs the clock tween forward when the
            // clock starts and backward when it stops.
            _gameTimerObject.SetActive(hudData.ClockStarted);

            _clockTween.enabled = hudData.ClockStarted;
            _clockTween.Reset();
            _clockTween.Play(hudData.ClockStarted);
        }

        // The particle system's playing state serves as the cached flag; in a tutorial level
        // riding never starts the particles, so this block is entered on each call while riding
        // but does nothing.
        if (_ridingScoreParticles.isPlaying != hudData.IsRidingTime)
        {
            // If we are riding the animal
            if (hudData.IsRidingTime)
            {
                if (!GameManager.Instance.IsTutorialLevel)
                {
                    _ridingScoreParticles.Play();
                    // The riding sound is started and stopped together with the particles, through
                    // the same audio node name.
                    AudioManager.Instance.GetAudioNode("SFX.Game.Belnono.RidingBelnonoScoreEffect").Play();
                }
            }
            else
            {
                _ridingScoreParticles.Stop();
                AudioManager.Instance.GetAudioNode("SFX.Game.Belnono.RidingBelnonoScoreEffect").Stop();
            }
        }

        if (_leanLeftButton.activeSelf != hudData.IsLeanLeftActivated)
        {
            _leanLeftButton.SetActive(hudData.IsLeanLeftActivated);
        }

        if (_leanRightButton.activeSelf != hudData.IsLeanRightActivated)
        {
            _leanRightButton.SetActive(hudData.IsLeanRightActivated);
        }
        
        if (_goodJobLabel.activeSelf != hudData.IsGoodJobActivated)
        {
            _goodJobLabel.SetActive(hudData.IsGoodJobActivated);
        }

        if (_pauseButton.activeSelf != hudData.IsPauseEnabled)
        {
            _pauseButton.SetActive(hudData.IsPauseEnabled);
        }

        // The pounce control is the controlled object's GrabButton, reached by casting
        // GameManager.Instance, which throws InvalidCastException if the instance is not a
        // ChaseBelnonoGameManager; the object's highlight follows the button's visibility.
        if (((ChaseBelnonoGameManager)GameManager.Instance).BelnonoControl.ControlledObject.GrabButton.activeSelf != hudData.IsPounceActivated)
        {
            ((ChaseBelnonoGameManager)GameManager.Instance).BelnonoControl.ControlledObject.GrabButton.SetActive(hudData.IsPounceActivated);
            ((ChaseBelnonoGameManager)GameManager.Instance).BelnonoControl.ControlledObject.SetHighlighted(hudData.IsPounceActivated);
        }

        if (_rideTimerSlider.sliderValue != hudData.RideTimerRatio)
        {
            // Stores the ratio mapped by Tools.PercentToRange into the range from
            // _rideTimerSlidePercentForZero to 1, not the raw ratio.
            _rideTimerSlider.sliderValue = Tools.PercentToRange(hudData.RideTimerRatio, _rideTimerSlidePercentForZero, 1f);
        }

        if (_rideIndicatorObject.activeSelf != hudData.IsRidingTime)
        {
            _rideIndicatorObject.SetActive(hudData.IsRidingTime);
        }

        // The indicator factor is passed on every call, with no change check, even while the
        // indicator object is hidden.
        _rideIndicator.UpdateValue(hudData.RideIndicatorFactor);

        // The ride timer bar shows only while riding and while its timer runs; its tween replays
        // when the bar appears, not when it hides.
        bool rideIndicatorActive = hudData.IsRidingTime && hudData.IsRideTimerActive;

        if (_rideTimerObject.activeSelf != rideIndicatorActive)
        {
            _rideTimerObject.SetActive(rideIndicatorActive);

            if (rideIndicatorActive)
            {
                _rideTimerTween.enabled = true;
                _rideTimerTween.Reset();
                _rideTimerTween.Play(true);
            }
        }

		// This runs after the ClockStarted check on the same object, so when the two flags
		// disagree this one decides whether the timer stays shown.
		if (_gameTimerObject.activeSelf != hudData.IsGameTimerVisible)
        {
            _gameTimerObject.SetActive(hudData.IsGameTimerVisible);
        }

        if (_gameTimerSlider.sliderValue != hudData.GameTimerRatio)
        {
            // Same mapping as the ride timer, into the range from _timerSlidePercentForZero to 1.
            _gameTimerSlider.sliderValue = Tools.PercentToRange(hudData.GameTimerRatio, _timerSlidePercentForZero, 1f);
        }

        // On a powerup change the previous indicator is hidden first; the checks keep None, Count
        // and any value past the end of the array from being used as an index, since indicators
        // are indexed by enum value.
        if (_currentPowerup != hudData.CurrentPowerup)
        {
            // Turn off the current powerup
            if (_currentPowerup != PowerupType.None && _currentPowerup < PowerupType.Count
                && _PowerUpIndicators.Length > 0 && _currentPowerup < (PowerupType)_PowerUpIndicators.Length
                && _PowerUpIndicators[(int)_currentPowerup] != null)
            {
                _PowerUpIndicators[(int)_currentPowerup].SetActive(false);                
            }

            _currentPowerup = hudData.CurrentPowerup;
            _powerUpVisible = false;
        }

        bool newPowerUpVisible = false;
        // For a real powerup the indicator is hidden while paused, blinks once less than
        // _timePercentLeftForPowerupFlash of its time remains, and stays on otherwise.
        if (_currentPowerup != PowerupType.None && _currentPowerup < PowerupType.Count)
        {
            if (hudData.IsPowerupPaused)
            {
                // Hide during pause
                newPowerUpVisible = false;
            }
            else if (hudData.PercentPowerupLeft < _timePercentLeftForPowerupFlash)
            {
                // The blink timer advances by Time.deltaTime on each UpdateHUD call, so its timing
                // holds only if UpdateHUD runs once per frame.
                _powerupBlinkTimer.Update(Time.deltaTime);
                if (_powerupBlinkTimer.IsDone())
                {
                    // Calculate blink period based on percent time left
                    float percentLeftBlink = (1 - Tools.ToClampedPercent(_timePercentLeftForPowerupFlash - hudData.PercentPowerupLeft, 0f, _timePercentLeftForPowerupFlash));
                    // When a period ends, the next one depends on how far the powerup is into the
                    // flash window: with 0.375 left, 0.75 - 0.375 = 0.375 is half the window,
                    // percentLeftBlink is 0.5, and for a linear mapping the period is halfway
                    // between 0.4 and 1.5, which is 0.95 seconds.
                    float blinkPeriod = Tools.PercentToRange(percentLeftBlink, kEndBlinkPeriod, kStartBlinkPeriod);

                    _powerupBlinkTimer.Start(blinkPeriod);
                }

                // The indicator is on for the first half of each period (elapsed fraction below
                // 0.5) and off for the rest, so the blinking speeds up as the periods shorten.
                newPowerUpVisible = _powerupBlinkTimer.GetPercentTimeElapsed() < _powerupFlashOnTimePerPeriodPercent;
            }                
            else
            {
                newPowerUpVisible = true;
            }

            // SetActive is called only when visibility flips; the array bounds are checked again
            // because PowerupType may have more values than there are indicators.
            if (_powerUpVisible != newPowerUpVisible)
            {
                _powerUpVisible = newPowerUpVisible;
                if (_PowerUpIndicators.Length > 0 && _currentPowerup < (PowerupType)_PowerUpIndicators.Length
                    && _PowerUpIndicators[(int)_currentPowerup] != null)
                {
                    _PowerUpIndicators[(int)_currentPowerup].SetActive(_powerUpVisible);
                }
            }
        }
        else
        {
            // With no powerup only the flag is cleared, since the previous indicator was already
            // hidden when the powerup changed.
            _powerUpVisible = false;
        }
    }

    /////

    protected override void Update()
    {
        // The Escape shortcut is ignored while the pause button is hidden or while WebManager
        // reports itself active.
        base.Update();

        // Try to pause if escape key is pressed
        if (_pauseButton.activeSelf && 
            Input.GetKeyUp(KeyCode.Escape) && 
            !WebManager.Instance.IsActive())
        {
            Pause();
        }
    }

    /////

    public void Pause()
    {
        // Every pause source goes through this check, so none of them pauses twice or pauses while
        // CA_HUDData has pausing disabled.
        if (GameFlowManager.IsPaused() || !CA_HUDData.Instance.IsPauseEnabled)
        {
            return;
        }

        // Input axes are reset before the pause UI opens so that held input does not carry into
        // the next frame.
        Input.ResetInputAxes();
        GameUIManager.Instance.Pause();
    }

    /// <summary>
    /// Unity calls this with true when the application is suspended and with false when it resumes;
    /// only suspension pauses, and resuming leaves the game paused.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Pause();
        }
    }

    public void AudioDeviceUnplugged()
    {
        Pause();
    }

    public void LowBattery()
    {
        OnApplicationPause(true);
    }
}
