using UnityEngine;

/// <summary>
/// Control Controller 
/// These classes were set up like this because we wanted to be able to move the base of the objects.
/// Most of the physics are important to have, so instead of moving these peices around, we use empty
/// GameObject that encapsulates the controlled object and only allows specific input and output commands.
/// Having multiple layers like this allows us to disable certain layers to do certain things like when a player wins.
/// It also allows for more polish in adding explosion physics to an object without effecting the underlying controllers.
/// </summary>
public class ChaseBelnonoMCControl : StateMachine
{
    /// <summary>
    /// Values are bit indices into Flags rather than masks, so they run 0..8 and keCount must stay
    /// one past the last index.
    /// </summary>
    public enum eStatusFlags
    {
        ke_RidingBelnono = 0,        ///< Is the ChaseBelnonoMC riding belnono.
        ke_FallingOffBelnono = 1,    ///< Is the ChaseBelnonoMC jumping off of belnono.
        ke_Pouncing = 2,            ///< Is the ChaseBelnonoMC Pouncing.
        ke_EndTransition = 3,       ///< Is the ChaseBelnonoMC is in a transition state towards end.
        ke_EndSequence = 4,         ///< Is the ChaseBelnonoMC is acting through an end sequence.
        ke_Win = 5,                 ///< Is the ChaseBelnonoMC in a win state.
        ke_CannotFallOffBelnono = 6, ///< Has the ChaseBelnonoMC passed a point where it cannot fall off belnono.
        ke_Stunned = 7,             ///< Is the ChaseBelnonoMC stunned.
        ke_Started = 8,             ///< Has the ChaseBelnonoMC started.

        keCount = 9,                ///< Number of different status flags.
    }

    /// <summary>
    /// Values are single-bit masks so several transitions can be combined and tested as a set;
    /// ke_All covers the low 16 bits.
    /// </summary>
    public enum eTransitions
    {
        ke_Death = 1 << 0,          ///< The ChaseBelnonoMC should transition to a death state.
        ke_End = 1 << 1,            ///< The ChaseBelnonoMC should transition to an end state.
        ke_HitObstacle = 1 << 2,    ///< The ChaseBelnonoMC should transition to the HitObstacle State.
        ke_Strafe = 1 << 3,           ///< The ChaseBelnonoMC should transition to the Strafe state.
        ke_Jump = 1 << 4,           ///< The ChaseBelnonoMC should transition to the Jump state.
        ke_Slide = 1 << 5,          ///< The ChaseBelnonoMC should transition to the Slide state.
        ke_Pounce = 1 << 6,         ///< The ChaseBelnonoMC should transition to the Pounce state.
        ke_RideBelnono = 1 << 7,     ///< The ChaseBelnonoMC should transition to the RideBelnono state.
        ke_Run = 1 << 8,            ///< The ChaseBelnonoMC should transition to the Run state.

        ke_All = 0xffff,            ///< All transition should be checked.
    }

    /// <summary>
    /// The hurt timer runs for both periods back to back, so with these values a hit lasts 4.2
    /// seconds in total.
    /// </summary>
    public const float kf_TimeAfterHurtToStartInvulnerability = 2.2f;   ///< Time it takes after a hurt to start the invulnerability effect.
    public const float kf_PostHurtInvulnerabilityTime = 2.0f;           ///< Time you cannot be hurt after being hurt.

    private const int ki_CapMultiplierAmount = 2;   ///< How much a caps worth is multiplied by when double caps.
    private const int ki_BigCapValue = 5;          ///< How much a big cap is worth.

    public ChaseBelnonoMC mo_ControlledObject;                                   ///< Component this controls.

    private Flags<eStatusFlags> mo_StatusFlags = new Flags<eStatusFlags>();     ///< Flags for a ChaseBelnonoMC status.

    private CustomMessageManager mo_CustomMessageManager;                   ///< Manager for Custom Messages.

    private CustomMessage<Vector3> mo_FollowTarget;                         ///< Target follow position for ChaseBelnonoMC to try to reach.

    private CustomMessage<float> mo_LeanForce;                              ///< Message for leaning.

    [SerializeField] private Belnono mo_Belnono;                              ///< Belnono reference for transitioning between Chase/RideBelnono states.

    private Timer mo_HurtTimer;                                             ///< Below zero value for amount of time left to be hurt.

    [SerializeField] private Material mo_HurtMaterial;                      ///< Material to use when hurt.

    private float mf_ScoreMultiplier = 1.0f;                                ///< Multiplier for Score Per Second.

    private bool mb_RideModeAnalog = false;                                 ///< Flag for whether ride mode controlls are analog or not.

    private float mf_AccelerometerXPercent = 0.0f;                          ///< Value specifying how the device is tilted.

    private Timer mo_StrafeTimer;                                           ///< Timer For how much longer the ChaseBelnonoMC is strafing.
    private float mf_TangentialOffset = 0.0f;                               ///< Amount the ChaseBelnonoMC is currently offset from center.
    private bool mb_StrafeLeft = false;                                     ///< Flag for whether the ChaseBelnonoMC is strafing left, if false then right.

    [SerializeField] private ParticlePrefabDictionary _particleDictionaryPrefab; ///< The Particle Dictionary Prefab to Instantiate.
    private ParticlePrefabDictionary _particleDictionary;                        ///< The Particle Dictionary instance.

    private bool mb_HurtEffectOn = false;               ///< Flag whether the Hurt effect state is on.

    private bool mb_InvulnerabilityEffectActive = false;    ///< Flag for whether the Invulnerability effect is active or not.

    [SerializeField] private CoinVaccum _coinVaccumPrefab; ///< Prefab of the coin vacuum used by the magnet powerup.

    public CoinVaccum _coinVaccum; ///< Coin vacuum instance used by the magnet powerup.

    public bool mb_HackRideBelnono = false;  ///< Hack to turn on and off riding belnono on command by the user.

    public Flags<eStatusFlags> StatusFlags
    {
        get { return mo_StatusFlags; }
    }
	
	public float pf_ScoreMultiplier
	{
		get
		{
			return mf_ScoreMultiplier;
		}
		
		set
		{
			mf_ScoreMultiplier = value;
		}
	}

    private Timer po_HurtTimer
    {
        get { return mo_HurtTimer; }
        set { mo_HurtTimer = value; }
    }

    public Material po_HurtMaterial
    {
        get { return mo_HurtMaterial; }
    }

    public bool pb_RideModeAnalog
    {
        get { return mb_RideModeAnalog; }
        set { mb_RideModeAnalog = value; }
    }

    public float pf_AccelerometerXPercent
    {
        get { return mf_AccelerometerXPercent; }
        set { mf_AccelerometerXPercent = value; }
    }

    public ParticlePrefabDictionary ParticleDictionaryPrefab
    {
        get { return _particleDictionaryPrefab; }
    }

    public ParticlePrefabDictionary ParticleDictionary
    {
        get { return _particleDictionary; }
        protected set { _particleDictionary = value; }
    }

    /// <summary>
    /// Initialization that has to occur before the first update gets called.
    /// </summary> 
    protected override void Awake()
    {
        base.Awake();

        // One timer covers the hurt phase and the protection phase: 2.2 + 2.0 = 4.2 seconds, and
        // the invulnerability effect switches on once 2.2 seconds have passed.
        mo_HurtTimer = new Timer(kf_TimeAfterHurtToStartInvulnerability + ChaseBelnonoMCControl.kf_PostHurtInvulnerabilityTime);
        // Stopped at once so IsHurt reports false until Hurt resets the timer.
        mo_HurtTimer.Stop();

        DebugTools.Assert(mo_HurtMaterial != null, string.Format("ChaseBelnonoMC {0} has no mo_HurtMaterial\n", DebugTools.GetHierarchy(gameObject)));

        // Strafe duration comes from the loaded data asset, so that loader must be ready before
        // this Awake runs.
        mo_StrafeTimer = new Timer(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeTime);
        mo_StrafeTimer.Stop();

        // The vacuum is spawned once and only toggled on and off by the magnet powerup callbacks,
        // never destroyed here.
        _coinVaccum = Instantiate(_coinVaccumPrefab) as CoinVaccum;
        _coinVaccum.gameObject.SetActive(false);

        DebugTools.Assert(ParticleDictionaryPrefab != null, string.Format(" {0} has no ParticleDictionaryPrefab\n", DebugTools.GetHierarchy(gameObject)));
        ParticleDictionary = Tools.CreateAndAttachToObject<ParticlePrefabDictionary>(ParticleDictionaryPrefab, transform);

        mo_CustomMessageManager = new CustomMessageManager();

        mo_FollowTarget = new CustomMessage<Vector3>(mo_CustomMessageManager);

        mo_LeanForce = new CustomMessage<float>(mo_CustomMessageManager);
    }

    /// <summary>
    /// Initialization that occurs before the first Update Call.
    /// </summary> 
    protected override void Start()
    {
        base.Start();

        // Snap points come from the controlled object, so AttachToControlledObject has to have run
        // before Start or ControlledObject is null here.
        ParticleDictionary.SetSnapPoints(ControlledObject.po_ParticleSnapPoints.GeneratedDictionary);
    }

    /// <summary>
    /// Clean Up when destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public ChaseBelnonoMC ControlledObject
    {
        get { return mo_ControlledObject; }
    }
   
   /// <summary>
   /// Connect ChaseBelnonoMCControl object to ChaseBelnonoMC.
   /// </summary>
   /// <param name="ao_ControlledObject"> ChaseBelnonoMC to connect to.</param>
    public void AttachToControlledObject(ChaseBelnonoMC ao_ControlledObject)
    {
        mo_ControlledObject = ao_ControlledObject;
        
		Tools.AttachObjectToTarget(this.transform, ao_ControlledObject.transform);
        // The vacuum is parented separately because it is a standalone instance, not a child of
        // this controller.
        Tools.AttachObjectToTarget(this._coinVaccum.transform, ao_ControlledObject.transform);

        // Handlers are added on every attach and never removed here, so attaching twice to the
        // same object makes each collect and powerup event fire twice.
        mo_ControlledObject.CachedCollector.OnCollectDelegate += new Collector.DelegateOnCollect(OnCollect);
        mo_ControlledObject.CachedCollector.OnPowerupStartDelegate += new Collector.DelegateOnPowerupStart(OnPowerupStart);
        mo_ControlledObject.CachedCollector.OnPowerupStopDelegate += new Collector.DelegateOnPowerupStop(OnPowerupStop);
        mo_ControlledObject.CachedCollector.OnPowerupPauseDelegate += new Collector.DelegateOnPowerupPause(OnPowerupPause);
    }

    public CustomMessage<Vector3> TargetPosition
    {
        get { return mo_FollowTarget; }
    }   

    public CustomMessage<float> LeanForce
    {
        get { return mo_LeanForce; }
    }

    public Belnono po_Belnono
    {
        get { return mo_Belnono; }
        set { mo_Belnono = value; }
    }

    /// <summary>
    /// Get values from other objects to be visually represented by this controller.
    /// Doesn't do any Physic calculations.
    /// </summary>    
    protected override void Update()
    {
        // Returning before base.Update also freezes the state machine while paused or before an
        // animator exists.
        if (GameFlowManager.IsPaused() || ControlledObject.po_Animator == null)
        {
            return;
        }

        base.Update();

        // The HUD pounce button is refreshed every frame, so it follows Belnono's pounce window
        // with no separate event.
        UpdatePounceButtonState();

        if (!StatusFlags.GetFlag(eStatusFlags.ke_EndSequence) &&
            !StatusFlags.GetFlag(eStatusFlags.ke_EndTransition))
		{
            // Update Score here because scored distance values are relative to score per second values.
            UpdateScore(Time.deltaTime);
		}

        if (IsHurt())
        {
            // The hurt timer only advances in Update, so hurt and protection time pass in frame
            // time and stop while paused.
            UpdateHurt(Time.deltaTime);
        }
    }

    /// <summary>
    /// Physic based calculations.
    /// </summary>    
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (GameFlowManager.IsPaused())
        {
            return;
        }        
    }

    /// <summary>
    /// Process things that have to wait for the controlled object to process.
    /// </summary>   
    protected override void LateUpdate()
    {
        base.LateUpdate();

        if (GameFlowManager.IsPaused())
        {
            return;
        }

        // Custom messages are flushed after the controlled object has run its own update this
        // frame.
        mo_CustomMessageManager.Update();
    }   

    /// <summary>
    /// Only one transition id is handled per call; a combined mask such as ke_All matches no case
    /// and returns false.
    /// </summary>
    public override bool CheckAndExecuteTransition(int ai_TransitionID)
    {
        switch (ai_TransitionID)
        {
            case (int)eTransitions.ke_Death:
                {
                    return CheckAndExecuteTransition_Death();
                }
            case (int)eTransitions.ke_End:
                {
                    return CheckAndExecuteTransition_End();
                }
            case (int)eTransitions.ke_HitObstacle:
                {
                    return CheckAndExecuteTransition_HitObstacle();
                }
            case (int)eTransitions.ke_Jump:
                {
                    return CheckAndExecuteTransition_Jump();
                }
            case (int)eTransitions.ke_Slide:
                {
                    return CheckAndExecuteTransition_Slide();
                }
            case (int)eTransitions.ke_Strafe:
                {
                    return CheckAndExecuteTransition_Strafe();
                }
            case (int)eTransitions.ke_Pounce:
                {
                    return CheckAndExecuteTransition_Pounce();
                }
            case (int)eTransitions.ke_RideBelnono:
                {
                    return CheckAndExecuteTransition_RideBelnono();
                }
            case (int)eTransitions.ke_Run:
                {
                    return CheckAndExecuteTransition_Run();
                }
            default:
                {
                    return false;
                }
        }
    }

    /// <summary>
    /// Death is never detected here, so the Death transition never fires.
    /// </summary>
    public bool CheckDeath()
    {
        return false;
    }

    public virtual bool CheckAndExecuteTransition_Death()
    {
        if (CheckDeath())
        {
        }

        return false;
    }

    public bool CheckEnd()
    {
        return StatusFlags.GetFlag(eStatusFlags.ke_EndSequence);
    }

    public virtual bool CheckAndExecuteTransition_End()
    {
        if (CheckEnd())
        {
            return ChangeState(typeof(ChaseBelnonoMCState_End));
        }

        return false;
    }

    public bool CheckHitObstacle()
    {
        if (ChaseBelnonoGameManager.Instance.HackInvincibility)
        {
            return false;
        }

        // A hit is ignored during the end sequence, during the whole 4.2 second hurt window and
        // under the invulnerability powerup.
        return !StatusFlags.GetFlag(eStatusFlags.ke_EndTransition) &&
            !StatusFlags.GetFlag(eStatusFlags.ke_EndSequence) &&
            ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_Hit) &&
            !IsHurt() &&
            ControlledObject.CachedCollector.ActivePowerupType != PowerupType.Invulnerability;
    }

    public virtual bool CheckAndExecuteTransition_HitObstacle()
    {
        if (CheckHitObstacle())
        {
            return ChangeState(typeof(ChaseBelnonoMCState_HitObstacle));
        }

        return false;
    }

    public bool CheckJump()
    {
        return ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_Jump);
    }

    public virtual bool CheckAndExecuteTransition_Jump()
    {
        if (CheckJump())
        {
            return ChangeState(typeof(ChaseBelnonoMCState_Jump));
        }

        return false;
    }

    public bool CheckSlide()
    {
        return ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_Slide);
    }

    public virtual bool CheckAndExecuteTransition_Slide()
    {
        if (CheckSlide())
        {
            return ChangeState(typeof(ChaseBelnonoMCState_Slide));
        }

        return false;
    }

    /// <summary>
    /// Strafing never changes state; lane changes are handled by the strafe timer inside the run
    /// state.
    /// </summary>
    public bool CheckStrafe()
    {
        return false;
    }

    public virtual bool CheckAndExecuteTransition_Strafe()
    {
        if (CheckStrafe())
        {
            return ChangeState(typeof(ChaseBelnonoMCState_Strafe));
        }

        return false;
    }


    public bool CheckPounce()
    {
        return CanPounce() && ControlledObject.CheckEvent(ChaseBelnonoMC.eEvents.ke_BelnonoTapped);
    }

    public virtual bool CheckAndExecuteTransition_Pounce()
    {
        if (CheckPounce())
        {
            return ChangeState(typeof(ChaseBelnonoMCState_Pounce));
        }

        return false;
    }

    public bool CheckRideBelnono()
    {
        return mb_HackRideBelnono;
    }

    public virtual bool CheckAndExecuteTransition_RideBelnono()
    {
        if (CheckRideBelnono())
        {
            return ChangeState(typeof(ChaseBelnonoMCState_RideBelnono));
        }

        return false;
    }

    public bool CheckRun()
    {
        // Running needs a spline to follow; with no spline data the Run transition never fires.
        return SplineFollowerData != null;
    }

    public virtual bool CheckAndExecuteTransition_Run()
    {
        if (CheckRun())
        {
            return ChangeState(typeof(ChaseBelnonoMCState_Run));
        }

        return false;
    }

    public float GetDistanceToBelnono()
    {
        return (po_Belnono.GetPosition() - ControlledObject.GetPosition()).magnitude;
    }

    public float GetForwardDistanceToBelnono()
    {
        // Only the part of the gap along the runner's forward axis is counted, so a sideways
        // offset from a lane change does not add to it.
        return Vector3.Project(po_Belnono.GetPosition() - ControlledObject.GetPosition(), ControlledObject.GetTransform_Forward()).magnitude;
    }

    public SplineFollowerData SplineFollowerData
    {
        get { return ControlledObject.po_SplineFollowerData; }
    }
    
    public void UpdatePounceButtonState()
    {
        ManagerSingleton<CA_HUDData>.Instance.IsPounceActivated = CanPounce();
    }

    public bool CanPounce()
    {
        // A pounce needs Belnono to open the window and the runner to be on foot, not stunned and
        // not falling, in a playable phase.
        return po_Belnono.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_CanPounce) &&
            !StatusFlags.GetFlag(eStatusFlags.ke_RidingBelnono) && 
            !StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Stunned) &&
            !StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_FallingOffBelnono) && 
            ((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsInPlayableGamePhase();
    }

    public void StopHurt()
    {
		mo_HurtTimer.Stop();
    }

    /// <summary>
    /// Restarts the full hurt window from zero even if one was already running.
    /// </summary>
    public void Hurt()
    {    
        mo_HurtTimer.Reset();
    }

    public void UpdateHurt(float af_DeltaTime)
    {
        if (!mo_HurtTimer.IsDone())
        {
            // The elapsed time is read before the update so the 2.2 second threshold is crossed
            // exactly once, even when one frame jumps past it.
            float lf_TimeElapsedBeforeUpdate = mo_HurtTimer.GetTimeElapsed();

            mo_HurtTimer.Update(af_DeltaTime);

            // Check for transition from hurt state to invulnerability state.
            if (lf_TimeElapsedBeforeUpdate < kf_TimeAfterHurtToStartInvulnerability &&
                mo_HurtTimer.GetTimeElapsed() > kf_TimeAfterHurtToStartInvulnerability)
            {
                mb_HurtEffectOn = true;
                UpdateInvulnerabilityEffectState();
            }

            if (mo_HurtTimer.IsDone())
            {
                mb_HurtEffectOn = false;
                UpdateInvulnerabilityEffectState();
            }
        }
    }

    public bool IsHurt()
    {
        return !mo_HurtTimer.IsDone();
    }

    public void UpdateScore(float af_DeltaTime)
    {
        if (((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsInPlayableGamePhase() && !ManagerSingleton<GameManager>.Instance.IsTutorialLevel)
        {
            // The factor is 0 at or inside the max-score distance and 1 at or beyond the min-score
            // distance.
            float lf_ScoreFactor = Tools.ToClampedPercent(GetDistanceToBelnono(), AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.DistanceFromBelnonoForMaxScore, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.DistanceFromBelnonoForMinScore);

            // Cuadratic score reward
            lf_ScoreFactor = 1.0f - lf_ScoreFactor * lf_ScoreFactor;

            float lf_ScorePerSecond =
                AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.ConstantScorePerSecond +
                Tools.PercentToRange(lf_ScoreFactor, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.MinScorePerSecond,
                AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.MaxScorePerSecond);

            GameData.Instance.AddDistanceScore(pf_ScoreMultiplier * lf_ScorePerSecond * af_DeltaTime);            
        }
    }

    public void UpdateRun()
    {
        // update animator
        mo_ControlledObject.po_Animator.SetFloat("Moving Speed", mo_ControlledObject.RunSpeed);

        // Check if starting a strafe.
        if (ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_StrafeLeft) ||
            ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_StrafeRight))
        {
            // A new swipe restarts the strafe even in the middle of one, and left wins when both
            // events are present.
            mo_StrafeTimer.Reset();
            mb_StrafeLeft = ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_StrafeLeft);
        }

        if (ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_CollisionWithBelnono))
        {
            // Bumping into Belnono makes Belnono speed up rather than stopping the runner.
            po_Belnono.po_EventReceiver.SendEvent(BelnonoEventList.eEvents.ke_SpeedBoost);
        }
    }

    public void FixedUpdateRun()
    {
        // The offset is recalculated from zero each physics step, so the lane offset is never
        // carried over between steps.
        mf_TangentialOffset = 0.0f;

        // Check if currently strafing.
        if (!mo_StrafeTimer.IsDone())
        {
            // The strafe eases out to full distance in its opening part, holds, then eases back to
            // zero in its final part, so the runner drifts aside and then returns to centre.
            if (mo_StrafeTimer.GetPercentTimeElapsed() <= AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeInTimePercent)
            {
                mf_TangentialOffset = Equations.EaseOutQuad(
                        mo_StrafeTimer.GetPercentTimeElapsed(), 
                        0.0f, 
                        AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeDistance, 
                        AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeInTimePercent);
            }
            else if (mo_StrafeTimer.GetPercentTimeLeft() < AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeOutTimePercent)
            {
                mf_TangentialOffset = Equations.EaseOutQuad(
                        mo_StrafeTimer.GetPercentTimeLeft(),
                        0.0f,
                        AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeDistance,
                        AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeOutTimePercent);
            }
            else
            {
                mf_TangentialOffset = AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeDistance;
            }
            
            // Determine direction of strafe.
            if (mb_StrafeLeft)
            {
                // Left is the negative tangential side of the spline.
                mf_TangentialOffset *= -1.0f;
            }

            // The timer is advanced after the offset is read, so the first step after a reset uses
            // zero elapsed time.
            mo_StrafeTimer.Update(Time.fixedDeltaTime);
        }
        else
        {
            mf_TangentialOffset = 0.0f;
        }

        // Speed moves toward TopSpeed by at most acceleration times the step, so it never
        // overshoots.
        ControlledObject.RunSpeed = Tools.MoveToTargetValue(
            ControlledObject.RunSpeed,
            ControlledObject.TopSpeed,
            ControlledObject.GetAcceleration() * Time.fixedDeltaTime);

        float speedBoostMultiplier = GetSpeedBoostMultiplier();

        // The boost multiplies the speed passed to the spline follower only; the stored RunSpeed
        // stays unboosted.
        mo_ControlledObject.SplineFollowerPhysic.FixedExecute(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.FollowNodeDistance,
                                                                  mo_ControlledObject.RunSpeed * speedBoostMultiplier, /// << multiply by pickup
                                                                  mo_ControlledObject.po_RigidBody,
                                                                  true,
                                                                  mf_TangentialOffset);
    }

    private void OnCollect( Collectable collectable)
    {
        // An exact type match is used, so subclasses of Coin fall through to the later branches.
        if (collectable.GetType() == typeof(Coin))
        {
            int li_CoinsGained = (int)(collectable as Coin).Value;

            if (mo_ControlledObject.CachedCollector.ActivePowerupType == PowerupType.CoinMultiplier)
            {
                // With the coin multiplier active a coin worth 3 gives 3 * 2 = 6.
                li_CoinsGained *= ki_CapMultiplierAmount;
            }

            GameData.Instance.AddCoins(li_CoinsGained, true);
        }
        else if (collectable.CollectableType == CollectableType.ScareCard)
        {
            // Each scare card also gives the big cap value of 5 coins.
            GameData.Instance.AddCoins(ki_BigCapValue, true);
            GameData.Instance.AddRandomScareCard();
        }
        else if (collectable.GetType() == typeof(PowerupBigCap))
        {
            GameData.Instance.AddCoins(Powerup.GetIntParam1(PowerupType.BigCoin), true);
        }
        else if (collectable.GetType() == typeof(PowerupTimeBonus))
        {
            ChaseBelnonoGameManager.Instance.AddTime(Powerup.GetFloatParam2(PowerupType.TimeBonus));
        }
    }

    /// <summary>
    /// Turns off all visual powerups.
    /// </summary>
    public void StopPowerups()
    {
        if (mo_ControlledObject.CachedCollector.ActivePowerupType != PowerupType.None)
        {
            mo_ControlledObject.CachedCollector.EndCurrentPowerup();
        }
    }

    private void OnPowerupStart(PowerupType powerupType)
    {
        switch (powerupType)
        {
            case PowerupType.Invulnerability:
                UpdateInvulnerabilityEffectState();
                break;
            case PowerupType.CoinMultiplier:
                break;
            case PowerupType.SpeedBoost:
                ParticleDictionary.Play("SpeedBoost");
                break;
            case PowerupType.Magnet:
                ParticleDictionary.Play("CapMagnet");
                _coinVaccum.gameObject.SetActive(true);
                break;
        }
    }

    private void OnPowerupStop(PowerupType powerupType)
    {
        switch (powerupType)
        {
            case PowerupType.Invulnerability:
                UpdateInvulnerabilityEffectState();
                break;
            case PowerupType.CoinMultiplier:
                break;
            case PowerupType.SpeedBoost:
                ParticleDictionary.Stop("SpeedBoost");
                break;
            case PowerupType.Magnet:
                ParticleDictionary.Stop("CapMagnet");
                _coinVaccum.gameObject.SetActive(false);
                break;
        }
    }

    private void OnPowerupPause(PowerupType powerupType, bool pause)
    {
        switch (powerupType)
        {
            case PowerupType.Invulnerability:
                UpdateInvulnerabilityEffectState();
                break;
            case PowerupType.CoinMultiplier:
                break;
            case PowerupType.SpeedBoost:
                if (pause)
                {
                    ParticleDictionary.Stop("SpeedBoost");
                }
                else
                {
                    ParticleDictionary.Play("SpeedBoost");
                }
                break;
            case PowerupType.Magnet:
                if (pause)
                {
                    ParticleDictionary.Stop("CapMagnet");
                    _coinVaccum.gameObject.SetActive(false);
                }
                else
                {
                    ParticleDictionary.Play("CapMagnet");
                    _coinVaccum.gameObject.SetActive(true);
                }
                break;
        }
    }

    public float GetSpeedBoostMultiplier()
    {
        float multiplier = 1.0f;
        
        if (mo_ControlledObject.CachedCollector.ActivePowerupType == PowerupType.SpeedBoost )
        {
            float boostAmount = Powerup.GetFloatParam2(PowerupType.SpeedBoost);
            float timeElapsed = mo_ControlledObject.CachedCollector.ActivePowerupTimer.GetPercentTimeElapsed();
            float timeLeft = mo_ControlledObject.CachedCollector.ActivePowerupTimer.GetPercentTimeLeft();

            // The elapsed and left times are parts of the boost's duration, as the percent
            // settings of the ease-in and ease-out windows are.
            if( timeElapsed <= AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostInTimePercent )
            {
                multiplier = Equations.EaseOutQuad(timeElapsed, 1.0f,
                                                   boostAmount, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostInTimePercent );
            }
            else if ( timeLeft < AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostOutTimePercent )
            {
                multiplier = Equations.EaseOutQuad(timeLeft, 1.0f,
                                                   boostAmount, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostOutTimePercent);
            }
            else
            {
                // Between the ramps the speed is scaled by 1 + boost, so a boost of 0.5 moves the
                // runner at 1.5 times its speed.
                multiplier = 1.0f + boostAmount;
            }
        }
        
        return multiplier;
    }

    /// <summary>
    /// Handels the invulnerability effect.
    /// </summary>
    private void UpdateInvulnerabilityEffectState()
    {
        // Determine if Invulnerability visuals should be on or off.
        bool lb_EffectShouldBeOn = (mb_HurtEffectOn ||
                        (ControlledObject.CachedCollector.ActivePowerupType == PowerupType.Invulnerability && !ControlledObject.CachedCollector.Paused));
                        
        // Check if state has changed.
        if (lb_EffectShouldBeOn != mb_InvulnerabilityEffectActive)
        {
            if (lb_EffectShouldBeOn)
            {
                ParticleDictionary.Play("Invulnerability");
            }
            else
            {
                ParticleDictionary.Stop("Invulnerability");
            }
            
            mb_InvulnerabilityEffectActive = lb_EffectShouldBeOn;
        }
    }

    public override void Reset()
    {
        base.Reset();

        ControlledObject.Reset();
        // Flags are cleared after the controlled object is reset, so nothing set during that reset
        // survives.
        StatusFlags.ClearAllFlags();
    }
}
