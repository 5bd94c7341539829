/*
 * Runs one round of a chase minigame in which the player pursues Belnono along a generated track
 * and wins by riding him until a ride timer runs out before the game timer does. Awake builds the
 * player's controller, control and character and links them. Start loads the TrackGenerator in a
 * coroutine, and when it finishes, Reinit starts DelayStart, which resets both characters, places
 * them on their splines, starts the timers and sets _inited. From then on, Update drives the
 * _state machine from Start through Game, and possibly SaveMe, to the end transitions and end
 * screens. Update, the spawn-request handlers and EndGame share the game, ride and state timers,
 * _win and IsNearEndGame.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// In this minigame, the player chases Belnono and has to ride him until he gets tired before the game timer runs out.
/// </summary>
public class ChaseBelnonoGameManager : GameManager
{
	#region Member_Variables

	/// <summary>
	/// Pairs a tweener with the direction flag passed to its Play when the skipping transition
	/// begins.
	/// </summary>
	[System.Serializable]
	public class UITweenInfo
	{
		public UITweener mo_Tweener = null;
		public bool mb_Direction = false;
	}

	/// <summary>
	/// Update switches on these states. The normal path is Start, Game, EndTransitionIn,
	/// EndTransition, EndGameScreensIn, EndGameScreens. SaveMe pauses the Game state, and the
	/// Skipping states are a shorter route to EndGameScreensIn.
	/// </summary>
	public enum eState
	{
		ke_Start,
		ke_Game,
		ke_SaveMe,
		ke_EndTransitionIn,
		ke_EndTransition,
		ke_SkippingTransitionIn,
		ke_SkippingTransition,
		ke_SkippingTransitionOut,
		ke_EndGameScreensIn,
		ke_EndGameScreens
	}

	/// <summary>
	/// Seconds given to _stateTimer on entering EndTransition. That state ends when a distance
	/// check passes, not on this timer.
	/// </summary>
	private const float	kTempEndTransitionTime			= 1f;
	/// <summary>
	/// Seconds the SkippingTransition state waits before moving to SkippingTransitionOut.
	/// </summary>
	private const float	kTempSkipTransitionTime			= 1f;
	/// <summary>
	/// When fewer than this many game seconds remain, or fewer than
	/// kRideTimeLeftToStopSpawnNoEndingBlocks ride seconds remain, Update sets IsNearEndGame, which
	/// stops item spawns and no-ending track blocks.
	/// </summary>
	private const float	kGameTimeLeftToStopSpawnNoEndingBlocks = 15f;
	private const float	kRideTimeLeftToStopSpawnNoEndingBlocks = 5f;
	/// <summary>
	/// Seconds left on the game timer below which Update starts the ticking sound.
	/// </summary>
	private const float kTimeLeftToStartTimerSound = 10f;
	/// <summary>
	/// Belnono's top speed starts to drop once the game timer has less than this many seconds left.
	/// The next constant gives the fraction of his level speed lost per second after that point.
	/// </summary>
	private const float kTimeLeftToStartSlowingDownBelnono = 30f;
	private const float kBelnonoPercentTopSpeedReductionPerSecondAfterTimeLeftToStartSlowingDownBelnono = 0.01f;
	/// <summary>
	/// Fraction of game time left at or below which Belnono's uncatchable flag is cleared.
	/// </summary>
	private const float kf_TimeLeftPercentToBelnonoCatchable		= 0.5f;
	private const float kf_TimeToShowWinLosePopup = 2f;
	/// <summary>
	/// Delay before the tutorial complete screen. It is started for every run, but only tutorial
	/// runs count it down.
	/// </summary>
	private const float kf_DelayToShowTutorialCompleteScreen = 3f;

	#region HACK

	public const bool HackEasyRiding = false;
	public const bool HackStopRideTimer = false;
	public const bool HackStopGameTimer = false;
	public const bool HackBelnonoDoesNotSpeedBurstForHalfTheGame = false;

	#endregion

	/// <summary>
	/// Indexed by (int)GameManager.SelectedCharacter in Awake, so the array must hold one prefab
	/// per selectable character.
	/// </summary>
	[SerializeField]	private			ChaseBelnonoMC[]					_chaseBelnonoMCPrefabs = null;
	[SerializeField]	private			ChaseBelnonoMCControl			mo_ChaseBelnonoMCControlPrefab = null;
	[SerializeField]	private			ChaseBelnonoMCController			mo_ChaseBelnonoMCControllerPrefab = null;
	/// <summary>
	/// Serialized, so the current state can be watched in the inspector while playing.
	/// </summary>
	[SerializeField]	private			eState							_state = eState.ke_Start;
						public			BelnonoControl					BelnonoControl;
	[SerializeField]	private			bool							_isTutorialForced = false;
	/// <summary>
	/// Indexes into TrackGenerator.PathElementsObjects where Belnono and the player start. Both
	/// must be below that list's count when DelayStart runs.
	/// </summary>
	[SerializeField]	private			int								_pathIndexToBelnonoStart;
	[SerializeField]	private			int								_pathIndexToMCStart;
	/// <summary>
	/// Object groups that Update switches on at the end of a run and RestartToCleanUp switches off
	/// again.
	/// </summary>
	[SerializeField]	private			GameObject[]					mto_SkipTransitionGameObjects	= null;
	[SerializeField]	private			GameObject[]					mto_VictoryGameObjects			= null;
	[SerializeField]	private			GameObject[]					mto_LoseGameObjects				= null;
	[SerializeField]	private			GameObject[]					mto_EndGameGameObjects			= null;
	[SerializeField]	private			UITweenInfo[]					mto_VictoryUITweens				= null;

	/// <summary>
	/// Number of trailing track blocks that MustSpawnNextBlock keeps ahead of Belnono.
	/// </summary>
	[SerializeField]									int						_lastBlockReverseIndex			= 2;
														/// <summary>
														/// Distances, measured from the end of Belnono's
														/// spline, at which the end sequence starts: 20 on a
														/// win and 35 on a loss.
														/// EndSequenceStartBreakingDistance picks between
														/// them.
														/// </summary>
														float					_endWinSequenceStartBreakingDistance		= 20.0f;
														float					_endFailSequenceStartBreakingDistance		= 35.0f;
														float					_endFailSequenceEndBreakingDistance			= 10.0f;

						/// <summary>
						/// Inspector switches that Update reads. HackEraseSave wipes the save once,
						/// and HackEndGame ends the run, with HackVictory choosing the outcome.
						/// </summary>
						public			bool							HackInvincibility = false;
						public			bool							HackEraseSave = false;
						public			bool							HackEndGame = false;
						public			bool							HackVictory = false;

						public			bool							IsForceSecondChancePopup = false;

	private		ChaseBelnonoMCControl			_chaseBelnonoMCControl								=	null;
	private		ChaseBelnonoMCController			_chaseBelnonoMCController							=	null;
	private		ChaseBelnonoCameraManager		_chaseBelnonoCamera									=	null;
	private		GameUIManager					_HUD												=	null;
	/// <summary>
	/// Set at the end of DelayStart. Update does nothing until it is true.
	/// </summary>
	private		bool							_inited											=	false;
	private		Timer							_gameTimer											=	null;
	private		Timer							_rideTimer;
	private		Timer							_stateTimer											=	null;
	private		bool							_isNearEndGame										=	false;
	/// <summary>
	/// Outcome of the run. It is set true when the ride timer finishes, false by Fail, or from
	/// HackVictory. EndGame and the end states read it.
	/// </summary>
	private		bool							_win												=	false;
	/// <summary>
	/// Set by EndCallBack when the TrackGenerator reports its ending block, and cleared in
	/// DelayStart.
	/// </summary>
	private		bool							_isTrackGeneratorSpawnEndingBlock						=	false;
	/// <summary>
	/// _secondChancePopupHasAppeared limits the save-me offer to one per run.
	/// _hasUsedSecondChanceThisRun scales down the time bonus in EndGame. Both are reset in
	/// DelayStart.
	/// </summary>
	private		bool							_secondChancePopupHasAppeared						=	false;
	private		bool							_hasUsedSecondChanceThisRun							=	false;
	/// <summary>
	/// Copied from GameManager.SelectedDifficulty in DelayStart. It indexes DifficultyLevels in
	/// every statistics getter, so those getters read level 0 before the first DelayStart.
	/// </summary>
	private		int								_difficultyLevel;
	private		AudioSamplePlayer				_timerTickAudioSample								=	null;
	private		bool							_isRideTimerActive									=	false;

	/// <summary>
	/// One cooldown per CollectableType, read by its integer value. A type is filtered out of
	/// powerup spawns while its timer's ratio is below 1, and every timer restarts after each
	/// spawn. The last entry has zero duration.
	/// </summary>
	private		GameTimer[]						_powerupTimers						= new GameTimer[]{	new GameTimer(15f, false),
																							new GameTimer(15f, false),
																							new GameTimer(15f, false),
																							new GameTimer(15f, false),
																							new GameTimer(15f, false),
																							new GameTimer(15f, false),
																							new GameTimer(0, false),
																							};

	/// <summary>
	/// Spawn weights indexed by (int)CollectableType. They are only compared relative to one
	/// another, so a weight of zero means that type is never picked.
	/// </summary>
	private		int[]							_powerupProbabilities				= new int[]{100,	// Ghostified
																							100,	// Rocketted
																							100,	// Noised
																							100,	// Giantified
																							100,	// Atomized
																							100,	// Timewarp
																							0		// ScareCard
																							};

	#endregion

	#region Properties

	/// <summary>
	/// The cast yields null if the registered GameManager singleton is some other GameManager
	/// subclass.
	/// </summary>
	static public	ChaseBelnonoGameManager		Instance
	{
		get
		{
			return ManagerSingleton<GameManager>.Instance as ChaseBelnonoGameManager;
		}
	}

	public			bool						IsNearEndGame
	{
		get
		{
			return _isNearEndGame;
		}
		// Setting this to true also disables no-ending blocks on the TrackGenerator, and does so
		// on every true assignment. Setting it to false does not turn them back on.
		set
		{
			if(value == true)
			{
				ManagerSingleton<TrackGenerator>.Instance.DisableNoEndingBlock();
			}
			_isNearEndGame = value;
		}
	}

		public		bool						IsRideTimerActive
	{
		get
		{
			return _isRideTimerActive;
		}
		// Mirrors the value into the HUD data so the ride gauge can show or hide itself.
		set
		{
			_isRideTimerActive = value;
			ManagerSingleton<CA_HUDData>.Instance.IsRideTimerActive = _isRideTimerActive;
		}
	}

	public			GameObject[]				pto_VictoryGameObjects
	{
		get
		{
			return mto_VictoryGameObjects;
		}
	}

	public			GameObject[]				pto_LoseGameObjects
	{
		get
		{
			return mto_LoseGameObjects;
		}
	}

	public			GameObject[]				pto_EndGameGameObjects
	{
		get
		{
			return mto_EndGameGameObjects;
		}
	}

	/// <summary>
	/// A win uses 20 and a loss uses 35, so on a loss the end sequence begins further from the end
	/// of Belnono's spline.
	/// </summary>
	public float EndSequenceStartBreakingDistance
	{
		get
		{
			return _win ? _endWinSequenceStartBreakingDistance : _endFailSequenceStartBreakingDistance;
		}
	}

	public float EndFailSequenceEndBreakingDistance
	{
		get
		{
			return _endFailSequenceEndBreakingDistance;
		}
	}

	#endregion

	#region Public_Methods

	#region Statistics

	/// <summary>
	/// Each statistics getter reads the current difficulty's entry from the JSON data, so that data
	/// must be loaded and _difficultyLevel must be in range.
	/// </summary>
	public float GetObstacleSpawnPercent()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].ObstacleSpawnPercent;
	}

	public float GetGameTime()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].GameTime;
	}

	/// <summary>
	/// Shifts the base ride time by a random amount of up to the level's variation, in the
	/// direction that Tools.RandomSign picks. With a base of 20, a variation of 4 and a sign of -1,
	/// the result lies between 16 and 20. DelayStart calls this once per run.
	/// </summary>
	public float GetTimeToRideBelnono()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].TimeToRideBelnono
			+ Tools.RandomSign() * UnityEngine.Random.Range(0f, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].TimeToRideBelnonoVariation);
	}

	public float GetMainCharacterTopSpeed()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].MainCharacterTopSpeed;
	}

	public float GetBelnonoSpeedDifference()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].BelnonoSpeedDifferenceFactor;
	}

	public float GetBelnonoRideDifficulty()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].BelnonoRideDifficulty;
	}

	public float GetArhieGrabTimer()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].BelnonoGrabTimer;
	}

	/// <summary>
	/// Star indexes 0, 1 and 2 map to the one, two and three star thresholds. Any other index
	/// returns 0.
	/// </summary>
	public int GetScoreForStar(int star)
	{
		switch (star)
		{
			case 0: return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].ScoreForOneStar;
			case 1: return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].ScoreForTwoStar;
			case 2: return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].ScoreForThreeStar;
		}

		return 0;
	}

	/// <summary>
	/// Tests the highest threshold first, after truncating the score to an int. With thresholds of
	/// 1000, 2000 and 3000, a score of 2500.9 becomes 2500, fails 3000, passes 2000 and returns 2.
	/// A score below 1000 returns 0.
	/// </summary>
	public int GetStarCountForScore(float score)
	{
		for (int star = 2; star >= 0; star--)
		{
			if (GetScoreForStar(star) <= (int)score)
			{
				return star + 1;
			}
		}

		return 0;
	}
	#endregion

	/// <summary>
	/// True once the TrackGenerator has reported its ending block through EndCallBack.
	/// </summary>
	protected bool IsFinished()
	{
		return _isTrackGeneratorSpawnEndingBlock;
	}

	public ChaseBelnonoMC			GetMainCharacter()
	{
		return _chaseBelnonoMCController.Control.ControlledObject;
	}

	public ChaseBelnonoMCController	GetMainCharacterController()
	{
		return _chaseBelnonoMCController;
	}

	#endregion

	#region MonoBehaviours_Methodes

	/// <summary>
	/// Everything is spawned at a height of 100000 so it stays out of view until DelayStart places
	/// it on the track. The controller is attached to the control, and the control to the
	/// character, before any spline work happens.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Tutorial is forced, tutorial is not meant for successive level, so the default one is the first chapter.
		if (_isTutorialForced == true)
		{
			GameManager.SelectedDifficulty = 0;
		}

		// The tutorial is identified only by difficulty 0, so a forced tutorial also forces that
		// difficulty.
		IsTutorialLevel = GameManager.SelectedDifficulty == 0;

		_stateTimer = new Timer();
		_gameTimer	= new Timer();
		_rideTimer = new Timer();

		_chaseBelnonoMCController = GameObject.Instantiate(mo_ChaseBelnonoMCControllerPrefab, new Vector3(0, 100000, 0), Quaternion.identity) as ChaseBelnonoMCController;
		_chaseBelnonoMCControl = GameObject.Instantiate(mo_ChaseBelnonoMCControlPrefab, new Vector3(0, 100000, 0), Quaternion.identity) as ChaseBelnonoMCControl;
		ChaseBelnonoMC chaseBelnonoMC = GameObject.Instantiate(_chaseBelnonoMCPrefabs[(int)GameManager.SelectedCharacter], new Vector3(0, 100000, 0), Quaternion.identity) as ChaseBelnonoMC;

		RegisterGameObject(_chaseBelnonoMCControl.gameObject);
		RegisterGameObject(chaseBelnonoMC.gameObject);
		RegisterGameObject(BelnonoControl.gameObject);
		_chaseBelnonoMCController.AttachToControl(_chaseBelnonoMCControl);

		_chaseBelnonoMCControl.AttachToControlledObject(chaseBelnonoMC);

		// Stops objects from colliding with the environment layer and with each other.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("c_Object"), LayerMask.NameToLayer("c_Environment"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("c_Object"), LayerMask.NameToLayer("c_Object"));

		// Player input stays off until the Start state's timer finishes in Update.
		_chaseBelnonoMCController.gameObject.SetActive(false);
		NGUILoadingScreen.CallbackLoadingScreenDissapear += OnLoadingScreenDissapear;
	}

	/// <summary>
	/// The game timer is hidden on the HUD during the tutorial. The spawn-request handlers
	/// subscribed here are removed in OnDestroy, and the coroutine at the end leads to Reinit and
	/// the first DelayStart.
	/// </summary>
	protected void Start()
	{
		ManagerSingleton<CA_HUDData>.Instance.IsGameTimerVisible = !IsTutorialLevel;
		_HUD = GameUIManager.Instance;
		_chaseBelnonoCamera = ChaseBelnonoCameraManager.Instance;

		// Spawnable spawn requests
		SimpleObjectSpawnable.CanSpawnRequest += RequestSpawnableSpawn;

		// Powerup spawn requests
		MultiCollectableSpawner.CanSpawnRequest += RequestMultiCollectableSpawnerSpawn;

		RegisterGameObject(ChaseBelnonoCameraManager.Instance.gameObject);

		// Goes through the setter, but a false value only stores the flag.
		IsNearEndGame = false;

		StartCoroutine(WaitForTrackGeneratorLoading());
	}

	/// <summary>
	/// Clears the static hooks that DelayStart set, so nothing keeps calling into this manager or
	/// its characters after it is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		// Spawnable spawn requests
		SimpleObjectSpawnable.CanSpawnRequest -= RequestSpawnableSpawn;

		// Powerup spawn requests
		MultiCollectableSpawner.CanSpawnRequest -= RequestMultiCollectableSpawnerSpawn;

		BecomeTransparentWhenBehindMC.sCameraTransform = null;
		BecomeTransparentWhenBehindMC.sMainCharacterTransform = null;
		Coin.CoinsActiveDelegate = null;
		Collectable.CollectablesActiveDelegate = null;

		// Callbacks
		NGUILoadingScreen.CallbackLoadingScreenDissapear -= OnLoadingScreenDissapear;
	}

	/// <summary>
	/// Reloading the level starts the game over through GameManager.StartGame.
	/// </summary>
	protected override void Reload()
	{
		GameManager.StartGame();
	}

#endregion

	/// <summary>
	/// Runs on each start or restart through Reinit. It resets the run's data, starts the level on
	/// the TrackGenerator, waits for the character's animator to exist, and then places both
	/// characters, starts the timers and hooks up the shared statics. _inited only becomes true
	/// once all of this is done.
	/// </summary>
	private IEnumerator DelayStart()
	{
		_secondChancePopupHasAppeared = false;
		_hasUsedSecondChanceThisRun = false;
		IsTutorialLevel = GameManager.SelectedDifficulty == 0;

		// Keeps the cumulative score from before this run so the tally screen can show the gain.
		CA_TallyScreen.sLastTotalPoints = GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore;
		_isTrackGeneratorSpawnEndingBlock = false;
		GameData.Instance.ResetMinigameData();
		_difficultyLevel = GameManager.SelectedDifficulty;
		ManagerSingleton<TrackGenerator>.Instance.InitLevel(0x00FFFFFF, _difficultyLevel);
		_chaseBelnonoCamera.StartCamera();

		// Waits across frames, because the character setup below reads the animator.
		while (_chaseBelnonoMCControl.ControlledObject.po_Animator == null)
		{
			yield return null;
		}

		_state = eState.ke_Start;
		_stateTimer.Start(AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DelayBeforeGameStart);

		_chaseBelnonoCamera.TargetControl = _chaseBelnonoMCControl;
		// Both characters have their status flags cleared, are reset, and have their spline
		// follower data reinitialized before they are placed on a block.
		_chaseBelnonoMCControl.StatusFlags.ClearAllFlags();
		_chaseBelnonoMCControl.Reset();
		_chaseBelnonoMCControl.ControlledObject.po_SplineFollowerData.Reinit();

		BelnonoControl.ControlledObject.StatusFlags.ClearAllFlags();
		BelnonoControl.Reset();
		BelnonoControl.ControlledObject.po_SplineFollowerData.Reinit();

		// In the tutorial the ride timer is not shown and the tutorial manager takes over.
		// Otherwise a stage popup shows the difficulty number.
		if (IsTutorialLevel)
		{
			IsRideTimerActive = false;
			CA_TutorialManager.Instance.StartTutorial();
		}
		else
		{
			MessagePopup.ShowPopup("CA_Message_Stage", null, GameManager.SelectedDifficulty);
			IsRideTimerActive = true;
		}

		// Velocity is zeroed only while the rigidbody is simulated, not kinematic.
		if (!BelnonoControl.ControlledObject.CachedRigidbody.isKinematic)
		{
			BelnonoControl.ControlledObject.CachedRigidbody.velocity = Vector3.zero;
		}

		_chaseBelnonoMCControl.ControlledObject.ResetModelRotation();
		_chaseBelnonoMCControl.ControlledObject.SetKinematic(false);
		_chaseBelnonoMCControl.ControlledObject.po_Animator.GetComponent<AnimatorControllerSelector>().AnimatorController = AnimatorControllerSelector.AnimatorType.ChaseBelnono;
		_chaseBelnonoMCControl.ControlledObject.po_Animator.SetBool("Ride", false);
		BelnonoControl.ControlledObject.po_Animator.SetBool("Ride", false);
		_chaseBelnonoMCControl.ControlledObject.SetColliderType(ChaseBelnonoMC.eColliderType.ke_Normal);

		// Each character starts at offset 0 on its own starting block, chosen by the index fields.
		BelnonoControl.po_SplineFollowerData.Init(SplineType.eTarget,		GetStartingBlock(),		0);
		_chaseBelnonoMCControl.SplineFollowerData.Init(SplineType.eMainCharacter,	GetStartingBlockMC(),	0);
		// The player passes through Belnono, so catching him is left to the control's own logic
		// rather than physics contacts.
		_chaseBelnonoMCControl.ControlledObject.IgnoreCollisionWith(BelnonoControl.ControlledObject.Collider, true);
		_chaseBelnonoMCControl.po_Belnono = BelnonoControl.ControlledObject;
		BelnonoControl.MainCharacterControl = _chaseBelnonoMCControl;

		Vector3 posBelnono = BelnonoControl.po_SplineFollowerData.GetNextPosition(0);
		BelnonoControl.ControlledObject.SetPosition(posBelnono);
		Vector3 posMC = _chaseBelnonoMCControl.SplineFollowerData.GetNextPosition(0);
		_chaseBelnonoMCControl.ControlledObject.SetPosition(posMC);

		// If the two characters begin closer than 2 units, Belnono is moved 3 steps further along
		// his spline so they do not start overlapping.
		if ((posBelnono - posMC).magnitude < 2)
		{
			posBelnono = BelnonoControl.po_SplineFollowerData.GetNextPosition(3);
			BelnonoControl.ControlledObject.SetPosition(posBelnono);
		}

		// Turns the player to face the point one step further along his spline.
		Vector3 nextPos = _chaseBelnonoMCControl.SplineFollowerData.GetNextPosition(1);
		_chaseBelnonoMCControl.ControlledObject.SetRotation(Quaternion.LookRotation(nextPos - posMC));

		_gameTimer.Start(GetGameTime());

		_rideTimer.Start(GetTimeToRideBelnono());

		// The HUD shows a full clock that stays stopped until the Start state finishes.
		ManagerSingleton<CA_HUDData>.Instance.GameTimerRatio = 1.0f;
		ManagerSingleton<CA_HUDData>.Instance.ClockStarted = false;

		_chaseBelnonoMCControl.ControlledObject.TopSpeed = GetMainCharacterTopSpeed();
		// Belnono's top speed is always the player's top speed minus the level's difference. Update
		// recalculates it every frame.
		BelnonoControl.ControlledObject.TopSpeed = GetMainCharacterTopSpeed() - GetBelnonoSpeedDifference();

		// Static hooks read by other components. OnDestroy clears most of them.
		BecomeTransparentWhenBehindMC.sCameraTransform = _chaseBelnonoCamera.transform;
		BecomeTransparentWhenBehindMC.sMainCharacterTransform = _chaseBelnonoMCControl.ControlledObject.transform;
		DissapearWhenRidingBelnono.sMainCharacter = _chaseBelnonoMCControl;
		Coin.CoinsActiveDelegate = CoinsShouldBeActive;
		Collectable.CollectablesActiveDelegate = CollectablesShouldBeActive;

		_stateTimer.Reset();
		_chaseBelnonoMCController.gameObject.SetActive(false);
		ManagerSingleton<CA_HUDData>.Instance.UpdateHUD();
		// The tick sample may be null, and every later use checks for that.
		_timerTickAudioSample = ManagerSingleton<AudioManager>.Instance.GetAudioSample("SFX.UI.GameManager.TimerTick.PF_SFX_UI_Timer");

		_inited = true;
	}

	/// <summary>
	/// The base reinit runs first, and the coroutine then does the per-run setup across frames.
	/// </summary>
	protected override void Reinit(bool isRestart)
	{
		base.Reinit(isRestart);
		StartCoroutine(DelayStart());
	}

	/// <summary>
	/// Background music starts only once the loading screen has gone.
	/// </summary>
	private void OnLoadingScreenDissapear()
	{
		ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Game.Run.BackgroundMusic", true, false);
	}

	/// <summary>
	/// Deactivate all unwanted objects
	/// </summary>
	public void RestartToCleanUp()
	{
		// Undoes what the end states changed: it stops the tick sound, shows the characters that
		// SkippingTransitionOut hid, hides every end-of-run object group and clears the end-game
		// hack flags.
		if(_timerTickAudioSample != null)
		{
			_timerTickAudioSample.Stop();
		}
		_chaseBelnonoMCControl.ControlledObject.SetActive(true);
		BelnonoControl.ControlledObject.SetActive(true);

		if (pto_VictoryGameObjects != null && pto_VictoryGameObjects.Length > 0)
		{
			foreach (GameObject obj in pto_VictoryGameObjects)
			{
				if (obj != null)
				{
					obj.SetActive(false);
				}
			}
		}

		if (pto_LoseGameObjects != null && pto_LoseGameObjects.Length > 0)
		{
			foreach (GameObject obj in pto_LoseGameObjects)
			{
				if (obj != null)
				{
					obj.SetActive(false);
				}
			}
		}

		if (pto_EndGameGameObjects != null && pto_EndGameGameObjects.Length > 0)
		{
			foreach (GameObject obj in pto_EndGameGameObjects)
			{
				if (obj != null)
				{
					obj.SetActive(false);
				}
			}
		}
		HackVictory = false;
		HackEndGame = false;
	}

	/// <summary>
	/// The steps that run for every state come first: the save-erase switch, the pause check, the
	/// exotic spawn index, Belnono's speed cap, the powerup cooldowns, the end-game switch, the
	/// near-end check and the HUD powerup data. The per-state switch comes after them.
	/// </summary>
	protected override void Update()
	{
		if (!_isActivated || !_inited)
		{
			return;
		}

		base.Update();
		if (HackEraseSave)
		{
			GameData.ResetSave();
			HackEraseSave = false;
		}

		if (GameFlowManager.IsPaused() == true)
		{
			return;
		}

		// Spreads exotic spawns evenly over the game. With 3 to spawn and 60% of the time gone,
		// the requested index is floor(0.6 * 4) = 2.
		float Percent = _gameTimer.GetPercentTimeElapsed();
		if(Percent < 1 && ManagerSingleton<TrackGenerator>.Instance.ExoticToSpawnCount != 0)
		{
			ManagerSingleton<TrackGenerator>.Instance.SpawnExoticRequestedIndex = Mathf.FloorToInt(Percent * (ManagerSingleton<TrackGenerator>.Instance.ExoticToSpawnCount + 1));
		}

		if (_gameTimer.GetTimeLeft() < kTimeLeftToStartSlowingDownBelnono)
		{
			float maxTopSpeed = GetBelnonoTopSpeedForLevel();
			// In the last 30 seconds, Belnono loses 1% of his level top speed for each second below
			// that mark. With a base speed of 10, 12 seconds left means (30 - 12) * 0.01 * 10 =
			// 1.8, so the cap becomes 8.2. At 0 seconds left, the reduction reaches 30%.
			float topSpeedReduction = (kTimeLeftToStartSlowingDownBelnono - _gameTimer.GetTimeLeft()) * kBelnonoPercentTopSpeedReductionPerSecondAfterTimeLeftToStartSlowingDownBelnono * maxTopSpeed;
			BelnonoControl.ControlledObject.TopSpeed = (GetMainCharacterTopSpeed() - GetBelnonoSpeedDifference()) - topSpeedReduction;
		}
		else
		{
			// Outside the last 30 seconds, the cap goes back to the level's base speed.
			BelnonoControl.ControlledObject.TopSpeed = GetMainCharacterTopSpeed() - GetBelnonoSpeedDifference();
		}

		// Powerup cooldowns count down in every unpaused state, not only during Game.
		UpdatePowerupTimers(Time.deltaTime);

		// Ends the run on request. A victory jumps to the skipping transition. A loss leaves
		// _state as it is and changes the game timer.
		if (HackEndGame)
		{
			_win = HackVictory;
			HackEndGame = false;
			// Hack for testing Player Second Chance.
			IsNearEndGame = true;
			if(HackVictory)
			{
				_state = eState.ke_SkippingTransitionIn;
				if(_timerTickAudioSample != null)
				{
					_timerTickAudioSample.Stop();
				}
			}
			else
			{
				// Hack for testing Player Second Chance.
				_win = HackVictory;
				_gameTimer.SetPercentTimeLeft(kBelnonoPercentTopSpeedReductionPerSecondAfterTimeLeftToStartSlowingDownBelnono);
			}
		}

		// Once IsNearEndGame is true it stays true until RestartLevel sets it back to false.
		if (!IsNearEndGame)
		{
			if (_gameTimer.GetTimeLeft() < kGameTimeLeftToStopSpawnNoEndingBlocks ||
				_rideTimer.GetTimeLeft() < kRideTimeLeftToStopSpawnNoEndingBlocks)
			{
				IsNearEndGame = true;
			}
		}

		if(_chaseBelnonoMCControl != null)
		{
			ManagerSingleton<CA_HUDData>.Instance.CurrentPowerup = _chaseBelnonoMCControl.ControlledObject.CachedCollector.ActivePowerupType;
			ManagerSingleton<CA_HUDData>.Instance.PercentPowerupLeft = _chaseBelnonoMCControl.ControlledObject.CachedCollector.ActivePowerupTimer.GetPercentTimeLeft();
			ManagerSingleton<CA_HUDData>.Instance.IsPowerupPaused = _chaseBelnonoMCControl.ControlledObject.CachedCollector.Paused;
		}

		switch (_state)
		{
			// Counts down DelayBeforeGameStart. When it finishes, input is enabled, the clock
			// starts, the stage popup closes and the shadows return to normal.
			case eState.ke_Start:
				if (!IsTutorialLevel)
				{
					// Outside the tutorial, Belnono cannot be caught at the start. Update clears
					// this flag only after half the game time is gone.
					BelnonoControl.ControlledObject.StatusFlags.SetFlag(Belnono.eStatusFlags.ke_Uncatchable);
				}

				_stateTimer.Update(Time.deltaTime);

				_chaseBelnonoMCController.Control.ControlledObject.ShadowPointUp();

				BelnonoControl.ControlledObject.SetShadowActive(false);
				ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled = true;

				if (_stateTimer.IsDone())
				{
					_chaseBelnonoMCController.gameObject.SetActive(true);

					_state = eState.ke_Game;
					ManagerSingleton<CA_HUDData>.Instance.ClockStarted = true;
					MessagePopup.CloseCurrentPopup();

					_chaseBelnonoMCController.Control.ControlledObject.ShadowPointDown();
					BelnonoControl.ControlledObject.SetShadowActive(true);
				}
				else
				{
					// During the countdown, Belnono is sent off screen in the tutorial, and both
					// characters get their started flag once DelayToStartRunningAtStart has
					// passed.
					if (IsTutorialLevel && _stateTimer.JustPassedTimeElapsed(AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.TutorialDelayBeforeBelnonoMoveOffScreen))
					{
						BelnonoControl.ControlledObject.IsNeededOffScreen = true;
					}
					if (_stateTimer.JustPassedTimeElapsed(AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DelayToStartRunningAtStart))
					{
						_chaseBelnonoMCControl.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Started);
						BelnonoControl.ControlledObject.StatusFlags.SetFlag(Belnono.eStatusFlags.ke_Started);
					}
				}
				break;
			// Feeds both timer ratios to the HUD every frame of the chase.
			case eState.ke_Game:
				ManagerSingleton<CA_HUDData>.Instance.GameTimerRatio = _gameTimer.GetPercentTimeLeft();
				ManagerSingleton<CA_HUDData>.Instance.RideTimerRatio = _rideTimer.GetPercentTimeLeft();

				if (IsTutorialLevel)
				{
					if (CA_TutorialManager.Instance.IsTapToRideActivated)
					{
						if (_chaseBelnonoMCControl.CanPounce())
						{
							CA_TutorialManager.Instance.StartTapToRide();
						}
					}

					// In the tutorial this spawn check runs in addition to the one at the end of
					// this case, so up to two blocks can be added in one frame.
					if (MustSpawnNextBlock(BelnonoControl.po_SplineFollowerData))
					{
						ManagerSingleton<TrackGenerator>.Instance.SpawnNextElement(MustDeleteFirstBlock());
					}
				}
				else
				{
					UpdateScoreMultiplier(Time.deltaTime);

					// The game clock is frozen while the player is riding or pouncing on Belnono.
					// Only the chase itself uses up game time.
					if (!_chaseBelnonoMCControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono)
						&& !_chaseBelnonoMCControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Pouncing))
					{
						// Once the game timer is done it is not updated again. On the frame it
						// finishes, the player gets the save-me offer if it is still available,
						// and otherwise the run fails.
						if (!_gameTimer.IsDone())
						{
							_gameTimer.Update(Time.deltaTime);

							if(_timerTickAudioSample != null && !_timerTickAudioSample.IsPlaying() && _gameTimer.GetTimeLeft() < kTimeLeftToStartTimerSound)
							{
								_timerTickAudioSample.Play();
							}

							if (_gameTimer.IsDone())
							{
								if (CanUseSaveMe())
								{
									StartSaveMe();
								}
								else
								{
									Fail();
								}
							}
						}
						
						// Belnono becomes catchable once half the game time has passed. Start sets
						// the uncatchable flag every frame, and only this line clears it.
						if (_gameTimer.GetPercentTimeLeft() <= kf_TimeLeftPercentToBelnonoCatchable)
						{
							BelnonoControl.ControlledObject.StatusFlags.ClearFlag(Belnono.eStatusFlags.ke_Uncatchable);
						}
					} 
					else if(_timerTickAudioSample != null)
					{
						_timerTickAudioSample.Stop();
					}
				}

				// The ride timer runs only while the player is riding. In the tutorial it also
				// waits until the tutorial manager turns riding time on.
				if (IsRideTimerActive && _chaseBelnonoMCControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono))
				{
					if (!IsTutorialLevel || CA_TutorialManager.Instance.IsRidingTimeActivated)
					{
						// The ratio is read before and after the update so the tired particles are
						// switched on only in the frame the threshold is crossed. With a threshold
						// of 0.25, going from 0.26 to 0.24 turns them on.
						bool tiredEffectDone = _rideTimer.GetPercentTimeLeft() <= AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.PercentBelnonoRideTimeForTiredEffect;
						_rideTimer.Update(Time.deltaTime);
						if (!tiredEffectDone && _rideTimer.GetPercentTimeLeft() <= AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.PercentBelnonoRideTimeForTiredEffect)
						{
							BelnonoControl.ControlledObject.po_TiredParticles.SetActive(true);
						}

						if (_rideTimer.IsDone() || HackEndGame)
						{
							// Tiring Belnono out wins the run. The end flags are set on both
							// characters at once, and EndTransitionIn sets them again on the next
							// frame.
							_win = true;
							IsNearEndGame = true;
							if(_timerTickAudioSample != null)
							{
								_timerTickAudioSample.Stop();
							}
							_state = eState.ke_EndTransitionIn;
							_chaseBelnonoMCControl.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_EndTransition);
							BelnonoControl.ControlledObject.StatusFlags.SetFlag(Belnono.eStatusFlags.ke_EndTransition);
						}
					}
				}

				// Spawning follows Belnono's position because he is ahead of the player. The
				// dodged-obstacle stat counts every obstacle in each new block, whether it was
				// dodged or not.
				if (MustSpawnNextBlock(BelnonoControl.po_SplineFollowerData))
				{
					PathComponent newPathComponent = ManagerSingleton<TrackGenerator>.Instance.SpawnNextElement(MustDeleteFirstBlock());
					GameData.Instance.IncreaseCatchBelnonoObstacleDodged(newPathComponent.NumberOfObstacles);
				}
				break;
			case eState.ke_SaveMe:
				break;
			// Runs for a single frame. It hides the HUD, disables pausing and input, stops
			// powerups, asks the TrackGenerator to place the ending block on Belnono's path as
			// soon as it can, and shows the win or loss popup.
			case eState.ke_EndTransitionIn:
				_HUD.HideWindow("HUD");
				ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled = false;
				_chaseBelnonoMCController.gameObject.SetActive(false);
				_chaseBelnonoMCControl.StopPowerups();
				
				_chaseBelnonoMCControl.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_EndTransition);
				BelnonoControl.ControlledObject.StatusFlags.SetFlag(Belnono.eStatusFlags.ke_EndTransition);

				ManagerSingleton<TrackGenerator>.Instance.AddEndLevelAsSoonAsPossible(BelnonoControl.ControlledObject.po_SplineFollowerData.GetPath(), 1);

				_stateTimer.Start(kTempEndTransitionTime);
				_state = eState.ke_EndTransition;

				if (_win)
				{
					MessagePopup.ShowPopup("CA_Message_GotHim", null);
					ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.GameManager.GotHim").Play();
				}
				else
				{
					MessagePopup.ShowPopup("CA_Message_HeGotAway", null);
				}
				break;
			// Moves to the end screens once the player is on the last track element and Belnono is
			// close to the end of his spline. With a spline length of 100 and Belnono at 85, 15
			// remains. That is below the win threshold of 20, so the end sequence starts. On a
			// loss, with a threshold of 35, it would start at 65.
			case eState.ke_EndTransition:
				// Until the ending block exists, the track keeps growing under Belnono so he never
				// runs off its end.
				if (!IsFinished())
				{
					if (MustSpawnNextBlock(BelnonoControl.po_SplineFollowerData))
					{
						ManagerSingleton<TrackGenerator>.Instance.SpawnNextElement(MustDeleteFirstBlock());
					}
				}
				else if (_chaseBelnonoMCControl.SplineFollowerData.GetPath() == ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count - 1]
						 && BelnonoControl.po_SplineFollowerData.GetSpline().GetMaxSplineDistance() - BelnonoControl.po_SplineFollowerData.SplineDistance < EndSequenceStartBreakingDistance)
				{
					_state = eState.ke_EndGameScreensIn;
					_chaseBelnonoMCControl.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_EndSequence);
					BelnonoControl.ControlledObject.DisableFX();
					BelnonoControl.ControlledObject.StatusFlags.SetFlag(Belnono.eStatusFlags.ke_EndSequence);
					ChaseBelnonoCameraManager.Instance.DisableUpdate();

					if (_win)
					{
						ChaseBelnonoCameraManager.Instance.StartCameraWin();
						_chaseBelnonoMCControl.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Win);
						BelnonoControl.ControlledObject.StatusFlags.SetFlag(Belnono.eStatusFlags.ke_Win);

						ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Game.Win.MU_MonsU_Victory_Jingle", true, false);
					}
					else
					{
						ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Game.Lose.MU_MonsU_Fail_Jingle", true, false);
						ChaseBelnonoCameraManager.Instance.StartCameraFail();
					}
					// The run music is queued to follow the win or loss jingle.
					ManagerSingleton<AudioManager>.Instance.QueueMusic("Music.Game.Run.BackgroundMusic");
				}
				break;
			// Entered only from the HackVictory path. It plays the jingle and the victory tweens,
			// shows the skip objects, and waits kTempSkipTransitionTime in the next state.
			case eState.ke_SkippingTransitionIn:
				_HUD.HideWindow("HUD");
				if(_win)
				{
					ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Game.Win.MU_MonsU_Victory_Jingle", true, false);
				}
				else
				{
					ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Game.Lose.MU_MonsU_Fail_Jingle", true, false);
				}
				_chaseBelnonoMCController.gameObject.SetActive(false);
				foreach (UITweenInfo tweenInfo in mto_VictoryUITweens)
				{
					tweenInfo.mo_Tweener.Play(tweenInfo.mb_Direction);
				}

				if (mto_SkipTransitionGameObjects != null && mto_SkipTransitionGameObjects.Length > 0)
				{
					foreach (GameObject obj in mto_SkipTransitionGameObjects)
					{
						if (obj != null)
						{
							obj.SetActive(true);
						}
					}
				}

				_stateTimer.Start(kTempSkipTransitionTime);
				_state = eState.ke_SkippingTransition;
				break;
			case eState.ke_SkippingTransition:
				_stateTimer.Update(Time.deltaTime);

				if (_stateTimer.IsDone())
				{
					_state = eState.ke_SkippingTransitionOut;
				}
				break;
			// Shows the win or loss group together with the end group and hides both characters.
			// RestartToCleanUp reverses each of these changes.
			case eState.ke_SkippingTransitionOut:
				if (_win)
				{
					if (pto_VictoryGameObjects != null && pto_VictoryGameObjects.Length > 0)
					{
						foreach (GameObject obj in pto_VictoryGameObjects)
						{
							if (obj != null)
							{
								obj.SetActive(true);
							}
						}
					}
				}
				else
				{
					if (pto_LoseGameObjects != null && pto_LoseGameObjects.Length > 0)
					{
						foreach (GameObject obj in pto_LoseGameObjects)
						{
							if (obj != null)
							{
								obj.SetActive(true);
							}
						}
					}
				}

				if (pto_EndGameGameObjects != null && pto_EndGameGameObjects.Length > 0)
				{
					foreach (GameObject obj in pto_EndGameGameObjects)
					{
						if (obj != null)
						{
							obj.SetActive(true);
						}
					}
				}
				_chaseBelnonoMCControl.ControlledObject.SetActive(false);
				BelnonoControl.ControlledObject.SetActive(false);

				_state = eState.ke_EndGameScreensIn;
				break;
			// EndGame runs exactly once, here. The tally screen is shown except in the tutorial.
			case eState.ke_EndGameScreensIn:
				EndGame(_win);
				MessagePopup.CloseCurrentPopup();

				if (!IsTutorialLevel)
				{
					_HUD.ShowTallyScreen();
				}
				_stateTimer.Start(kf_DelayToShowTutorialCompleteScreen);
				_state = eState.ke_EndGameScreens;
				break;
			// Only the tutorial counts down the delay. When it finishes, the tutorial complete
			// screen opens and the game is saved. Other runs stay in this state.
			case eState.ke_EndGameScreens:
				if (IsTutorialLevel && _stateTimer.IsDone() == false)
				{
					_stateTimer.Update(Time.deltaTime);

					if (_stateTimer.IsDone())
					{
						CA_TutorialManager.Instance.StartTutorialComplete();
						GameData.Save();
					}
				}
				break;
		}
	}

	#region Track_Generator_Spawn

	private bool IsTrackGeneratorLoaded()
	{
		return ManagerSingleton<TrackGenerator>.IsValid() && _isActivated;
	}

	/// <summary>
	/// If no TrackGenerator exists, it creates one from a resource path built from the difficulty
	/// and waits one frame. It then subscribes EndCallBack and steps through PreloadLevel by hand,
	/// passing on each yielded value, so this coroutine waits for the preload before Reinit starts
	/// the run.
	/// </summary>
	protected IEnumerator WaitForTrackGeneratorLoading()
	{
		if (ManagerSingleton<TrackGenerator>.IsValid() == false)
		{
			// For difficulty 3, the path is "CA_TrackGenerator/TrackGenerator3".
			GameObjectTools.InstanciateFromRessource<TrackGenerator>(string.Format("CA_TrackGenerator/TrackGenerator{0}", GameManager.SelectedDifficulty));
			yield return new WaitForEndOfFrame();
		}

		ManagerSingleton<TrackGenerator>.Instance.EndCallBack += EndCallBack;

		IEnumerator WaitForLoading = ManagerSingleton<TrackGenerator>.Instance.PreloadLevel(false);
		while (WaitForLoading.MoveNext())
		{
			yield return WaitForLoading.Current;
		}

		Reinit(false);
		ActivateObjectNow();
	}

	public PathComponent GetStartingBlock()
	{
		return ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[_pathIndexToBelnonoStart];
	}

	public PathComponent GetStartingBlockMC()
	{
		return ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[_pathIndexToMCStart];
	}

	/// <summary>
	/// Decides whether the track needs another block, based on where the given follower is in the
	/// TrackGenerator's list. A follower with no path returns false and logs a message.
	/// </summary>
	public bool MustSpawnNextBlock(SplineFollowerData SplineFollowerData)
	{
		if (SplineFollowerData.IsPath(null))
		{
			Debug.Log("Invalid Path Component");
			return false;
		}

		// If the track list is too short to have Belnono's start index plus the trailing margin,
		// another block is always needed.
		if (_lastBlockReverseIndex + _pathIndexToBelnonoStart >= ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count)
		{
			return true;
		}

		int i = 0;
		foreach (PathComponent item in ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects)
		{
			if (SplineFollowerData.IsPath(item))
			{
				// A new block is needed once Belnono reaches one of the last _lastBlockReverseIndex
				// blocks. With 8 blocks and a margin of 2, that happens from index 6 on. A path
				// not found in the list also returns true.
				return i >= ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count - _lastBlockReverseIndex;
			}

			++i;
		}
		return true;
	}

	/// <summary>
	/// A block is deleted only when the player is on neither of the first two blocks, so the block
	/// he is on and the one behind it remain. The list must hold at least two elements.
	/// </summary>
	public bool MustDeleteFirstBlock()
	{
		return !_chaseBelnonoMCControl.SplineFollowerData.IsPath(ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[0]) &&
				!_chaseBelnonoMCControl.SplineFollowerData.IsPath(ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[1]);
	}

	#endregion

	#region TEMP Spawn

	/// <summary>
	/// Handler for SimpleObjectSpawnable's request event. Near the end of the game nothing spawns.
	/// Obstacles spawn with the level's probability, so with a percent of 0.3, about 30% of
	/// requests pass. Every other type spawns.
	/// </summary>
	public bool RequestSpawnableSpawn(ItemType itemType)
	{
		if (IsNearEndGame == true)
		{
			return false;
		}

		switch (itemType)
		{
			case ItemType.Obstacle:
				return UnityEngine.Random.Range(0.0f, 1.0f) <= GetObstacleSpawnPercent();
			case ItemType.Coin:
				return true;     // Coins
			case ItemType.Powerup:
				return true;     // Powerups
			default:
				return true;
		}
	}
	#endregion

	private void UpdatePowerupTimers(float elapsedTime)
	{
		for (int i = 0; i < _powerupTimers.Length; ++i)
		{
			_powerupTimers[i].UpdateTimer(elapsedTime);
		}
	}

	/// <summary>
	/// Returns true to exclude a type. A type is excluded while its cooldown timer has not filled,
	/// or while its boost unlock level is -1.
	/// </summary>
	public bool CheckConditionToDisableItemType(CollectableType collectableType)
	{
		if (collectableType == CollectableType.ScareCard)
		{
			// ScareCard is disabled.
			return true;
		}

		int collectableTypeIndex = (int)collectableType;
		return _powerupTimers[collectableTypeIndex].GetCurrentRatio() < 1 || GameData.Instance.CurrentPlayerData.BoostUnlockLevel[collectableTypeIndex] == -1;
	}

	/// <summary>
	/// Handler for MultiCollectableSpawner's request event, and it fills itemSubType when it
	/// returns true. The caller's list is copied before filtering, so it is not changed. A Count
	/// entry marks a spawner set up wrongly and blocks the spawn.
	/// </summary>
	public bool RequestMultiCollectableSpawnerSpawn(System.Collections.Generic.List<CollectableType> collectableTypes, ref CollectableType itemSubType)
	{
		// Powerup spawn is disabled near the end of the game or while a powerup is active
		if (IsNearEndGame == true || _chaseBelnonoMCControl.ControlledObject.CachedCollector.ActivePowerupType != PowerupType.None)
		{
			return false;
		}

		System.Collections.Generic.List<CollectableType> newListCollectableType = new System.Collections.Generic.List<CollectableType>(collectableTypes);
		foreach (CollectableType collectableType in newListCollectableType)
		{
			if (collectableType == CollectableType.Count)
			{
				Debug.LogError("CollectableSpawner with CollectableType.Count found in scene, we can give you a script to select problem in editor easily if you need to find it : " + collectableType);
				return false;
			}
		}

		newListCollectableType.RemoveAll(p => CheckConditionToDisableItemType(p));
		        
		// When the one-argument overload does not supply a type, one is picked from the filtered
		// list. An empty list refuses the spawn, and a single entry is used directly.
		if (!RequestMultiCollectableSpawnerSpawn(ref itemSubType))
		{
			if (newListCollectableType.Count == 0)
			{
				return false;
			}
			else if (newListCollectableType.Count == 1)
			{
				itemSubType = newListCollectableType[0];
			}
			else
			{
				int totalProba = 0;
				foreach (CollectableType item in newListCollectableType)
				{
					totalProba += _powerupProbabilities[(int)item];
				}

				// Picks a weighted type by finding where a random number falls in the running
				// totals. With weights 100 and 100, a roll of 150 picks the second type. A type
				// with zero weight is never chosen.
				int randomNumber = UnityEngine.Random.Range(0, totalProba);

				int sumProbaOnGoing = 0;
				foreach (CollectableType item in newListCollectableType)
				{
					sumProbaOnGoing += _powerupProbabilities[(int)item];
					if (sumProbaOnGoing > randomNumber)
					{
						itemSubType = item;
						break;
					}
				}
			}
		}

		// Any successful spawn restarts every type's cooldown, not only the one chosen.
		foreach (GameTimer timer in _powerupTimers)
		{
			// -1 to override otherwise timers won't be intialized at their proper values
			timer.Restart(-1);
		}
		return true;
	}

	/// <summary>
	/// Restart current level
	/// </summary>
	public override void RestartLevel(bool mustReload = false)
	{
		// IsNearEndGame is cleared and the scene is cleaned before the base restart, which leads
		// to Reinit and a fresh DelayStart.
		IsNearEndGame = false;
		RestartToCleanUp();
		_HUD.Resume();
		base.RestartLevel(mustReload);
	}

	/// <summary>
	/// Writes the run's results, adds them to the player's score outside the tutorial, and merges
	/// them into the best data for this difficulty. On a win, it unlocks the next difficulty,
	/// capped at 30, but only when the current difficulty is at or above the unlocked one.
	/// </summary>
	public override void EndGame(bool win)
	{
		GameUIManager.Instance.HideWindow("HUD");

		if (win)
		{
			if(GameManager.SelectedDifficulty >= GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0])
			{
				GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0] = Math.Min(30, GameManager.SelectedDifficulty + 1);
			}
		}
		GameData.Instance.CurrentRunData.Played = true;
		GameData.Instance.CurrentRunData.Win = win;
		GameData.Instance.CurrentRunData.CoinScore = GameData.Instance.CurrentRunData.Coins * kCoinScore;
		GameData.Instance.CurrentRunData.DifficultyBonus = win ? kScorePerDifficultyLevel * GameManager.SelectedDifficulty : 0;
		// The time bonus uses the game time left. If kScorePerTimeLeft were 10 and 12.7 seconds
		// remained, the bonus would be (int)127 = 127. Using the second chance then scales it by
		// the configured multiplier.
		GameData.Instance.CurrentRunData.TimeBonus = win ? (int) (kScorePerTimeLeft * _gameTimer.GetTimeLeft()) : 0;

		if (_hasUsedSecondChanceThisRun)
		{
			GameData.Instance.CurrentRunData.TimeBonus = (int)(GameData.Instance.CurrentRunData.TimeBonus * AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.CA_TimeBonusMultiplicationAfterSecondChance);
		}

		GameData.Instance.CurrentRunData.StarCount = win ? GetStarCountForScore(GameData.Instance.GetMinigameTotalScore()) : 0;
		GameData.Instance.CurrentRunData.TotalScore = GameData.Instance.GetMinigameTotalScore();

		if (ManagerSingleton<GameManager>.Instance.IsTutorialLevel == false)
		{
			GameData.Instance.AddScore((long)GameData.Instance.CurrentRunData.DistanceScore);
			GameData.Instance.AddScore(GameData.Instance.CurrentRunData.CoinScore);
			GameData.Instance.AddScore(GameData.Instance.CurrentRunData.DifficultyBonus);
			GameData.Instance.AddScore(GameData.Instance.CurrentRunData.TimeBonus);

			// A character still at level 0 receives exactly the score it lacks to reach
			// ScoreToLevelUp[0].
			if(GameData.Instance.GetCurrentCharacterLevelProgression().Level == 0)
			{
				GameData.Instance.AddScore(GameManager.ScoreToLevelUp[0] - GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore);
			}
		}

		// The previous best score is read before the merge, so the tally screen can compare this
		// run against it.
		CA_TallyScreen.sLastHighScore = GameData.Instance.CurrentPlayerData.RunsBestData[0].LevelData[GameManager.SelectedDifficulty].TotalScore;
		GameData.Instance.CurrentPlayerData.RunsBestData[0].LevelData[GameManager.SelectedDifficulty].MergeBestData(GameData.Instance.CurrentRunData);

		base.EndGame(win);
	}

	/// <summary>
	/// Called by the TrackGenerator once the ending block is placed. It shows the end cutscene
	/// window and sets the flag that IsFinished reads.
	/// </summary>
	public void EndCallBack()
	{
		GameUIManager.Instance.ShowWindow("EndGameCutSceneLike");
		_isTrackGeneratorSpawnEndingBlock = true;
	}

	/// <summary>
	/// Tools.ToClampedPercent places the fraction of game time left between the two configured
	/// percentages, and Tools.PercentToRange turns that position into a multiplier between the
	/// configured minimum and maximum.
	/// </summary>
	private void UpdateScoreMultiplier(float deltaTime)
	{		
		float normalizedValue = Tools.ToClampedPercent(_gameTimer.GetPercentTimeLeft(), AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.PercentTimeLeftForMinimumScoreMultiplier, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.PercentTimeLeftForMaximumScoreMultiplier);		
		
		_chaseBelnonoMCControl.pf_ScoreMultiplier = Tools.PercentToRange(normalizedValue, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.MinimumScoreMultiplier, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.MaximumScoreMultiplier);
	}

	/// <summary>
	/// Adds seconds to the game timer. AcceptSaveMe uses it to extend the clock.
	/// </summary>
	public void AddTime(float time)
	{
		_gameTimer.AddTime(time);
	}

	public bool IsInPlayableGamePhase()
	{
		return _state == eState.ke_Game;
	}

	public bool CollectablesShouldBeActive()
	{
		// Collectables are hidden while riding Belnono or while any power-up is active. Coins are
		// also hidden during the end transition.
		return _chaseBelnonoMCControl != null && !_chaseBelnonoMCControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono) && _chaseBelnonoMCControl.ControlledObject.CachedCollector.ActivePowerupType == PowerupType.None;
	}

	public bool CoinsShouldBeActive()
	{
		// Unlike CollectablesShouldBeActive, this does not hide coins while a powerup is active.
		return _chaseBelnonoMCControl != null && !_chaseBelnonoMCControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono)
			&& !_chaseBelnonoMCControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_EndTransition);
	}

	/// <summary>
	/// One offer per run, and none in the tutorial. The flag is set when the popup is shown, so
	/// declining also uses up the offer.
	/// </summary>
	public bool CanUseSaveMe()
	{
		return !IsTutorialLevel && !_secondChancePopupHasAppeared;
	}

	/// <summary>
	/// Resumes the chase with extra time equal to the elapsed time times SecondChancesTimeRatio.
	/// For example, 90 seconds elapsed with a ratio of 0.25 adds 22.5 seconds. It then uses up one
	/// second chance, reports the achievement counter and marks the run so the time bonus is
	/// scaled.
	/// </summary>
	protected override void AcceptSaveMe()
	{
		ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled = true;
		_state = eState.ke_Game;
		GameFlowManager.SetPause(false);
		AddTime(_gameTimer.GetTimeElapsed() * AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.SecondChancesTimeRatio);
		if(_timerTickAudioSample != null)
		{
			_timerTickAudioSample.Stop();
		}

		GameData.Instance.CurrentPlayerData.SecondChanceCount--;
		UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.ExtraCredit, 1);
		_hasUsedSecondChanceThisRun = true;
	}

	/// <summary>
	/// Also runs when the popup times out, in which case the popup may still be open and is closed
	/// here. It unpauses the game before failing.
	/// </summary>
	protected override void DeclineSaveMeOrTimeOut()
	{
		if (PopupSaveMe.IsValid())
		{
			PopupSaveMe.Instance.Close();
		}

		GameFlowManager.SetPause(false);
		ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled = true;
		Fail();
	}

	/// <summary>
	/// Only marks the loss. The end transition itself runs in Update on the next frame, starting
	/// from EndTransitionIn.
	/// </summary>
	private void Fail()
	{
		_state = eState.ke_EndTransitionIn;
		if(_timerTickAudioSample != null)
		{
			_timerTickAudioSample.Stop();
		}
		_win = false;
		ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.GameManager.TimerOut").Play();
		AnalyticsEvent.SendGameAction(GameManager.GetMinigameName(GameManager.CurrentMinigame), "fail", "out of time", string.Empty, GameManager.SelectedDifficulty);		
	}

	/// <summary>
	/// Pauses the game and holds Update in SaveMe, where nothing happens, until a popup callback
	/// calls AcceptSaveMe or DeclineSaveMeOrTimeOut.
	/// </summary>
	public override void StartSaveMe()
	{		
		if (!CanUseSaveMe())
		{
			DeclineSaveMeOrTimeOut();
			return;
		}
		
		_secondChancePopupHasAppeared = true;
		_state = eState.ke_SaveMe;
		GameFlowManager.SetPause(true);
		ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled = false;

		PopupSaveMe.ShowPopup(
			5f,
			delegate()
				{
					this.AcceptSaveMe();
				},
			delegate()
				{
					this.DeclineSaveMeOrTimeOut();
				});
	}

	/// <summary>
	/// Uses the same formula as Belnono's base cap in Update. That cap is the value the
	/// last-30-seconds reduction is scaled by.
	/// </summary>
	public float GetBelnonoTopSpeedForLevel()
	{
		return (GetMainCharacterTopSpeed() - GetBelnonoSpeedDifference());
	}

	public override void OnGamePause(bool pause)
	{
		base.OnGamePause(pause);

		// The tick sound stops on pause, and Update plays it again after resuming if the game time
		// is still under the threshold.
		if(pause && _timerTickAudioSample != null)
		{
			_timerTickAudioSample.Stop();
		}
	}
}
