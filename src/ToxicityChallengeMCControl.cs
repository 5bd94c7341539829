using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Control of the Toxicity Challenge runner: an object between the runner (ToxicityChallengeMC) and
/// its controller that holds the run's state machine (the ToxicityChallengeMCState_* components on
/// this object). It moves the runner along the lane splines of the track, changes lanes, carries
/// the jump height, counts and applies the urchins that stick to the runner, and keeps the time the
/// runner cannot be hurt.
/// The states ask for transitions with masks of ToxicityChallengeMC.eEvents transition bits; the
/// win and the end of the clock are taken from the runner's status flags whatever the state.
/// </summary>
public class ToxicityChallengeMCControl : StateMachine
{
    public const float kf_LaneChangeTime = 0.2f;           ///< Time it takes to move to the next lane.

    public ToxicityChallengeMC mo_ControlledObject;         ///< Component this controls.

    [SerializeField] private ParticlePrefabDictionary _particleDictionaryPrefab; ///< The Particle Dictionary Prefab to Instantiate.
    private ParticlePrefabDictionary _particleDictionary;                        ///< The Particle Dictionary instance.

    private CustomMessageManager mo_CustomMessageManager;   ///< Manager for Custom Messages.
    private CustomMessage<TCUrchin> mo_UrchinHit;           ///< Urchin picked up this frame.

    private ToxicityChallengeMCController.eLanes me_CurrentLane = ToxicityChallengeMCController.eLanes.ke_Lane3;
    private ToxicityChallengeMCController.eLanes me_TargetLane = ToxicityChallengeMCController.eLanes.ke_Lane3;
    private Queue<int> mo_LaneChangeRequests = new Queue<int>();  ///< Lane steps (-1 left, +1 right) not started yet.
    private Timer mo_LaneChangeTimer;
    private float mf_LaneChangeStartOffset;                 ///< Sideways distance from the old lane to the new one.

    private Vector3 mv3_SplinePosition;
    private Vector3 mv3_PreviousSplinePosition;
    private float mf_YVelocity;
    private bool mb_OnSpline = true;                        ///< The runner stands on its spline (not in the air).

    private int mi_TotalNumUrchins;
    private UrchinSpeedInfo mo_UrchinSpeedInfo;             ///< Slowdown of the last urchin, null when none slows the runner.
    private Timer mo_UrchinTimer;

    private Timer mo_InvulnerabilityTimer;                  ///< Time left that the runner cannot be hurt.

    private bool mb_WinStarted;
    private bool mb_FailByClockStarted;

    public ToxicityChallengeMC ControlledObject
    {
        get { return mo_ControlledObject; }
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

    public ToxicityChallengeMCController.eLanes pe_CurrentLane
    {
        get { return me_CurrentLane; }
        set { me_CurrentLane = value; }
    }

    public ToxicityChallengeMCController.eLanes pe_TargetLane
    {
        get { return me_TargetLane; }
        set { me_TargetLane = value; }
    }

    public bool pb_ChangeLaneRequested
    {
        get { return mo_LaneChangeRequests.Count > 0; }
    }

    public int LaneChangeRequestCount
    {
        get { return mo_LaneChangeRequests.Count; }
    }

    public CustomMessage<TCUrchin> UrchinHit
    {
        get { return mo_UrchinHit; }
    }

    public int TotalNumUrchins
    {
        get { return mi_TotalNumUrchins; }
        set { mi_TotalNumUrchins = value; }
    }

    public bool HasUrchin
    {
        get { return mo_UrchinSpeedInfo != null; }
    }

    /// <summary>
    /// The runner's point on its spline after the last physics step, and the one before.
    /// </summary>
    public Vector3 SplinePosition
    {
        get { return mv3_SplinePosition; }
    }

    public Vector3 PreviousSplinePosition
    {
        get { return mv3_PreviousSplinePosition; }
    }

    public float YVelocity
    {
        get { return mf_YVelocity; }
        set { mf_YVelocity = value; }
    }

    public bool Grounded
    {
        get { return mb_OnSpline || ControlledObject.IsGrounded; }
    }

    protected override void Awake()
    {
        base.Awake();

        mo_LaneChangeTimer = new Timer(kf_LaneChangeTime);
        mo_LaneChangeTimer.Stop();
        mo_UrchinTimer = new Timer();
        mo_InvulnerabilityTimer = new Timer();

        DebugTools.Assert(ParticleDictionaryPrefab != null, string.Format(" {0} has no ParticleDictionaryPrefab\n", DebugTools.GetHierarchy(gameObject)));
        ParticleDictionary = Tools.CreateAndAttachToObject<ParticlePrefabDictionary>(ParticleDictionaryPrefab, transform);

        mo_CustomMessageManager = new CustomMessageManager();
        mo_UrchinHit = new CustomMessage<TCUrchin>(mo_CustomMessageManager);
    }

    /// <summary>
    /// AttachToControlledObject has to have run before Start.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        ParticleDictionary.SetSnapPoints(ControlledObject.po_ParticleSnapPoints.GeneratedDictionary);
    }

    /// <summary>
    /// Parents this control under the runner and listens to the runner's pick-ups.
    /// </summary>
    public void AttachToControlledObject(ToxicityChallengeMC ao_ControlledObject)
    {
        mo_ControlledObject = ao_ControlledObject;

        Tools.AttachObjectToTarget(this.transform, ao_ControlledObject.transform);

        mo_ControlledObject.CachedCollector.OnCollectDelegate += new Collector.DelegateOnCollect(OnCollect);
        mo_ControlledObject.CachedCollector.OnPowerupStartDelegate += new Collector.DelegateOnPowerupStart(OnPowerupStart);
        mo_ControlledObject.CachedCollector.OnPowerupStopDelegate += new Collector.DelegateOnPowerupStop(OnPowerupStop);
    }

    /// <summary>
    /// Readies a run once the runner has been placed on its spline: the lane is the one it
    /// follows, no lane change, jump, urchin or protection is left over, and the idle runner is
    /// told to start.
    /// </summary>
    public void Init()
    {
        me_CurrentLane = GetLane(ControlledObject.SplineFollowerData.SplineType);
        me_TargetLane = me_CurrentLane;
        mo_LaneChangeRequests.Clear();
        mo_LaneChangeTimer.Stop();
        mf_LaneChangeStartOffset = 0.0f;

        mv3_SplinePosition = ControlledObject.SplineFollowerData.GetCurrentPosition();
        mv3_PreviousSplinePosition = mv3_SplinePosition;
        mf_YVelocity = 0.0f;
        mb_OnSpline = true;

        mi_TotalNumUrchins = 0;
        mo_UrchinSpeedInfo = null;
        mo_UrchinTimer.Stop();
        ControlledObject.Animator.SetFloat("Limp", 0.0f);
        if (ControlledObject.Urchins != null)
        {
            foreach (TCUrchinOnMC urchin in ControlledObject.Urchins)
            {
                urchin.gameObject.SetActive(false);
            }
        }

        mo_InvulnerabilityTimer.Stop();
        mb_WinStarted = false;
        mb_FailByClockStarted = false;

        ControlledObject.SendEvent(ToxicityChallengeMC.eEvents.StartRun);
    }

    protected override void Update()
    {
        if (GameFlowManager.IsPaused() || ControlledObject == null || ControlledObject.Animator == null)
        {
            return;
        }

        CheckStatusTransitions();

        base.Update();

        mo_InvulnerabilityTimer.Update(Time.deltaTime);
        UpdateUrchin(Time.deltaTime);
        UpdateScore(Time.deltaTime);
    }

    protected override void FixedUpdate()
    {
        if (GameFlowManager.IsPaused())
        {
            return;
        }

        base.FixedUpdate();
    }

    /// <summary>
    /// Custom messages are flushed after the states have read them this frame.
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();

        if (GameFlowManager.IsPaused())
        {
            return;
        }

        mo_CustomMessageManager.Update();
    }

    /// <summary>
    /// The win (set by the game manager on the last block) starts the braking once; the end of the
    /// clock offers the second chance when the run may still have it, else the runner dies.
    /// </summary>
    private void CheckStatusTransitions()
    {
        if (ControlledObject.StatusFlags.GetFlag(ToxicityChallengeMC.eStatusFlags.Win))
        {
            if (!mb_WinStarted)
            {
                mb_WinStarted = true;
                ChangeState(typeof(ToxicityChallengeMCState_Win));
            }
            return;
        }

        if (ControlledObject.StatusFlags.GetFlag(ToxicityChallengeMC.eStatusFlags.FailByClock))
        {
            if (!mb_FailByClockStarted)
            {
                mb_FailByClockStarted = true;
                if (ToxicityChallengeGameManager.Instance.CanUseSaveMe())
                {
                    ChangeState(typeof(ToxicityChallengeMCState_Limbo));
                }
                else
                {
                    ChangeState(typeof(ToxicityChallengeMCState_Death));
                }
            }
        }
        else
        {
            mb_FailByClockStarted = false;
        }
    }

    /// <summary>
    /// Only one transition id is handled per call. Lane requests, pick-ups and writhing change no
    /// state: lanes change inside the running states (UpdateLaneChange), pick-ups are counted as
    /// they are collected.
    /// </summary>
    public override bool CheckAndExecuteTransition(int au16_TransitionID)
    {
        switch (au16_TransitionID)
        {
            case (int)ToxicityChallengeMC.eEvents.StartRun:
                {
                    return ControlledObject.CheckEvent(ToxicityChallengeMC.eEvents.StartRun) && ChangeState(typeof(ToxicityChallengeMCState_Start));
                }
            case (int)ToxicityChallengeMC.eEvents.Jump:
                {
                    return ControlledObject.EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>(ToxicityChallengeMCEventList.eEvents.ke_Jump) && ChangeState(typeof(ToxicityChallengeMCState_Jump));
                }
            case (int)ToxicityChallengeMC.eEvents.Slide:
                {
                    return ControlledObject.EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>(ToxicityChallengeMCEventList.eEvents.ke_Slide) && ChangeState(typeof(ToxicityChallengeMCState_Slide));
                }
            case (int)ToxicityChallengeMC.eEvents.Hurt:
                {
                    return CheckHurt() && ChangeState(typeof(ToxicityChallengeMCState_Hurt));
                }
            case (int)ToxicityChallengeMC.eEvents.HitUrchin:
                {
                    return CheckHitUrchin() && ChangeState(typeof(ToxicityChallengeMCState_HitUrchin));
                }
            default:
                {
                    return false;
                }
        }
    }

    /// <summary>
    /// Hits count only while the runner is not protected: after a hurt, under the invulnerability
    /// powerup, or with the invincibility hack.
    /// </summary>
    public bool IsInvulnerable()
    {
        return !mo_InvulnerabilityTimer.IsDone() ||
            ControlledObject.CachedCollector.ActivePowerupType == PowerupType.Invulnerability ||
            ToxicityChallengeGameManager.Instance.HackInvincibility;
    }

    public bool CheckHurt()
    {
        return ControlledObject.EventReceiver.CheckEvent<ToxicityChallengeMCEventList.eEvents>(ToxicityChallengeMCEventList.eEvents.ke_Hurt) &&
            !IsInvulnerable();
    }

    /// <summary>
    /// A failed-run hack always counts; otherwise an urchin picked up this frame.
    /// </summary>
    public bool CheckHitUrchin()
    {
        return ControlledObject.CheckEvent(ToxicityChallengeMC.eEvents.HackFail) ||
            (UrchinHit.Get() != null && !IsInvulnerable());
    }

    /// <summary>
    /// The runner cannot be hurt for that many seconds from now (0 ends the protection).
    /// </summary>
    public void Hurt(float af_InvulnerabilityTime)
    {
        mo_InvulnerabilityTimer.Start(af_InvulnerabilityTime);
    }

    //*****************************************************************************************************************
    #region Lanes

    public static SplineType GetSplineType(ToxicityChallengeMCController.eLanes ae_Lane)
    {
        return (SplineType)((int)SplineType.eToxicityChallengeLane_01 << (int)ae_Lane);
    }

    public static ToxicityChallengeMCController.eLanes GetLane(SplineType ae_SplineType)
    {
        for (int i = 0; i < (int)ToxicityChallengeMCController.eLanes.ke_Count; ++i)
        {
            if (GetSplineType((ToxicityChallengeMCController.eLanes)i) == ae_SplineType)
            {
                return (ToxicityChallengeMCController.eLanes)i;
            }
        }
        return ToxicityChallengeMCController.eLanes.ke_Lane3;
    }

    /// <summary>
    /// Asks for the next lane to the right (+1) or left (-1); requests are taken one at a time by
    /// UpdateLaneChange.
    /// </summary>
    public void RequestLaneChange(int ai_Direction)
    {
        mo_LaneChangeRequests.Enqueue(ai_Direction);
    }

    public bool IsChangingLane()
    {
        return !mo_LaneChangeTimer.IsDone();
    }

    /// <summary>
    /// Starts the next requested lane change once the last one is over. A request past the outer
    /// lanes is dropped. The runner follows the new lane's spline at once, offset sideways by the
    /// distance to the old lane, and the offset closes over kf_LaneChangeTime.
    /// </summary>
    public void UpdateLaneChange()
    {
        if (IsChangingLane() || mo_LaneChangeRequests.Count == 0)
        {
            return;
        }

        int li_TargetLane = (int)me_CurrentLane + mo_LaneChangeRequests.Dequeue();
        if (li_TargetLane < 0 || li_TargetLane >= (int)ToxicityChallengeMCController.eLanes.ke_Count)
        {
            return;
        }

        SplineFollowerData lo_SplineFollowerData = ControlledObject.SplineFollowerData;
        Vector3 lv3_OldPosition = lo_SplineFollowerData.GetCurrentPosition();
        Vector3 lv3_Forward = lo_SplineFollowerData.GetNextPosition(ToxicityChallengeMC.kFollowNodeDistance) - lv3_OldPosition;
        lv3_Forward.y = 0.0f;

        me_TargetLane = (ToxicityChallengeMCController.eLanes)li_TargetLane;
        lo_SplineFollowerData.SplineType = GetSplineType(me_TargetLane);
        lo_SplineFollowerData.SetNearestPosition(lv3_OldPosition, 0.0f);

        Vector3 lv3_Right = Vector3.Cross(Vector3.up, lv3_Forward.normalized);
        mf_LaneChangeStartOffset = Vector3.Dot(lv3_OldPosition - lo_SplineFollowerData.GetCurrentPosition(), lv3_Right);
        mo_LaneChangeTimer.Reset();
    }

    #endregion
    //*****************************************************************************************************************

    /// <summary>
    /// One physics step of running: along the spline at RunSpeed (boosted while the speed powerup
    /// is on), sideways while changing lane, and up and down by YVelocity under the data's gravity,
    /// landing on the spline.
    /// </summary>
    public void FixedUpdateRun()
    {
        float lf_DeltaTime = Time.fixedDeltaTime;

        float lf_TangentialOffset = 0.0f;
        if (IsChangingLane())
        {
            lf_TangentialOffset = mf_LaneChangeStartOffset * mo_LaneChangeTimer.GetPercentTimeLeft();
            mo_LaneChangeTimer.Update(lf_DeltaTime);
            if (mo_LaneChangeTimer.IsDone())
            {
                me_CurrentLane = me_TargetLane;
            }
        }

        Rigidbody lo_RigidBody = ControlledObject.RigidBody;
        ControlledObject.SplineFollowerPhysic.FixedExecute(ToxicityChallengeMC.kFollowNodeDistance,
                                                           ControlledObject.RunSpeed * GetSpeedBoostMultiplier(),
                                                           lo_RigidBody,
                                                           true,
                                                           lf_TangentialOffset);

        mv3_PreviousSplinePosition = mv3_SplinePosition;
        mv3_SplinePosition = ControlledObject.SplineFollowerData.GetCurrentPosition();

        Vector3 lv3_Position = lo_RigidBody.position;
        lv3_Position.y += mf_YVelocity * lf_DeltaTime;
        mf_YVelocity -= AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.Gravity * lf_DeltaTime;

        mb_OnSpline = lv3_Position.y <= mv3_SplinePosition.y;
        if (mb_OnSpline)
        {
            lv3_Position.y = mv3_SplinePosition.y;
            mf_YVelocity = 0.0f;
        }
        lo_RigidBody.MovePosition(lv3_Position);
    }

    public float GetSpeedBoostMultiplier()
    {
        if (ControlledObject.CachedCollector.ActivePowerupType == PowerupType.SpeedBoost)
        {
            // A boost of 0.5 moves the runner at 1.5 times its speed.
            return 1.0f + Powerup.GetFloatParam2(PowerupType.SpeedBoost);
        }
        return 1.0f;
    }

    /// <summary>
    /// Distance points while the run is playable (not in the tutorial): PointsPerSecondAtMaxSpeed
    /// at top speed, less when slower.
    /// </summary>
    private void UpdateScore(float af_DeltaTime)
    {
        ToxicityChallengeGameManager lo_GameManager = ToxicityChallengeGameManager.Instance;
        if (lo_GameManager.IsInPlayableGamePhase() && !lo_GameManager.IsTutorialLevel && ControlledObject.TopSpeed > 0.0f)
        {
            float lf_PointsPerSecond = AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.PointsPerSecondAtMaxSpeed * ControlledObject.RunSpeed / ControlledObject.TopSpeed;
            GameData.Instance.AddDistanceScore(lf_PointsPerSecond * af_DeltaTime);
        }
    }

    //*****************************************************************************************************************
    #region Urchins

    /// <summary>
    /// One more urchin sticks to the runner: it shows on the runner's next anchor, the clock loses
    /// TimeLostPerUrchin, and the runner slows down (and limps) as that urchin count's
    /// UrchinSpeedInfo says.
    /// </summary>
    public void AddUrchin(TCUrchin ao_Urchin)
    {
        ++mi_TotalNumUrchins;
        ControlledObject.CurrentNumUrchins = mi_TotalNumUrchins;
        ManagerSingleton<TC_HUDData>.Instance.UrchinCount = mi_TotalNumUrchins;

        TCUrchinOnMC[] lo_Urchins = ControlledObject.Urchins;
        if (lo_Urchins != null && mi_TotalNumUrchins <= lo_Urchins.Length)
        {
            lo_Urchins[mi_TotalNumUrchins - 1].OnUrchinAttached(ao_Urchin);
        }

        ToxicityChallengeGameManager.Instance.RemoveTime(AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TimeLostPerUrchin);

        UrchinSpeedInfo[] lo_SpeedInfos = AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.UrchinSpeedInfo;
        if (lo_SpeedInfos != null && lo_SpeedInfos.Length > 0)
        {
            mo_UrchinSpeedInfo = lo_SpeedInfos[Mathf.Min(mi_TotalNumUrchins, lo_SpeedInfos.Length) - 1];
            mo_UrchinTimer.Start(mo_UrchinSpeedInfo.TotalTime);
        }
    }

    private void UpdateUrchin(float af_DeltaTime)
    {
        if (mo_UrchinSpeedInfo == null)
        {
            return;
        }

        mo_UrchinTimer.Update(af_DeltaTime);
        if (mo_UrchinTimer.IsDone())
        {
            StopUrchin(false);
            return;
        }

        float lf_SlowFactor = mo_UrchinSpeedInfo.GetSlowFactor(mo_UrchinTimer.GetTimeElapsed());
        ControlledObject.TargetRunSpeed = ControlledObject.TopSpeed * Mathf.Lerp(1.0f, mo_UrchinSpeedInfo.SpeedRatio, lf_SlowFactor);
        ControlledObject.Animator.SetFloat("Limp", lf_SlowFactor);
    }

    /// <summary>
    /// Ends the urchins' slowdown; with ab_All the urchins stuck on the runner burst off too.
    /// </summary>
    public void StopUrchin(bool ab_All)
    {
        mo_UrchinSpeedInfo = null;
        mo_UrchinTimer.Stop();
        ControlledObject.TargetRunSpeed = ControlledObject.TopSpeed;
        ControlledObject.Animator.SetFloat("Limp", 0.0f);

        if (ab_All && ControlledObject.Urchins != null)
        {
            foreach (TCUrchinOnMC lo_Urchin in ControlledObject.Urchins)
            {
                if (lo_Urchin.gameObject.activeSelf)
                {
                    lo_Urchin.RemoveUrchin();
                }
            }
        }
    }

    #endregion
    //*****************************************************************************************************************

    /// <summary>
    /// Coins (doubled under the coin multiplier), scare cards, big caps and time bonuses pay out
    /// here; an urchin is passed to the HitUrchin transition and reported to the runner.
    /// </summary>
    private void OnCollect(Collectable collectable)
    {
        if (collectable is TCUrchin)
        {
            mo_UrchinHit.Set(collectable as TCUrchin);
            ControlledObject.EventReceiver.SendEvent<ToxicityChallengeMCEventList.eEvents>(ToxicityChallengeMCEventList.eEvents.ke_HitUrchin);
        }
        else if (collectable.GetType() == typeof(Coin))
        {
            int li_CoinsGained = (int)(collectable as Coin).Value;
            if (ControlledObject.CachedCollector.ActivePowerupType == PowerupType.CoinMultiplier)
            {
                li_CoinsGained *= ToxicityChallengeGameManager.kCoinMultiplierValue;
            }
            GameData.Instance.AddCoins(li_CoinsGained, true);
        }
        else if (collectable.CollectableType == CollectableType.ScareCard)
        {
            GameData.Instance.AddCoins(ToxicityChallengeGameManager.kScareCardValue, true);
            GameData.Instance.AddRandomScareCard();
        }
        else if (collectable.GetType() == typeof(PowerupBigCap))
        {
            GameData.Instance.AddCoins(Powerup.GetIntParam1(PowerupType.BigCoin), true);
        }
        else if (collectable.GetType() == typeof(PowerupTimeBonus))
        {
            ToxicityChallengeGameManager.Instance.AddTime(Powerup.GetFloatParam2(PowerupType.TimeBonus));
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
        string lsz_Particles = GetPowerupParticlesName(powerupType);
        if (lsz_Particles != null)
        {
            ParticleDictionary.Play(lsz_Particles);
        }
    }

    private void OnPowerupStop(PowerupType powerupType)
    {
        string lsz_Particles = GetPowerupParticlesName(powerupType);
        if (lsz_Particles != null)
        {
            ParticleDictionary.Stop(lsz_Particles);
        }
    }

    private static string GetPowerupParticlesName(PowerupType powerupType)
    {
        switch (powerupType)
        {
            case PowerupType.SpeedBoost:        return "SpeedBoost";
            case PowerupType.Magnet:            return "CapMagnet";
            case PowerupType.Invulnerability:   return "Invulnerability";
            default:                            return null;
        }
    }

    /// <summary>
    /// Back to the start state with the runner's status flags cleared.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        ControlledObject.Reset();
    }
}
