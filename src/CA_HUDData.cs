/*
 * Holds the values the in-game HUD draws, as a singleton through DataHUDManager. Each setter
 * stores its value and calls UpdateHUD, most of them only when the value actually changes, so game
 * code can assign every frame without repeated refreshes. RideIndicatorFactor, CurrentPowerup,
 * PercentPowerupLeft, ClockStarted and IsPauseEnabled call UpdateHUD on every assignment, even an
 * unchanged one.
 */
using UnityEngine;

/// <summary>
/// Stores all variables needed to update the UI for the in-game HUD
/// </summary>
public class CA_HUDData : DataHUDManager<CA_HUDData>  // Singleton
{
    /// <summary>
    /// CA_GameHUD maps this onto the ride timer slider; the setter stores values outside [0, 1]
    /// without checking them.
    /// </summary>
    float _rideTimerRatio = 0f;
    public float RideTimerRatio    // [0, 1] ratio of the ride timer remaining.
    {
        get
        {
            return _rideTimerRatio;
        }
        set
        {
            if (_rideTimerRatio != value)
            {
                _rideTimerRatio = value;
                UpdateHUD();
            }
        }
    }

    /// <summary>
    /// Starts at 1, a full game timer, while the ride timer ratio starts at 0.
    /// </summary>
    float _gameTimerRatio = 1;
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

    /// <summary>
    /// Starts true; CA_GameHUD applies it after ClockStarted, so this flag decides whether the game
    /// timer stays shown.
    /// </summary>
    bool _isGameTimerVisible = true;
    public bool IsGameTimerVisible    // Is game timer visible)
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

    /// <summary>
    /// IsRidingTime and IsRideTimerActive together decide whether the ride timer bar shows;
    /// IsRidingTime alone drives the ride indicator and the riding particles.
    /// </summary>
    bool _isRidingTime = false;
    public bool IsRidingTime    // Is player riding an animal
    {
        get
        {
            return _isRidingTime;
        }
        set
        {
            if (_isRidingTime != value)
            {
                _isRidingTime = value;
                UpdateHUD();
            }
        }
    }

    bool _isRideTimerActive = false;
    public bool IsRideTimerActive    // Is the timer for being on the current ride active
    {
        get
        {
            return _isRideTimerActive;
        }
        set
        {
            if (_isRideTimerActive != value)
            {
                _isRideTimerActive = value;
                UpdateHUD();
            }
        }
    }

    bool _isTapActivated = false;
    public bool IsTapActivated    // Is tap button visible
    {
        get
        {
            return _isTapActivated;
        }
        set
        {
            if (_isTapActivated != value)
            {
                _isTapActivated = value;
                UpdateHUD();
            }
        }
    }

    bool _isLeanLeftActivated = false;
    public bool IsLeanLeftActivated    // Is lean left button visible
    {
        get
        {
            return _isLeanLeftActivated;
        }
        set
        {
            if (_isLeanLeftActivated != value)
            {
                _isLeanLeftActivated = value;
                UpdateHUD();
            }
        }
    }

    bool _isLeanRightActivated = false;
    public bool IsLeanRightActivated    // Is lean right button visible
    {
        get
        {
            return _isLeanRightActivated;
        }
        set
        {
            if (_isLeanRightActivated != value)
            {
                _isLeanRightActivated = value;
                UpdateHUD();
            }
        }
    }

    /// <summary>
    /// Drives the grab button and highlight of the controlled object rather than a HUD widget.
    /// </summary>
    bool _isPounceActivated = false;
    public bool IsPounceActivated    // Is pounce button visible
    {
        get
        {
            return _isPounceActivated;
        }
        set
        {
            if (_isPounceActivated != value)
            {
                _isPounceActivated = value;
                UpdateHUD();
            }
        }
    }

    /// <summary>
    /// While true, the powerup indicator is hidden whatever time is left.
    /// </summary>
    bool _isPowerupPaused = false;
    public bool IsPowerupPaused    // Is powerup indicator paused
    {
        get
        {
            return _isPowerupPaused;
        }
        set
        {
            if (_isPowerupPaused != value)
            {
                _isPowerupPaused = value;
                UpdateHUD();
            }
        }
    }

    /// <summary>
    /// Set without a change check, so every assignment triggers an update even when the value is
    /// the same.
    /// </summary>
    float _rideIndicatorFactor = 0;
    public float RideIndicatorFactor    // Factor used to bounce in ride indicator [0, 1]
    {
        get
        {
            return _rideIndicatorFactor;
        }
        set
        {
            _rideIndicatorFactor = value;
            UpdateHUD();
        }
    }

    /// <summary>
    /// A change of powerup makes CA_GameHUD hide the previous indicator; setting None hides it
    /// without showing another.
    /// </summary>
    PowerupType _currentPowerup = PowerupType.None;
    public PowerupType CurrentPowerup
    {
        get
        {
            return _currentPowerup;
        }
        set
        {
            _currentPowerup = value;
            UpdateHUD();
        }
    }

    /// <summary>
    /// Fraction of powerup time left; below 0.75 CA_GameHUD blinks the indicator faster as the
    /// fraction falls.
    /// </summary>
    float _percentPowerupLeft = 0f;
    public float PercentPowerupLeft
    {
        get
        {
            return _percentPowerupLeft;
        }
        set
        {
            _percentPowerupLeft = value;
            UpdateHUD();
        }
    }

    /// <summary>
    /// Unlike the change-checked flags, repeated assignments of the same value still trigger
    /// updates; CA_GameHUD replays the clock tween only when the timer's shown state differs from
    /// this value.
    /// </summary>
    bool _clockStarted = false;
    public bool ClockStarted
    {
        get
        {
            return _clockStarted;
        }
        set
        {
            _clockStarted = value;
            UpdateHUD();
        }
    }

    bool _isGoodJobActivated = false;
    public bool IsGoodJobActivated
    {
        get
        {
            return _isGoodJobActivated;
        }
        set
        {
            if (_isGoodJobActivated != value)
            {
                _isGoodJobActivated = value;
                UpdateHUD();
            }
        }
    }

    /// <summary>
    /// Starts true; when false, the pause button is hidden and Pause ignores Escape, app suspension
    /// and the device events.
    /// </summary>
    bool _isPauseEnabled = true;
    public bool IsPauseEnabled
    {
        get
        {
            return _isPauseEnabled;
        }
        set
        {
            _isPauseEnabled = value;
            UpdateHUD();
        }
    }
}
