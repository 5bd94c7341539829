using UnityEngine;

/// <summary>
/// Stores all variables needed to update the UI for the Toxicity Challenge in-game HUD; each setter
/// refreshes the registered windows when the value changes.
/// </summary>
public class TC_HUDData : DataHUDManager<TC_HUDData>  // Singleton
{
    bool _isPauseEnabled = true;
    public bool IsPauseEnabled    // Is the pause button enabled.
    {
        get
        {
            return _isPauseEnabled;
        }
        set
        {
            if (_isPauseEnabled != value)
            {
                _isPauseEnabled = value;
                UpdateHUD();
            }
        }
    }

    bool _isStartTimerObjectVisible = false;
    public bool IsStartTimerObjectVisible    // Is the start countdown visible.
    {
        get
        {
            return _isStartTimerObjectVisible;
        }
        set
        {
            if (_isStartTimerObjectVisible != value)
            {
                _isStartTimerObjectVisible = value;
                UpdateHUD();
            }
        }
    }

    bool _isUrchinGaugeVisible = false;
    public bool IsUrchinGaugeVisible    // Is the urchin gauge visible.
    {
        get
        {
            return _isUrchinGaugeVisible;
        }
        set
        {
            if (_isUrchinGaugeVisible != value)
            {
                _isUrchinGaugeVisible = value;
                UpdateHUD();
            }
        }
    }

    bool _clockStarted = false;
    public bool ClockStarted    // Is the game clock running.
    {
        get
        {
            return _clockStarted;
        }
        set
        {
            if (_clockStarted != value)
            {
                _clockStarted = value;
                UpdateHUD();
            }
        }
    }

    bool _isGameTimerVisible = false;
    public bool IsGameTimerVisible    // Is the game timer visible.
    {
        get
        {
            return _isGameTimerVisible;
        }
        set
        {
            if (_isGameTimerVisible != value)
            {
                _isGameTimerVisible = value;
                UpdateHUD();
            }
        }
    }

    int _urchinCount = 0;
    public int UrchinCount    // Urchins stuck on the runner.
    {
        get
        {
            return _urchinCount;
        }
        set
        {
            if (_urchinCount != value)
            {
                _urchinCount = value;
                UpdateHUD();
            }
        }
    }

    int _startGameTimer = 0;
    public int StartGameTimer    // Seconds left in the start countdown, rounded up.
    {
        get
        {
            return _startGameTimer;
        }
        set
        {
            if (_startGameTimer != value)
            {
                _startGameTimer = value;
                UpdateHUD();
            }
        }
    }

    float _trackProgressionRatio = 0f;
    public float TrackProgressionRatio    // [0, 1] part of the track run.
    {
        get
        {
            return _trackProgressionRatio;
        }
        set
        {
            if (_trackProgressionRatio != value)
            {
                _trackProgressionRatio = value;
                UpdateHUD();
            }
        }
    }

    float _gameTimerRatio = 1f;
    public float GameTimerRatio    // [0, 1] ratio of the game timer remaining.
    {
        get
        {
            return _gameTimerRatio;
        }
        set
        {
            if (_gameTimerRatio != value)
            {
                _gameTimerRatio = value;
                UpdateHUD();
            }
        }
    }

    float _percentPowerupLeft = 0f;
    public float PercentPowerupLeft    // [0, 1] part of the active powerup left.
    {
        get
        {
            return _percentPowerupLeft;
        }
        set
        {
            if (_percentPowerupLeft != value)
            {
                _percentPowerupLeft = value;
                UpdateHUD();
            }
        }
    }

    PowerupType _currentPowerup = PowerupType.None;
    public PowerupType CurrentPowerup    // Active powerup.
    {
        get
        {
            return _currentPowerup;
        }
        set
        {
            if (_currentPowerup != value)
            {
                _currentPowerup = value;
                UpdateHUD();
            }
        }
    }
}
