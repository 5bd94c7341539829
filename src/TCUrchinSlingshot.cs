/*
 * Drops an urchin from the sky as a timed state machine. The sequence runs Inactive, then
 * ShadowMoving (the shadow slides over 1 second), Waiting (2 seconds), Falling (the model drops
 * over 0.5 seconds while the shadow finishes its path) and finally Done. Done plays the explosion
 * and landing sound and swaps the falling collider for the ground collider. Activate, called when
 * the character enters the trigger, starts the sequence, and Fall jumps straight to the drop. The
 * CurrentState setter raises _stateIn so that each state's first Update starts the shared timer.
 * Sellaria_Reset puts everything back to Inactive in Start and each time the object is enabled.
 */
using UnityEngine;

public class TCUrchinSlingshot : TCUrchin
{    
    private const float kShadowMoveTime = 1.0f;
    private const float kWaitMaxTime = 2.0f;
    private const float kFallTime = 0.5f;

    // state
    private bool _stateIn = true;
    private Timer _timer;

    private State _state;

    private State CurrentState
    {
        get { return _state; }

        // The flag is raised only on a real change, so assigning the current state again neither
        // restarts its timer nor repeats its entry step.
        set
        {
            if (_state != value)
            {
                _state = value;
                _stateIn = true;
            }
        }
    }

    // Audio
    public AudioSample SkyFallSound;
    public AudioSample LandFallSound;

    // positions
    [SerializeField]
    private GameObject _colliderOnGround;
    [SerializeField]
    private GameObject _colliderWhenFalling;

    [SerializeField]
    private TransformLerper _urchinModelPositionAnimation;
    [SerializeField]
    private TransformLerper _urchinShadowPositionAnimation;
    [SerializeField]
    private ParticleSystem _urchinExplosionFXInstance;

    /// <summary>
    /// The shadow's percent at the moment the fall began, so the shadow continues from there to the
    /// end instead of jumping.
    /// </summary>
    private float _shadowMoveAdjustStartPercent;

    protected override void Awake()
    {
        base.Awake();

        _timer                          = new Timer(kShadowMoveTime);

        DebugTools.Assert(_urchinModelPositionAnimation != null,    string.Format("TCUrchinSlingshot {0} has no _urchinModelPositionAnimation\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_urchinShadowPositionAnimation != null,   string.Format("TCUrchinSlingshot {0} has no _urchinShadowPositionAnimation\n", DebugTools.GetHierarchy(gameObject)));

        if (_urchinExplosionFXInstance)
        {
            Transform fxTransform = _urchinExplosionFXInstance.transform;
            // Parented to the model's end transform and zeroed there, so the explosion plays at
            // the landing point.
            fxTransform.parent = _urchinModelPositionAnimation.EndTransform;
            GameObjectTools.ChangeTransformToIndentity(fxTransform);
        }

        CurrentState = State.Inactive;
    }

    protected override void Start()
    {
        base.Start();

        Sellaria_Reset();
    }

    public override void Sellaria_Reset()
    {
        _timer.Stop();
        CurrentState                            = State.Inactive;
        // Set directly because the setter does nothing when the state is already Inactive.
        _stateIn                                = true;

        _colliderOnGround.SetActive(false);
        _colliderWhenFalling.SetActive(false);

        _urchinModelPositionAnimation.Percent   = 0.0f;
        _urchinShadowPositionAnimation.Percent  = 0.0f;

        _urchinModelPositionAnimation.gameObject.SetActive(false);
        _urchinShadowPositionAnimation.gameObject.SetActive(false);
    }

    public void OnEnable()
    {
        Sellaria_Reset();

        if (_urchinExplosionFXInstance)
        {
            _urchinExplosionFXInstance.Stop();
        }
    }
    
    protected void Update()
    {
        if (GameFlowManager.IsPaused())
        {
            return;
        }

        switch (CurrentState)
        {
            case State.Inactive:
                break;
            case State.ShadowMoving:
                {
                    if (_stateIn)
                    {
                        _stateIn = false;
                        // The same timer serves every state; each entry step restarts it with that
                        // state's duration.
                        _timer.Start(kShadowMoveTime);
                    }

                    _timer.Update(Time.deltaTime);
                    _urchinShadowPositionAnimation.Percent = _timer.GetPercentTimeElapsed();

                    if (_timer.IsDone())
                    {
                        CurrentState = State.Waiting;
                    }                    
                }
                break;
            case State.Waiting:
                {
                    if (_stateIn)
                    {
                        _stateIn = false;
                        _timer.Start(kWaitMaxTime);
                    }

                    _timer.Update(Time.deltaTime);

                    if (_timer.IsDone())
                    {
                        CurrentState = State.Falling;
                    }                    
                }
                break;
            case State.Falling:
                {
                    if (_stateIn)
                    {
                        _stateIn = false;
                        _timer.Start(kFallTime);

                        _colliderWhenFalling.SetActive(true);
                        // Example: if Fall is called while the shadow is at 0.4, the shadow goes
                        // from 0.4 to 1 over 0.5 seconds and is at 0.7 halfway through.
                        _shadowMoveAdjustStartPercent = _urchinShadowPositionAnimation.Percent;
                    }

                    _timer.Update(Time.deltaTime);

                    _urchinModelPositionAnimation.Percent = _timer.GetPercentTimeElapsed();
                    _urchinShadowPositionAnimation.Percent = Mathf.Lerp(_shadowMoveAdjustStartPercent, 1.0f, _timer.GetPercentTimeElapsed());

                    if (_timer.IsDone())
                    {
                        CurrentState = State.Done;
                    }                    
                }
                break;
            case State.Done:
                {
                    // The entry step runs once; after it, Done does nothing until Sellaria_Reset.
                    if (_stateIn)
                    {
                        _stateIn = false;

                        // As in Awake and OnEnable, the explosion effect may be missing.
                        if (_urchinExplosionFXInstance)
                        {
                            _urchinExplosionFXInstance.Play();
                        }
                        LandFallSound.Play();
                        _colliderWhenFalling.SetActive(false);
                        _colliderOnGround.SetActive(true);
                    }
                    
                }
                break;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the challenge character starts the drop; other colliders entering the trigger are
        // ignored.
        ToxicityChallengeMC toxicityChallengeMC = Sellaria_Collider.GetComponentFromCollider<ToxicityChallengeMC>(other);
        if (toxicityChallengeMC != null)
        {
            Activate();
        }
    }

    public void Activate()
    {
        // Only Inactive and Waiting pass this check; from Waiting, the state changes to
        // ShadowMoving, so the shadow timer and slide start again from zero.
        if (CurrentState != State.ShadowMoving && CurrentState != State.Falling && CurrentState != State.Done)
        {
            _timer.Reset();

            _urchinModelPositionAnimation.gameObject.SetActive(true);
            _urchinShadowPositionAnimation.gameObject.SetActive(true);

            CurrentState = State.ShadowMoving;

            SkyFallSound.Play();
        }
    }

    public void Fall()
    {
        // Allowed from Inactive, ShadowMoving or Waiting; the fall begins on the next unpaused
        // Update.
        if (CurrentState != State.Falling && CurrentState != State.Done)
        {
            CurrentState = State.Falling;
        }
    }

    public enum State
    {
        Inactive        = 0,
        ShadowMoving    = 1,
        Waiting         = 2,
        Falling         = 3,
        Done            = 4,
    }
}
