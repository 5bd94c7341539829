/*
 * Runs the player's ride on Belnono as a balancing game over one lean value from 0 to 1. In() sets
 * up physics, animation, the HUD, the difficulty-scaled lean speeds and the fall buffer. Each
 * frame, Execute() runs any tutorial step, reads tilt or taps, and lets Belnono push the lean on a
 * randomized timer. It also counts time held at either end and switches to the fall state when
 * that time runs out. UpdateLean() turns the chosen input mode into the new lean, digital through
 * a clamped integer lean state and analog through a signed drift speed against the device tilt,
 * and Out() undoes what In() set.
 */
using UnityEngine;
using System;

/// <summary>
/// Riding state. Belnono drifts the shared lean value (0 is full left, 1 is full right, 0.5 is
/// centred) and the player pushes it back. Holding either end for too long switches to the fall
/// state.
/// </summary>
public class ChaseBelnonoMCState_RideBelnono : State
{
	private const bool _easyRiding = false;	// EASY MODE...

	/// <summary>
	/// Difficulty grows linearly with ride time. After 10 s it is 1 + 10 * 0.1 = 2.0, which halves
	/// the digital interval between Belnono's pushes.
	/// </summary>
	public const float kf_DifficultyIncreasePerSecond = 0.1f;
	public const float kf_DifficultyDecreasePerRide = 0.25f;
	public const float kf_StartDifficulty = 1.0f;

	/// <summary>
	/// Tutorial steps, advanced one at a time in Execute. Only GoodJob, WaitForEnd and Done let
	/// normal input and fall checks run, and a non-tutorial ride starts at Done.
	/// </summary>
	enum eRideTutorialState
	{
		ke_Start,
		ke_StartLeanRight,
		ke_LeaningRight,
		ke_WaitForTapLeft,
		ke_StartLeanLeft,
		ke_LeaningLeft,
		ke_WaitForTapRight,
		ke_GoodJob,
		ke_WaitForEnd,
		ke_Done,
		ke_Count
	}

	/// <summary>
	/// Integer lean steps on each side of centre. The digital state runs from -3 to 3 and maps to a
	/// target lean of 0.5 * (1 + state / 3), so -3 gives 0, 0 gives 0.5 and 3 gives 1.
	/// </summary>
	private const int ki_NumLeanStates = 3;
	/// <summary>
	/// Range in seconds for the digital interval between Belnono's pushes, before it is divided by
	/// the current difficulty.
	/// </summary>
	private const float kf_MinTimeForLeanChangeDigital = 0.5f;
	private const float kf_MaxTimeForLeanChangeDigital = 1.0f;
	private const float kf_TimeForFirstLeanDigital = 1.5f;
	/// <summary>
	/// Digital seconds allowed at an edge before falling, multiplied in In() by the difficulty
	/// factor.
	/// </summary>
	private const float kf_TimeOnFarAngleBeforeFallOffDigital = 1.0f;
	/// <summary>
	/// Extra seconds taken off the fall timer on a frame where a digital tap pushes further into
	/// the edge already reached.
	/// </summary>
	private const float kf_BadInputTimePenalty = 0.25f;

	/// <summary>
	/// Analog interval between drift changes; unlike the digital one, it is not scaled by
	/// difficulty.
	/// </summary>
	private const float kf_MinTimeForLeanChangeAnalog = 2.0f;
	private const float kf_MaxTimeForLeanChangeAnalog = 2.5f;
	private const float kf_TimeForFirstLeanAnalog = 1.5f;

	/// <summary>
	/// Tilt readings are clamped to plus or minus this value and divided by it. A reading of 0.325
	/// gives 0.5, and anything past 0.65 gives a full 1.
	/// </summary>
	private const float kf_MaxLeanReadoutValue = 0.65f;

	private const float kf_TimeForFirstLeanTutorial = 3.0f;
	
	private ChaseBelnonoMCControl mo_Control;
	private ChaseBelnonoMC mo_ControlledObject;

	private Timer mo_StateTimer;
	
	/// <summary>
	/// Recomputed every frame in Execute from mo_TimeRiding.
	/// </summary>
	public float mf_CurrentDifficulty;
	public Chrono mo_TimeRiding;

	/// <summary>
	/// Counts down while the lean sits at 0 or 1. It is restarted on every frame away from the
	/// edges, so only unbroken time at an edge can trigger a fall.
	/// </summary>
	private Timer mo_AboutToFallOffTimer = null;

	/// <summary>
	/// Counts time with the lean inside 0.22 to 0.77 during the tutorial's GoodJob step.
	/// </summary>
	private Timer mo_TutorialGoodJobTimer = null;

	/// <summary>
	/// Shared lean from 0 to 1, written by UpdateLean and copied to the animator and the HUD ride
	/// indicator.
	/// </summary>
	public float mf_CurrentLean = 0;
	private Timer mo_LeanChangeTimer;
	/// <summary>
	/// Edge time allowed before a fall on this ride, fixed in In() from the input mode and the
	/// selected difficulty.
	/// </summary>
	private float mf_TimeOnFarAngleBeforeFallOff;
	/// <summary>
	/// Digital: positive step size for moving toward the target lean. Analog: signed drift added
	/// each frame, whose sign gives the side Belnono pushes toward.
	/// </summary>
	private float mf_BelnonoLeanSpeed = 0;
	private int mi_CurrentLeanState = 0;
	/// <summary>
	/// Steps each digital push adds in the direction the state already leans.
	/// </summary>
	private int mi_NumLeansForBelnono = 0;
	/// <summary>
	/// Analog only: flipped at every drift change, and the new speed is negated when it is true, so
	/// consecutive pushes alternate sides.
	/// </summary>
	private bool mb_BelnonoLeanDirection = false;

	/// <summary>
	/// Analog only: the tilt reading scaled to the range -1 to 1.
	/// </summary>
	private float mf_CharacterTargetLean;

	private float mf_StateTime = 2f;

	private ChaseBelnonoMCState_RideBelnono.eRideTutorialState me_RideTutorialState;

	/// <summary>
	/// Bounds for random lean speed picks. In() sets them from the selected difficulty or, in the
	/// tutorial, sets both to the tutorial speed.
	/// </summary>
	private float mf_BelnonoLeanSpeedMin = 0;
	private float mf_BelnonoLeanSpeedMax = 0;

	/// <summary>
	/// The setter clamps to -3..3, so repeated taps or pushes cannot pass either end; Start writes
	/// the field directly.
	/// </summary>
	private int pi_CurrentLeanState
	{
		get { return mi_CurrentLeanState; }
		set
		{
			// Clamp between -3/3
			mi_CurrentLeanState = Mathf.Clamp(value, -ki_NumLeanStates, ki_NumLeanStates);
		}
	}

	/// <summary>
	/// Runs once to cache the controller and controlled object and to create the timers and chrono
	/// that In() resets, so it has to run before the first In().
	/// </summary>
	public void Start()
	{
		mo_Control = GetComponent<ChaseBelnonoMCControl>();
		DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");

		// WE DON'T WANT THESE TO BE SERIALIZED!
		mi_NumLeansForBelnono = 1;
		mi_CurrentLeanState = 0;
		mf_BelnonoLeanSpeed = 0.0f;
		mf_CurrentLean = 0.0f;
		mb_BelnonoLeanDirection = false;
		mf_CharacterTargetLean = 0.0f;

		me_RideTutorialState = eRideTutorialState.ke_Start;

		mo_StateTimer = new Timer(mf_StateTime);

		mo_AboutToFallOffTimer = new Timer();

		mo_TimeRiding = new Chrono();
		mo_LeanChangeTimer = new Timer();

		mo_TutorialGoodJobTimer = new Timer();
	}
	
	public override bool In()
	{
		// End powerup.
		mo_ControlledObject.CachedCollector.EndPowerup(PowerupType.SpeedBoost);

		// Belnono brag.
		mo_ControlledObject.po_VOSoundBank.Play("Ride");

		// Stop hurt mode.
		mo_Control.StopHurt();

		// Pause some collectors
		mo_ControlledObject.CachedCollector.Pause(true);

		mo_StateTimer.Reset();

		mo_AboutToFallOffTimer.Reset();

		// Turn off physics.
		mo_ControlledObject.SetKinematic(true);

		mo_Control.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono);

		// Stop trying to follow the level.
		mo_Control.SplineFollowerData.EnableForceSplineSystem(SplineType.eTarget);

		// Animate
		mo_ControlledObject.po_Animator.SetBool("Ride", true);
		mo_Control.po_Belnono.po_Animator.SetBool("Ride", true);

		// Send event to belnono.
		mo_Control.po_Belnono.po_EventReceiver.SendEvent(BelnonoEventList.eEvents.ke_RideStart);

		// Counts rides on the controlled object.
		mo_ControlledObject.pi_NumTimesRideBelnono++;

		mf_CurrentDifficulty = kf_StartDifficulty;

		mo_TimeRiding.Reset();
		mo_TimeRiding.Start();

		mo_ControlledObject.po_RigidBodyFollower.enabled = false;

		// Each ride starts centred with the digital state at 0, whatever the previous ride left
		// behind.
		pi_CurrentLeanState = 0;
		mf_CurrentLean = 0.5f;
		mo_ControlledObject.po_Animator.SetFloat("RideLean", mf_CurrentLean);

		// Fall buffer factor: one minus ToClampedPercent of (selected difficulty - 1) between 0
		// and (DifficultyForMinimumFallOffBuffer - 1). If the percent comes out at 0.5, the
		// digital buffer is 1.0 * 0.5 = 0.5 s.
		float lf_CurDifficultyPercentMinPlusOne_ToMinFallOffBuffer = 1.0f - Tools.ToClampedPercent(GameManager.SelectedDifficulty - 1, 0, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyForMinimumFallOffBuffer - 1);

		// Different time for analog vs. digital
		if (mo_Control.pb_RideModeAnalog)
		{
			// Analog: the first drift change waits 1.5 s, and Belnono starts with no drift and a
			// tilt target of zero. The factor is mapped between the data's MinimumFallOffBuffer
			// and MaximumFallOffBuffer.
			mo_LeanChangeTimer.Start(kf_TimeForFirstLeanAnalog);
			mf_BelnonoLeanSpeed = 0.0f;
			mf_CharacterTargetLean = 0.0f;

			mf_TimeOnFarAngleBeforeFallOff = lf_CurDifficultyPercentMinPlusOne_ToMinFallOffBuffer.PercentToRange(AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.MinimumFallOffBuffer, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.MaximumFallOffBuffer);

			// The selected difficulty, taken as a percent between the two level thresholds, places
			// the min and max lean speeds between their values at the lowest and highest
			// difficulty.
			float lf_GamePercent = Tools.ToClampedPercent(GameManager.SelectedDifficulty, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.LevelDiffForMinLeanAdjustSpeedAnalog, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.LevelDiffForMaxLeanAdjustSpeedAnalog);
			mf_BelnonoLeanSpeedMin = lf_GamePercent.PercentToRange(AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMinLeanSpeedAtMinDiffAnalog, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMinLeanSpeedAtMaxDiffAnalog);
			mf_BelnonoLeanSpeedMax = lf_GamePercent.PercentToRange(AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMaxLeanSpeedAtMinDiffAnalog, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMaxLeanSpeedAtMaxDiffAnalog);
		}
		else
		{
			// Digital: the first push comes after 1.5 s, the buffer is 1 s scaled by the factor,
			// and each push moves one step.
			mo_LeanChangeTimer.Start(kf_TimeForFirstLeanDigital);
			mf_TimeOnFarAngleBeforeFallOff = kf_TimeOnFarAngleBeforeFallOffDigital * lf_CurDifficultyPercentMinPlusOne_ToMinFallOffBuffer;
			mi_NumLeansForBelnono = 1;

			float lf_GamePercent = Tools.ToClampedPercent(GameManager.SelectedDifficulty, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.LevelDiffForMinLeanAdjustSpeedDigital, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.LevelDiffForMaxLeanAdjustSpeedDigital);
			mf_BelnonoLeanSpeedMin = lf_GamePercent.PercentToRange(AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMinLeanSpeedAtMinDiffDigital, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMinLeanSpeedAtMaxDiffDigital);
			mf_BelnonoLeanSpeedMax = lf_GamePercent.PercentToRange(AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMaxLeanSpeedAtMinDiffDigital, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMaxLeanSpeedAtMaxDiffDigital);
		}

		// Primes the fall timer so the first frame at an edge counts down from the full buffer.
		mo_AboutToFallOffTimer.Start(mf_TimeOnFarAngleBeforeFallOff);

		// On spine, but slower
		mo_ControlledObject.SetColliderType(ChaseBelnonoMC.eColliderType.ke_Ride);

		// No shadow
		mo_ControlledObject.SetShadowActive(false);

		// Tutorial rides use a fixed lean speed and wait 3 s before the first lean. They also set
		// the flag that keeps the fall timer restarting at the edges.
		if (ChaseBelnonoGameManager.Instance.IsTutorialLevel)
		{
			mf_BelnonoLeanSpeedMin = mo_Control.pb_RideModeAnalog == true ? AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoLeanSpeedTutorialAnalog : AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoLeanSpeedTutorialDigital;
			mf_BelnonoLeanSpeedMax = mf_BelnonoLeanSpeedMin;

			mo_LeanChangeTimer.Start(kf_TimeForFirstLeanTutorial);
			mo_Control.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_CannotFallOffBelnono);

			me_RideTutorialState = eRideTutorialState.ke_Start;
		}
		else
		{
			me_RideTutorialState = eRideTutorialState.ke_Done;
		}

		// Initial speed is random between the bounds; in the tutorial both bounds are equal.
		mf_BelnonoLeanSpeed = UnityEngine.Random.Range(mf_BelnonoLeanSpeedMin, mf_BelnonoLeanSpeedMax);

		ManagerSingleton<CA_HUDData>.Instance.IsRidingTime = true;

		// Started once per ride. The GoodJob step only updates it, so time spent in the band adds
		// up across separate visits.
		mo_TutorialGoodJobTimer.Start(AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.TutorialGoodJobRequiredTimeInCenter);

		return false; 
	}
	
	/// <summary>
	/// Each frame handles, in order, the end sequence, the tutorial step, difficulty, and input. It
	/// then runs either the fall countdown at an edge or Belnono's next push, and finishes with
	/// UpdateLean and the snap to Belnono's seat.
	/// </summary>
	public override bool Execute()
	{
		// During the end sequence the lean eases back to centre and the rider is held on Belnono.
		// None of the balance or fall logic runs.
		if (mo_Control.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_EndTransition))
		{
			// Lean to center
			mf_CurrentLean = mf_CurrentLean.MoveToTargetValue(0.5f, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoLeanRecenterSpeedEndSequence * Time.deltaTime);
			mo_ControlledObject.po_Animator.SetFloat("RideLean", mf_CurrentLean);

			// Set to position.
			mo_ControlledObject.SetPosition(mo_Control.po_Belnono.CharacterSnapPosition.position);

			// Set to rotation.
			mo_ControlledObject.SetRotation(mo_Control.po_Belnono.CharacterSnapPosition.rotation);

			// Wait for end...
			if (mo_Control.ExecuteTransitions((uint)ChaseBelnonoMCControl.eTransitions.ke_End))
			{
				// Once the end transition is taken, both animators switch to Win and Execute
				// returns false instead of true.
				mo_ControlledObject.po_Animator.SetBool("Win", true);
				mo_Control.po_Belnono.po_Animator.SetBool("Win", true);

				//It makes the belnono/joe snap to center instead of being blindly supported by the buffer.
				mo_ControlledObject.CachedCollector.EndCurrentPowerup();

				return false;
			}

			return true;
		}

		// Tutorial steps run before normal input, so a step that reaches GoodJob on this frame
		// also gets input and fall checks in the same frame.
		if (me_RideTutorialState != eRideTutorialState.ke_Done)
		{
			switch (me_RideTutorialState)
			{
			case eRideTutorialState.ke_Start:
				// Oh lets wait a sec before we go to the right...
				mf_BelnonoLeanSpeed = mo_Control.pb_RideModeAnalog == true ? AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoLeanSpeedTutorialAnalog : AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoLeanSpeedTutorialDigital;

				// Waits on the 3 s lean timer started in In() before pushing right.
				mo_LeanChangeTimer.Update(Time.deltaTime);
				if (mo_LeanChangeTimer.IsDone())
				{
					me_RideTutorialState = eRideTutorialState.ke_StartLeanRight;
				}
				break;

			case eRideTutorialState.ke_StartLeanRight:
				// Pushes right once. Analog sets a positive drift at the minimum speed; digital
				// moves the state from 0 to 1, which gives a target lean of about 0.667.
				if (mo_Control.pb_RideModeAnalog == true)
				{
					mf_BelnonoLeanSpeed = mf_BelnonoLeanSpeedMin; 
				}
				else
				{
					pi_CurrentLeanState++;
				}

				me_RideTutorialState = eRideTutorialState.ke_LeaningRight;
				break;
				
			case eRideTutorialState.ke_LeaningRight:
				// Done leaning right?
				if (mf_CurrentLean >= 0.6656667f)
				{
					// The lean has reached 0.6656667 or more, so the player is prompted to tap
					// left.
					CA_TutorialManager.Instance.StartTapingLeft();

					me_RideTutorialState = eRideTutorialState.ke_WaitForTapLeft;
				}
				break;

			case eRideTutorialState.ke_WaitForTapLeft:
				// The player's answer: analog reads tilt into the target, and digital recentres
				// the state to 0 on a left tap. The step ends once the lean is back at 0.5 or
				// below.
				if (mo_Control.pb_RideModeAnalog == true)
				{
					mf_CharacterTargetLean = Mathf.Clamp(mo_Control.pf_AccelerometerXPercent, -kf_MaxLeanReadoutValue, kf_MaxLeanReadoutValue);
					mf_CharacterTargetLean /= kf_MaxLeanReadoutValue;
				}
				else
				{
					if (mo_ControlledObject.CheckEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedLeft))
					{
						pi_CurrentLeanState = 0;
					}
				}

				if (mf_CurrentLean <= 0.5f)
				{
					me_RideTutorialState = eRideTutorialState.ke_StartLeanLeft;
				}
				break;

			case eRideTutorialState.ke_StartLeanLeft:
				// Mirror of StartLeanRight: a negative drift, or one digital step left from 0 to
				// -1, which gives a target of about 0.333.
				if (mo_Control.pb_RideModeAnalog == true)
				{
					mf_BelnonoLeanSpeed = -mf_BelnonoLeanSpeedMin;
				}
				else
				{
					pi_CurrentLeanState--;
				}

				me_RideTutorialState = eRideTutorialState.ke_LeaningLeft;
				break;
				
			case eRideTutorialState.ke_LeaningLeft:
				// Done leaning left?
				if (mf_CurrentLean <= 0.3343333f)
				{
					me_RideTutorialState = eRideTutorialState.ke_WaitForTapRight;
					CA_TutorialManager.Instance.StartTapingRight();
				}
				break;
				
			case eRideTutorialState.ke_WaitForTapRight:
				// Ends when the lean returns to 0.5 or above. Belnono then drifts at the minimum
				// speed and the tutorial windows close.
				if (mo_Control.pb_RideModeAnalog == true)
				{
					mf_CharacterTargetLean = Mathf.Clamp(mo_Control.pf_AccelerometerXPercent, -kf_MaxLeanReadoutValue, kf_MaxLeanReadoutValue);
					mf_CharacterTargetLean /= kf_MaxLeanReadoutValue;
				}
				else
				{
					if (mo_ControlledObject.CheckEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedRight))
					{
						pi_CurrentLeanState = 0;
					}
				}

				if (mf_CurrentLean >= 0.5f)
				{
					me_RideTutorialState = eRideTutorialState.ke_GoodJob;

					// Play regular speed.
					mf_BelnonoLeanSpeed = mf_BelnonoLeanSpeedMin;

					CA_TutorialManager.Instance.HideAllWindow();
				}
				break;

			case eRideTutorialState.ke_GoodJob:
				// While the lean is in the band, the HUD shows good job and the timer runs. When
				// the timer is done, the tutorial moves to WaitForEnd, starts the riding prompt
				// and turns on the game manager's ride timer.
				if (mf_CurrentLean >= 0.22f && mf_CurrentLean <= 0.77f)
				{
					ManagerSingleton<CA_HUDData>.Instance.IsGoodJobActivated = true;

					mo_TutorialGoodJobTimer.Update(Time.deltaTime);
					if (mo_TutorialGoodJobTimer.IsDone())
					{
						me_RideTutorialState = eRideTutorialState.ke_WaitForEnd;
						CA_TutorialManager.Instance.StartRiding();

						ManagerSingleton<CA_HUDData>.Instance.IsGoodJobActivated = false;

						((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsRideTimerActive = true;
					}
				}
				else
				{
					ManagerSingleton<CA_HUDData>.Instance.IsGoodJobActivated = false;
				}
				break;

			case eRideTutorialState.ke_WaitForEnd:
				// Nothing left to do here; input and fall checks below still run.
				break;
			}
		}
		
		// update timer
		mo_TimeRiding.Update(Time.deltaTime);
		// Example: 5 s of riding gives a difficulty of 1 + 5 * 0.1 = 1.5.
		mf_CurrentDifficulty = kf_StartDifficulty + mo_TimeRiding.GetTime() * kf_DifficultyIncreasePerSecond;
		
		// Update..
		int li_IncreaseValue = 0;

		// li_IncreaseValue keeps this frame's digital tap direction for the penalty check below;
		// it stays 0 in analog mode or when there is no tap.
		if ((me_RideTutorialState == eRideTutorialState.ke_WaitForEnd || me_RideTutorialState == eRideTutorialState.ke_Done || me_RideTutorialState == eRideTutorialState.ke_GoodJob))
		{
			if (mo_Control.pb_RideModeAnalog)
			{
				mf_CharacterTargetLean = Mathf.Clamp(mo_Control.pf_AccelerometerXPercent, -kf_MaxLeanReadoutValue, kf_MaxLeanReadoutValue);
				mf_CharacterTargetLean /= kf_MaxLeanReadoutValue;
			}
			else
			{
				// Right tap from -2 or -3 picks a random step from 1 up to -state, because Range's
				// int max is exclusive, so -3 gives 1 to 3. Any other state steps +2, so 0 goes to
				// 2 and 2 is capped at 3.
				if(mo_ControlledObject.CheckEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedRight))
				{
					//if the total leans is not the same as the maximum, it ticks a random value instead of a static one.
					li_IncreaseValue = 1;

					if (pi_CurrentLeanState < -1)
					{
						li_IncreaseValue = UnityEngine.Random.Range(1, -pi_CurrentLeanState + 1);
					}
					else
					{
						li_IncreaseValue *= 2;
					}
		
					pi_CurrentLeanState = Mathf.Min(pi_CurrentLeanState + li_IncreaseValue, ki_NumLeanStates);
				}
				else if (mo_ControlledObject.CheckEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedLeft))
				{
					//if the total leans is not the same as the maximum, it ticks a random value instead of a static one.
					li_IncreaseValue = -1;

					// Left tap mirrors it: from 2 or 3 the step is random between -state and -1,
					// so 3 gives -3 to -1. Any other state steps -2, and -2 is capped at -3.
					if (pi_CurrentLeanState > 1)
					{
						li_IncreaseValue = UnityEngine.Random.Range(-pi_CurrentLeanState, 0);
					}
					else
					{
						li_IncreaseValue *= 2;
					}

					pi_CurrentLeanState = Mathf.Max(pi_CurrentLeanState + li_IncreaseValue, -ki_NumLeanStates);
				}
			}
		}

		// If we're done with the tutorial...
		if (me_RideTutorialState == eRideTutorialState.ke_Done || me_RideTutorialState == eRideTutorialState.ke_WaitForEnd || me_RideTutorialState == eRideTutorialState.ke_GoodJob)
		{
			// With the lean at an end, the fall timer counts down instead of Belnono pushing.
			if (mf_CurrentLean >= 0.9999f ||
				mf_CurrentLean <= 0.0001f)
			{
				// Add more time if pushing towards your preferred position
				float lf_AdditionalTime = 0.0f;

				if (mo_Control.pb_RideModeAnalog == false)
				{
					// In digital mode, tapping toward the edge the lean already touches adds 0.25
					// s to this frame's countdown.
					if ((mf_CurrentLean >= 0.9999f && li_IncreaseValue > 0) ||
						(mf_CurrentLean <= 0.0001f && li_IncreaseValue < 0))
					{
						lf_AdditionalTime = kf_BadInputTimePenalty;
					}
				}

				// With the no-fall flag set, the timer restarts before every update, so time never
				// builds up across frames.
				if (!mo_Control.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_CannotFallOffBelnono))
				{
					// If we're about to fall off, keep track of the time.
				}
				else
				{
					mo_AboutToFallOffTimer.Start(mf_TimeOnFarAngleBeforeFallOff);
				}

				mo_AboutToFallOffTimer.Update(Time.deltaTime + lf_AdditionalTime);
				
				// The buffer is used up, so control passes to the fall state.
				if (mo_AboutToFallOffTimer.IsDone())
				{
					GetSM().ChangeState(typeof(ChaseBelnonoMCState_Fall));
				}
			}
			else
			{
				// Change speed and time sequences...
				mo_LeanChangeTimer.Update(Time.deltaTime);
				// Away from the edges, Belnono's next push fires when the change timer expires.
				if (mo_LeanChangeTimer.IsDone())
				{
					if (mo_Control.pb_RideModeAnalog == true)
					{
						// Analog: the next change comes in 2 to 2.5 s, with a new random speed
						// whose side alternates.
						mo_LeanChangeTimer.Start(UnityEngine.Random.Range(kf_MinTimeForLeanChangeAnalog, kf_MaxTimeForLeanChangeAnalog));

						mf_BelnonoLeanSpeed = UnityEngine.Random.Range(mf_BelnonoLeanSpeedMin, mf_BelnonoLeanSpeedMax);
						mb_BelnonoLeanDirection = !mb_BelnonoLeanDirection;

						if (mb_BelnonoLeanDirection == true)
						{
							mf_BelnonoLeanSpeed *= -1.0f;
						}
					}
					else
					{
						// Digital: the interval is 0.5 to 1 s divided by difficulty, so 0.75 s at
						// difficulty 1.5 becomes 0.5 s. The state moves one more step the way it
						// already leans, or takes Tools.RandomSign() when it is at 0, and the
						// setter clamps the result.
						mo_LeanChangeTimer.Start(UnityEngine.Random.Range(kf_MinTimeForLeanChangeDigital, kf_MaxTimeForLeanChangeDigital) * (1.0f / mf_CurrentDifficulty));

						mf_BelnonoLeanSpeed = UnityEngine.Random.Range(mf_BelnonoLeanSpeedMin, mf_BelnonoLeanSpeedMax);

						// Tilt the opposite way if we didn't fall off...
						if (pi_CurrentLeanState > 0)
						{
							pi_CurrentLeanState += mi_NumLeansForBelnono;
						}
						else if (pi_CurrentLeanState < 0)
						{
							pi_CurrentLeanState -= mi_NumLeansForBelnono;
						}
						else
						{
							pi_CurrentLeanState = Tools.RandomSign();
						}
					}
				}

				// Re-start timer if we're "back to safe"
				mo_AboutToFallOffTimer.Start(mf_TimeOnFarAngleBeforeFallOff);
			}
		}

		// The lean is applied after all of this frame's input and pushes, then mirrored to the
		// HUD.
		UpdateLean();
		ManagerSingleton<CA_HUDData>.Instance.RideIndicatorFactor = mf_CurrentLean;

		// Physics has been kinematic since In(), so position and rotation come only from Belnono's
		// snap point.
		mo_ControlledObject.SetPosition(mo_Control.po_Belnono.CharacterSnapPosition.position);
		mo_ControlledObject.SetRotation(mo_Control.po_Belnono.CharacterSnapPosition.rotation);

		return true;
	}

	/// <summary>
	/// Each physics step tells Belnono the ride continues and calls MimeDatas on the character with
	/// Belnono's spline follower data.
	/// </summary>
	public override void FixedExecute()
	{
		mo_Control.po_Belnono.po_EventReceiver.SendEvent(BelnonoEventList.eEvents.ke_Ride);

		// Force some stuff onto the character....
		mo_ControlledObject.po_SplineFollowerData.MimeDatas(mo_Control.po_Belnono.po_SplineFollowerData);
	}
	
	/// <summary>
	/// Analog steps toward the tilt target by tilt * speed * 2 * dt, then adds drift speed * dt and
	/// clamps to 0..1. Digital steps toward 0.5 * (1 + state / 3) by speed * dt, so state 2 aims at
	/// 0.833.
	/// </summary>
	private void UpdateLean()
	{
		if (mo_Control.pb_RideModeAnalog)
		{
			// Analog = Approach slowly...

			float lf_BelnonoTargetLeanSpeed = mf_CharacterTargetLean * mf_BelnonoLeanSpeed * 2.0f;

			mf_CurrentLean = mf_CurrentLean.MoveToTargetValue(mf_CharacterTargetLean, lf_BelnonoTargetLeanSpeed * Time.deltaTime);
			mf_CurrentLean = Mathf.Clamp01(mf_CurrentLean + mf_BelnonoLeanSpeed * Time.deltaTime);
			mo_ControlledObject.po_Animator.SetFloat("RideLean", mf_CurrentLean);
		}
		else
		{
			// Get the target lean.
			float lf_TargetLean = 0.5f * (1.0f + ((float)pi_CurrentLeanState / ki_NumLeanStates));
			// Lean to target lean?
			mf_CurrentLean = mf_CurrentLean.MoveToTargetValue(lf_TargetLean, mf_BelnonoLeanSpeed * Time.deltaTime);
			mo_ControlledObject.po_Animator.SetFloat("RideLean", mf_CurrentLean);

			// Tutorial HUD flags: LeanLeft turns on past 0.7 and LeanRight below 0.3.
			if (ChaseBelnonoGameManager.Instance.IsTutorialLevel)
			{
				ManagerSingleton<CA_HUDData>.Instance.IsLeanLeftActivated = mf_CurrentLean > 0.7f;
				ManagerSingleton<CA_HUDData>.Instance.IsLeanRightActivated = mf_CurrentLean < 0.3f;
			}
		}
	}
	
	/// <summary>
	/// Undoes In(): unpauses collectors, releases the forced spline and finds the nearest spline
	/// position from where the character now stands. It then clears the HUD flags, restores
	/// physics, animation, collider, shadow and the riding flag, and tells Belnono the ride
	/// stopped.
	/// </summary>
	public override void Out()
	{
		// Enable some pauses collectors
		mo_ControlledObject.CachedCollector.Pause(false);

		mo_Control.SplineFollowerData.DisableForceSplineSystem();
		mo_Control.SplineFollowerData.SetNearestPosition(mo_ControlledObject.GetPosition(), 0f);

		mo_ControlledObject.ResetModelRotation();

		ManagerSingleton<CA_HUDData>.Instance.IsLeanLeftActivated = false;
		ManagerSingleton<CA_HUDData>.Instance.IsLeanRightActivated = false;
		ManagerSingleton<CA_HUDData>.Instance.IsGoodJobActivated = false;

		mo_ControlledObject.po_RigidBodyFollower.enabled = true;

		ManagerSingleton<CA_HUDData>.Instance.IsRidingTime = false;

		mo_ControlledObject.ResetModelRotation();
		
		mo_ControlledObject.SetKinematic(false);	// reset velocities, etc
		
		mo_ControlledObject.po_Animator.SetBool("Ride", false);
		mo_Control.po_Belnono.po_Animator.SetBool("Ride", false);
		
		mo_ControlledObject.SetColliderType(ChaseBelnonoMC.eColliderType.ke_Normal);
		
		mo_Control.StatusFlags.ClearFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono);
		mo_ControlledObject.SetShadowActive(true);
		
		mo_Control.po_Belnono.po_EventReceiver.SendEvent(BelnonoEventList.eEvents.ke_RideStop);
	}
}
