using UnityEngine;

/// <summary>
/// The Toxicity Challenge in-game HUD: the start countdown, the game clock, the urchin gauge, the
/// track progression, the active powerup with its time left and the pause button. Every value
/// comes from TC_HUDData, whose setters refresh this window.
/// </summary>
public class TC_GameHUD : UIWindow
{
    [SerializeField]
    private GameObject _startTimerObject = null;

    [SerializeField]
    private UILabel _startTimerLabel = null;

    /// <summary>
    /// Progress bar that shows the time left to complete the level; full until the clock starts.
    /// </summary>
    [SerializeField]
    private UISlider _gameTimerSlider = null;

    [SerializeField]
    private GameObject _urchinGauge = null;

    /// <summary>
    /// One icon per urchin stuck on the runner, in order.
    /// </summary>
    [SerializeField]
    private GameObject[] _urchinIcons = null;

    [SerializeField]
    private UISlider _trackProgressionSlider = null;

    /// <summary>
    /// PowerupIndicators should be added in same order as PowerupType enum
    /// </summary>
    [SerializeField]
    private GameObject[] _powerUpIndicators = null;

    [SerializeField]
    private UISlider _powerupTimeSlider = null;

    [SerializeField]
    private GameObject _pauseButton = null;

    protected void Awake()
    {
        // Registers before any data changes arrive, since TC_HUDData setters call UpdateHUD.
        TC_HUDData.Instance.Register(this);
    }

    public override void UpdateHUD()
    {
        TC_HUDData hudData = TC_HUDData.Instance;

        _startTimerObject.SetActive(hudData.IsStartTimerObjectVisible);
        _startTimerLabel.text = hudData.StartGameTimer.ToString();

        _gameTimerSlider.gameObject.SetActive(hudData.IsGameTimerVisible);
        _gameTimerSlider.sliderValue = hudData.ClockStarted ? hudData.GameTimerRatio : 1.0f;

        _urchinGauge.SetActive(hudData.IsUrchinGaugeVisible);
        for (int i = 0; i < _urchinIcons.Length; i++)
        {
            _urchinIcons[i].SetActive(i < hudData.UrchinCount);
        }

        _trackProgressionSlider.sliderValue = Mathf.Clamp01(hudData.TrackProgressionRatio);

        for (int i = 0; i < _powerUpIndicators.Length; i++)
        {
            _powerUpIndicators[i].SetActive(i == (int)hudData.CurrentPowerup);
        }
        _powerupTimeSlider.gameObject.SetActive(hudData.CurrentPowerup != PowerupType.None);
        _powerupTimeSlider.sliderValue = hudData.PercentPowerupLeft;

        _pauseButton.SetActive(hudData.IsPauseEnabled);
    }

    /// <summary>
    /// The pause button: opens the pause menu unless pausing is off (the start, the second chance,
    /// a tutorial window, the end of the run).
    /// </summary>
    public void Pause()
    {
        if (!GameFlowManager.IsPaused() && TC_HUDData.Instance.IsPauseEnabled)
        {
            GameUIManager.Instance.Pause();
        }
    }
}
