/*
 * Sets Belnono's running speed on each physics step while it runs ahead of the main character
 * along a spline, and hands that speed to the spline follower. Start caches the controls, draws
 * the first boost distances and builds the grab timer; In restarts the run animation, spline
 * follower and sound, and clears every tracking flag. FixedExecute picks a target speed in
 * priority order: end transition, off-screen, near-MC, then the ordinary chase in
 * UpdateNormalSpeed. It then moves Belnono and sets or clears ke_CanPounce. Execute handles
 * transitions and ride events, and Out stops the particles and clears the same flags.
 */
using System;

// State for animating Belnono when moving.
public class BelnonoState_Run : State
{
    /// <summary>
    /// Floor for the matched speed while the character is in pounce range, so a slow or stopped
    /// character never brings Belnono to a near halt.
    /// </summary>
    private const float kf_MinSpeedWhileMatchingCharacterSpeedInPounceRange = 5.0f;
    /// <summary>
    /// Off-screen mode, used when IsNeededOffScreen is set: while the forward gap is under 30,
    /// Belnono heads for speed 30 (kMaximalSpeedOffScreen); otherwise it heads for half the
    /// character's speed.
    /// </summary>
    private const float kDistanceForTutorialOffScreen = 30.0f;
    /// <summary>
    /// Near-MC mode, used when IsNeededNearMC is set: under a forward gap of 8, Belnono heads for
    /// half the character's speed, and beyond that gap it slows toward zero.
    /// </summary>
    private const float kDistanceNeededNearMC = 8.0f;
    private const float kMaximalSpeedToReachMC = 8.0f;
    private const float kMaximalSpeedOffScreen = 30.0f;
    /// <summary>
    /// The Uncatchable boost distances are fixed; otherwise they come from Belnono_Data and
    /// difficulty. The start distance is drawn between min and max, and the stop distance sits
    /// above both so a boost keeps going once begun.
    /// </summary>
    public const float kf_SpeedBoostMinDistanceUncatchable = 6.0f;
    public const float kf_SpeedBoostMaxDistanceUncatchable = 10.0f;
    public const float kf_SpeedBoostStopDistanceUncatchable = 16f;
    private BelnonoControl mo_Control = null;
    private Belnono mo_ControlledObject = null;
    /// <summary>
    /// Forward gap below which the character enters boost range; only RandomizeSpeedBoostDistances
    /// sets it.
    /// </summary>
    private float mf_DistanceForStartSpeedBoost = 0.0f;
    /// <summary>
    /// Gap at which boost range and an active boost both end, so the band between start and stop
    /// gives hysteresis. For example, an Uncatchable draw of 8 with stop 16: the character closing
    /// to 7 enters range, and it stays in range until the gap reaches 16.
    /// </summary>
    private float mf_DistanceForStopSpeedBoost = 0.0f;
    /// <summary>
    /// Length of the grab window, read once at Start; mo_GrabTimer is advanced by fixedDeltaTime
    /// while Belnono matches speed in pounce range.
    /// </summary>
    private float mf_GrabTime = 0.0f;
    private Timer mo_GrabTimer = null;
    /// <summary>
    /// Pounce range with hysteresis: entered below DistanceFromBelnonoForPounce and kept while the
    /// gap is below DistanceFromBelnonoForPounceMax; updated at the top of FixedExecute.
    /// </summary>
    private bool mb_IsInPounceDistance = false;
    /// <summary>
    /// Updated only in UpdateNormalSpeed, so it keeps its last value while any other speed mode is
    /// active.
    /// </summary>
    private bool mb_IsInSpeedBoostDistance = false;
    private bool mb_IsPerformingSpeedBoost = false;
    private bool mb_WasInPounceDistance = false;
    /// <summary>
    /// Previous-step boost flag, so the boost sound and particles start only on the first step of a
    /// boost.
    /// </summary>
    private bool mb_WasPerformingSpeedBoost = false;
    /// <summary>
    /// One-step request, set when the grab window ends or an Uncatchable Belnono is approached; the
    /// next UpdateNormalSpeed consumes it, and mb_IsPerformingSpeedBoost keeps the boost going
    /// afterwards.
    /// </summary>
    private bool mb_StartSpeedBoost = false;
    /// <summary>
    /// Uncatchable flag as of the last step; a change triggers new boost distances, because the two
    /// modes draw from different ranges.
    /// </summary>
    private bool mb_WasUncatchable = false;

    public BelnonoState_Run()
    {
    }

    // Init
    public void Start()
    {
        // In, Execute, FixedExecute and Out all use these two references without null checks, so
        // they rely on Start having run first.
        mo_Control = GetComponent<BelnonoControl>();
        DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));

        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));

        // RandomizeSpeedBoostDistances reads the Uncatchable flag, so it must come after
        // mo_ControlledObject is set.
        RandomizeSpeedBoostDistances();
        mf_GrabTime = ((ChaseBelnonoGameManager)GameManager.Instance).GetArhieGrabTimer();
        mo_GrabTimer = new Timer(mf_GrabTime);
    }

    public override bool In()
    {
        mo_Control.SellariaAnimation.PlayAnim("Run");
        mo_ControlledObject.SplineFollowerPhysic.Init();
        mo_ControlledObject.SetKinematic(false);
        // Each run starts outside pounce and boost range with no pending boost; leaving
        // mb_WasUncatchable false makes an Uncatchable Belnono redraw its distances on the first
        // step.
        mb_IsInPounceDistance = false;
        mb_IsInSpeedBoostDistance = false;
        mb_IsPerformingSpeedBoost = false;
        mb_WasInPounceDistance = false;
        mb_WasPerformingSpeedBoost = false;
        mb_StartSpeedBoost = false;
        mb_WasUncatchable = false;
        mo_ControlledObject.po_RunSample.Play();
        return false;
    }

    public override bool Execute()
    {
        // The XOR flips the ke_Running bit of the All mask before the transitions are tested. If
        // one fires, Execute returns false at once and skips the event and spline work below.
        if (GetSM().ExecuteTransitions((uint)BelnonoControl.eTransitions.All ^ (uint)(BelnonoControl.eTransitionFlag.ke_Running)))
        {
            return false;
        }

        // Ride events only switch particles and sound here; the speed change for riding comes from
        // the character's ke_RidingBelnono flag in UpdateNormalSpeed.
        if (mo_ControlledObject.po_EventReceiver.CheckEvent<BelnonoEventList.eEvents>(BelnonoEventList.eEvents.ke_RideStart))
        {
            mo_Control.ParticleDictionary.Play("RidingBelnono");
            mo_Control.ParticleDictionary.Play("LandBelnono");
            mo_ControlledObject.po_BelnonoSoundBank.Play("LandReaction");
        }

        if (mo_ControlledObject.po_EventReceiver.CheckEvent<BelnonoEventList.eEvents>(BelnonoEventList.eEvents.ke_RideStop))
        {
            mo_Control.ParticleDictionary.Stop("RidingBelnono");
        }

      
        // Per-frame spline update; FixedExecute passes the speed and rigidbody to the follower on
        // each physics step.
        mo_ControlledObject.SplineFollowerPhysic.Update(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.FollowNodeDistance);

        return true;
    }

    /// <summary>
    /// The first matching branch wins: riding, too far ahead, far enough to slow, boosting,
    /// matching speed in pounce range, else top speed. Each branch steps RunSpeed toward a target
    /// with a step of a percent of TopSpeed times fixedDeltaTime. For example, TopSpeed 20,
    /// AccelerationPercent 0.5 and fixedDeltaTime 0.02 give a step of 0.2.
    /// </summary>
    private void UpdateNormalSpeed()
    {
        // Runs before any branch reads the boost range, so the branches see this step's gap.
        if( mb_IsInSpeedBoostDistance || mo_Control.MainCharacterControl.GetForwardDistanceToBelnono() < mf_DistanceForStartSpeedBoost )
        {
            mb_IsInSpeedBoostDistance = mo_Control.MainCharacterControl.GetForwardDistanceToBelnono() < mf_DistanceForStopSpeedBoost;
        }

        // While the character rides, Belnono heads for TopSpeedPercentForRide of top speed and the
        // boost particles are stopped.
        if ( mo_Control.MainCharacterControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono) )
        {
            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, mo_ControlledObject.TopSpeed * AssetBundleJSONDataLoader<Belnono_Data>.Instance.TopSpeedPercentForRide, AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * UnityEngine.Time.fixedDeltaTime);
            mo_Control.ParticleDictionary.Stop("SpeedBoost");
        }
        else if( mo_Control.MainCharacterControl.GetForwardDistanceToBelnono() > AssetBundleJSONDataLoader<Belnono_Data>.Instance.MaxDistanceBetweenCharacters )
        {
            // Beyond MaxDistanceBetweenCharacters, Belnono slows toward zero until the gap falls
            // back under that limit.
            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, 0.0f, AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * UnityEngine.Time.fixedDeltaTime);
        }
        else if( mo_Control.MainCharacterControl.GetForwardDistanceToBelnono() > AssetBundleJSONDataLoader<Belnono_Data>.Instance.DistanceBetweenCharactersForDeceleration )
        {
            // Aims for the character's speed plus MatchCharacterSpeedOffset, floored at
            // MinRunSpeedPercent of top speed. For example, top 20, min 0.3, character 4 and
            // offset 1 give max(6, 5) = 6.
            float deceleratedSpeed = UnityEngine.Mathf.Max(AssetBundleJSONDataLoader<Belnono_Data>.Instance.MinRunSpeedPercent * mo_ControlledObject.TopSpeed, mo_Control.MainCharacterControl.ControlledObject.RunSpeed + AssetBundleJSONDataLoader<Belnono_Data>.Instance.MatchCharacterSpeedOffset);
            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, deceleratedSpeed, AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * UnityEngine.Time.fixedDeltaTime);
        }
        else if( mb_StartSpeedBoost || mb_IsPerformingSpeedBoost || mo_ControlledObject.po_EventReceiver.CheckEvent<BelnonoEventList.eEvents>(BelnonoEventList.eEvents.ke_SpeedBoost ) )
        {
                // Reached on a pending request, during an active boost, or on a ke_SpeedBoost
                // event; the request is cleared because this branch now carries the boost.
                mb_StartSpeedBoost = false;

                if (!mb_WasPerformingSpeedBoost)
                {
                    mo_ControlledObject.po_BelnonoSoundBank.Play("SpeedBoost");
                    mo_Control.ParticleDictionary.Play("SpeedBoost");
                }

                // The boost has its own target and rate, SpeedBurstSpeedPercent and
                // SpeedBurstAccelerationPercent of top speed.
                mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBurstSpeedPercent * mo_ControlledObject.TopSpeed, AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBurstAccelerationPercent * mo_ControlledObject.TopSpeed * UnityEngine.Time.fixedDeltaTime);

                // Distance is measured forward from the character to Belnono, so a boost ends once
                // the gap reaches the stop distance.
                mb_IsPerformingSpeedBoost = mo_Control.MainCharacterControl.GetForwardDistanceToBelnono() < mf_DistanceForStopSpeedBoost;

                if (!mb_IsPerformingSpeedBoost)
                {
                    mo_Control.ParticleDictionary.Stop("SpeedBoost");
                }
        }
        else if( !mo_Control.MainCharacterControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Pouncing) && mb_IsInPounceDistance && !mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Uncatchable) )
        {
            // mb_WasInPounceDistance was saved at the top of FixedExecute before the pounce
            // update, so this runs on the first step in range: new distances are drawn and the
            // grab window restarts.
            if (!mb_WasInPounceDistance)
            {
                RandomizeSpeedBoostDistances();
                mo_GrabTimer.Reset();
            }

            // Matches the character's speed times MatchSpeedMultiplier plus the offset, floored at
            // 5. For example, multiplier 1, character 2 and offset 1 give max(5, 3) = 5.
            float matchedSpeed = UnityEngine.Mathf.Max(kf_MinSpeedWhileMatchingCharacterSpeedInPounceRange, AssetBundleJSONDataLoader<Belnono_Data>.Instance.MatchSpeedMultiplier * mo_Control.MainCharacterControl.ControlledObject.RunSpeed + AssetBundleJSONDataLoader<Belnono_Data>.Instance.MatchCharacterSpeedOffset );

            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue( mo_ControlledObject.RunSpeed, matchedSpeed, AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * UnityEngine.Time.fixedDeltaTime );

            // The window only advances in this branch, so time spent outside pounce range does not
            // use it up.
            mo_GrabTimer.Update(UnityEngine.Time.fixedDeltaTime);

            // When the window runs out or the character gets close, Belnono bursts ahead; the next
            // step takes the boost branch.
            if( mo_GrabTimer.IsDone() || mb_IsInSpeedBoostDistance )
            {
                mb_StartSpeedBoost = true;
                RandomizeSpeedBoostDistances();
                mo_GrabTimer.Reset();
            }
        }
        else
        {
            // Default is to close in on top speed; when Uncatchable, Belnono also boosts whenever
            // the character enters boost range, with no grab window.
            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, mo_ControlledObject.TopSpeed, AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * UnityEngine.Time.fixedDeltaTime);

            if (mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Uncatchable))
            {
                if (mb_IsInSpeedBoostDistance)
                {
                    mb_StartSpeedBoost = true;
                    RandomizeSpeedBoostDistances();
                    mo_GrabTimer.Reset();
                }
            }
        }
    }

    public override void FixedExecute()
    {
        // Saves the pounce flag before the update below, for the first-step check in
        // UpdateNormalSpeed.
        mb_WasInPounceDistance = mb_IsInPounceDistance;
        
        // Same hysteresis as the boost range: with pounce 4 and max 6, the character enters at a
        // gap under 4 and leaves once the gap reaches 6.
        if( mb_IsInPounceDistance || mo_Control.MainCharacterControl.GetForwardDistanceToBelnono() < AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.DistanceFromBelnonoForPounce )
        {
            mb_IsInPounceDistance = mo_Control.MainCharacterControl.GetForwardDistanceToBelnono() < AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.DistanceFromBelnonoForPounceMax;
        }

        // Turning Uncatchable on or off swaps between the fixed and the data-driven distance
        // ranges.
        if( mo_ControlledObject.StatusFlags.GetFlag( Belnono.eStatusFlags.ke_Uncatchable ) != mb_WasUncatchable )
        {
            RandomizeSpeedBoostDistances();
        }
                
        // During the end transition, unless Belnono won, it accelerates toward twice top speed.
        if( mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_EndTransition) && !mo_ControlledObject.StatusFlags.GetFlag( Belnono.eStatusFlags.ke_Win) )
        {
            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, mo_ControlledObject.TopSpeed * 2.0f, AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * UnityEngine.Time.fixedDeltaTime);
        }
        else if (mo_ControlledObject.IsNeededOffScreen)
        {
            // Off-screen: a character within 30 makes Belnono head for speed 30; at a gap of 30 or
            // more it drops to half the character's speed.
            if (mo_Control.MainCharacterControl.GetForwardDistanceToBelnono() < kDistanceForTutorialOffScreen)
            {
                mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, kMaximalSpeedOffScreen, AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * UnityEngine.Time.fixedDeltaTime);
            }
            else
            {
                mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, mo_Control.MainCharacterControl.ControlledObject.RunSpeed / 2.0f, AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * UnityEngine.Time.fixedDeltaTime);
            }
        }
        else if (mo_ControlledObject.IsNeededNearMC)
        {
            if (mo_Control.MainCharacterControl.GetForwardDistanceToBelnono() < kDistanceNeededNearMC)
            {
                mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, mo_Control.MainCharacterControl.ControlledObject.RunSpeed / 2.0f, AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * UnityEngine.Time.fixedDeltaTime);
            }
            else
            {
                mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, 0.0f, AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * UnityEngine.Time.fixedDeltaTime);
            }
        }
        else
        {
            UpdateNormalSpeed();
        }

        // Runs after whichever speed branch was taken, so the follower always receives this step's
        // RunSpeed along with the rigidbody.
        mo_ControlledObject.SplineFollowerPhysic.FixedExecute(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.FollowNodeDistance, mo_ControlledObject.RunSpeed, mo_ControlledObject.po_RigidBody);

        mb_WasInPounceDistance          = mb_IsInSpeedBoostDistance;
        mb_WasPerformingSpeedBoost      = mb_IsPerformingSpeedBoost;
        // Recorded after the step so the next step can detect a change of the flag.
        mb_WasUncatchable               = mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Uncatchable );

        // ke_CanPounce is set only while the grab window is still open, the character is in pounce
        // range and Belnono is not Uncatchable; otherwise it is cleared.
        if (!mo_GrabTimer.IsDone() && mb_IsInPounceDistance && !mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Uncatchable))
        {
            mo_ControlledObject.StatusFlags.SetFlag(Belnono.eStatusFlags.ke_CanPounce);
        }
        else
        {
            mo_ControlledObject.StatusFlags.ClearFlag(Belnono.eStatusFlags.ke_CanPounce);
        }
    }

    public override void Out()
    {
        // Stops the effects and clears the flags, so the next In starts clean and ke_CanPounce
        // does not stay set outside this state.
        mo_Control.ParticleDictionary.Stop("RidingBelnono");
        mo_Control.ParticleDictionary.Stop("SpeedBoost");
        mb_IsInPounceDistance = false;
        mb_IsInSpeedBoostDistance = false;
        mb_IsPerformingSpeedBoost = false;
        mb_WasInPounceDistance = false;
        mb_WasPerformingSpeedBoost = false;
        mb_StartSpeedBoost = false;
        mo_ControlledObject.StatusFlags.ClearFlag(Belnono.eStatusFlags.ke_CanPounce);
    }

    /// <summary>
    /// Uncatchable: start is drawn in 6 to 10 and stop is fixed at 16. Otherwise start is a random
    /// fraction of the pounce distance, and stop is drawn between limits set by difficulty.
    /// </summary>
    public void RandomizeSpeedBoostDistances()
    {
        if( mo_ControlledObject.StatusFlags.GetFlag( Belnono.eStatusFlags.ke_Uncatchable ) )
        {
            mf_DistanceForStartSpeedBoost = UnityEngine.Random.Range( kf_SpeedBoostMinDistanceUncatchable, kf_SpeedBoostMaxDistanceUncatchable );
            mf_DistanceForStopSpeedBoost = kf_SpeedBoostStopDistanceUncatchable;
        }
        else
        {
            // For example, fractions 0.5 to 0.8 of a pounce distance of 6 give a start between 3
            // and 4.8.
            mf_DistanceForStartSpeedBoost = UnityEngine.Random.Range( AssetBundleJSONDataLoader<Belnono_Data>.Instance.MinPounceDistancePercentForSpeedBoost, AssetBundleJSONDataLoader<Belnono_Data>.Instance.MaxPounceDistancePercentForSpeedBoost ) * AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.DistanceFromBelnonoForPounce;

            // Difficulty as a fraction of kNumDifficulty; 2 of 4 gives 0.5, which puts each limit
            // midway between its min-level and max-level values. Mathf.Lerp clamps the fraction to
            // 0..1.
            float uiLevelPercent = GameManager.SelectedDifficulty / (float)GameManager.kNumDifficulty;
            float maxDistanceForSpeedBoost = UnityEngine.Mathf.Lerp( AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBoostMaxDistanceAtMinLevel, AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBoostMaxDistanceAtMaxLevel, uiLevelPercent );
            float minDistanceForSpeedBoost = UnityEngine.Mathf.Lerp(AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBoostMinDistanceAtMinLevel, AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBoostMinDistanceAtMaxLevel, uiLevelPercent);

            mf_DistanceForStopSpeedBoost = UnityEngine.Random.Range( minDistanceForSpeedBoost, maxDistanceForSpeedBoost);
        }
    }
}
