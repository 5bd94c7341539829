/*
 * Runs one toxicity challenge game from loading to the end screen. DelayStart builds the track,
 * loads pattern files and their prefabs across frames, and connects controller, control and
 * character; only after that do `_inited` and Reinit let Update act. Each frame, Update steps a
 * state machine from Preload through Starting and InGame to Win or Fail, then EndScreenIn and
 * EndScreen. Along the way it spawns track blocks ahead of the character, switches the generator's
 * wanted environment as spawned distance crosses zone limits, and queues the end block at the
 * level total. Shared distance fields drive both spawning and the HUD progress ratio. EndGame
 * scores and records the game, and a second-chance popup can resume an InGame game once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Toxicity challenge main game controller.
/// </summary>

public class ToxicityChallengeGameManager : GameManager
{
	/// <summary>
	/// Number of blocks counted back from the end of the generator's list that the character must
	/// reach before MustSpawnNextBlock asks for another block. With 5 and 20 blocks, spawning
	/// starts once the character stands on index 15 or later.
	/// </summary>
	[SerializeField]
	private int _lastBlockReverseIndex = 5;

	#region Preload Data
	/// <summary>
	/// Preload counts used by PresortPatternLists. A prefab path found in `_urchinResourcePaths`
	/// gets 15 instances, one found in `_collectableResourcePaths` gets 1, and any other path also
	/// gets 1.
	/// </summary>
	public const int kNumUrchinsOfEachTypeToPreload = 15;
	public const int kNumCollectablesOfEachTypeToPreload = 1;

	// Score values.
	public const int kScareCardValue = 5;
	public const int kCoinMultiplierValue = 2;

	/// <summary>
	/// Pairs a spawnable prefab path with how many instances to preload. Built and consumed within
	/// one pass of PresortPatternLists.
	/// </summary>
	public class SpawnablePrefabPreloadList
	{
		public string SpawnablePath;
		public int NumberToPreload;

		public SpawnablePrefabPreloadList(string spawnablePath, int numberToPreload)
		{
			SpawnablePath = spawnablePath;
			NumberToPreload = numberToPreload;
		}
	}
	#endregion

	/// <summary>
	/// States dispatched by UpdateGame. A normal game goes Preload, Starting, InGame, then Win or
	/// Fail as set by EndGame, EndScreenIn for a single frame, and EndScreen. SaveMe idles between
	/// InGame and a resume.
	/// </summary>
	public enum GameState
	{
		Preload,
		Starting,
		InGame,
		SaveMe,
		Win,
		Fail,
		EndScreenIn,
		EndScreen,
	}

	public enum Zone
	{
		BigPath,
		MediumPath,
		SmallPath,
		Count,
	}

	/// <summary>
	/// Main character's prefab.
	/// </summary>
	[SerializeField]
	private ToxicityChallengeMC[]		_MCPrefabs;
	/// <summary>
	/// Main character's control prefab.
	/// </summary>
	[SerializeField]
	private ToxicityChallengeMCControl	_MCControlPrefab;
	/// <summary>
	/// Main character's controller prefab.
	/// </summary>
	[SerializeField]
	private ToxicityChallengeMCController	_MCControllerPrefab;

	/// <summary>
	/// Main character's camera.
	/// </summary>
	[SerializeField]
	private	ToxicityChallengeCamera		_toxicityChallengeCamera;
	/// <summary>
	/// Filled in DelayStart from the level data. It is indexed by environment index minus one, as
	/// in GetZoneIndexByDistance, not by zone order.
	/// </summary>
	private float[]						_distanceToTravelPerZone;

	/// <summary>
	/// Index in the generator's block list where Reinit places the character. It also offsets the
	/// early check in MustSpawnNextBlock.
	/// </summary>
	[SerializeField]
	private int							_startPathIndex;

	[SerializeField]
	private	ToxicityChallengeMCController.eLanes	_startLane;


	/// <summary>
	/// Spline distance along the final block past which the win sequence sets the character's Win
	/// flag. EndSequenceStartBreakingDistance returns it.
	/// </summary>
	[SerializeField]
	private float				_endWinStartBreakingDistance;

	
	/// <summary>
	/// Game countdown. Reinit restarts it with the level's GetGameTime, and its expiry during
	/// InGame sets FailByClock on the character.
	/// </summary>
	private GameTimer			_gameTimer = new GameTimer(10f, false);	/* sets the timer's duration */
	/// <summary>
	/// Length of the Preload state; its expiry closes the stage popup and moves to Starting.
	/// </summary>
	private GameTimer			_preloadTimer = new GameTimer(4f, false);	/* sets the timer's duration */
	/// <summary>
	/// Countdown shown during Starting. IsGameStarted reads true once it has run out.
	/// </summary>
	private GameTimer			_startTimer = new GameTimer(4f, false);  /* sets the timer's duration */
	private GameTimer			_deadTimer = new GameTimer(5f, false);	/* sets the timer's duration */
	private GameTimer			_saveMeTimer = new GameTimer(3f, false);
	
	// Track Data.
	[SerializeField]
	private TrackGeneratorData_TC _trackGeneratorData;

	/// <summary>
	/// Compared by exact string against pattern prefab paths to choose how many instances to
	/// preload.
	/// </summary>
	[SerializeField]
	private string[] _urchinResourcePaths;
	[SerializeField]
	private string[] _collectableResourcePaths;
	
	//Debug
	public bool IsDebugPatternActivated;
	
	/// <summary>
	/// TCPatterns component on this object. It receives every non-corrupt pattern file and the
	/// loaded prefabs keyed by path.
	/// </summary>
	TCPatterns _patterns;
	/// <summary>
	/// Patterns grouped by type key. A pattern is added to every list whose key matches one of its
	/// Types, and GetAvailablePatternOfType reads these lists.
	/// </summary>
	Dictionary<string, List<TCPatterns.Pattern>> _patternLists;

	ToxicityChallengeMCControl		_MCControl;
	ToxicityChallengeMCController	_mainCharacterController;
	ToxicityChallengeMC				_mainCharacter;

	/// <summary>
	/// Set when the save-me popup is shown, which stops a second offer in the same game; Reinit
	/// clears it.
	/// </summary>
	bool _secondChancePopupHasAppeared;
	/// <summary>
	/// Set by AcceptSaveMe; EndGame then scales the time bonus by the second-chance multiplier.
	/// </summary>
	bool _hasUsedSecondChanceThisRun;
	
	/// <summary>
	/// Marks that the end block has been queued, so Update asks the generator only once per game;
	/// Reinit clears it.
	/// </summary>
	public bool NeedToSpawnEndBlock;
	
	/// <summary>
	/// Set at the end of DelayStart. Update does nothing until it is set, and the loading screen
	/// polls it through CheckIfLoadingComplete.
	/// </summary>
	bool _inited;
	/// <summary>
	/// Sum of the lengths of blocks the character has left, kept by ChangeBlockCallBack on the
	/// character's own spline type.
	/// </summary>
	float _ranDistance;
	
	float _initialDistanceOffset;	// the distance that Character has already ran during the tutorial
	/// <summary>
	/// Reinit seeds it with the length of all starting blocks minus `_initialDistanceOffset`; for
	/// example, 5 blocks of 40 with an offset of 10 gives 190. Each spawned block then adds its
	/// length.
	/// </summary>
	float _distanceBlocksSpawned;	// all the distance from blocks that we have instantiated
	float _distanceToTravel;		// Defines when the level is completed
	float _distanceTravelled;		// all the distance we have already passed ( passed blocks )
	
	/// <summary>
	/// Block the character stood on last frame. When the character moves to another block, Update
	/// adds this block's length to `_distanceTravelled`.
	/// </summary>
	PathComponent _lastMCBlock;
	/// <summary>
	/// Position in the generator's EnvironnementIndexes list, not the environment id stored there.
	/// </summary>
	int _currentZoneIndex = 0;

	GameState _gameState = GameState.Preload;

	/// <summary>
	/// Set by EndCallBack and by a failed EndGame. Once set, Update spawns nothing and instead ends
	/// the game as a win when the character reaches the last block.
	/// </summary>
	public bool StopSpawningBlocks;
	/// <summary>
	/// Chooses the win or fail jingle in EndScreenIn. It is set once braking is done, or by the win
	/// hack.
	/// </summary>
	bool _win;
	
	/// <summary>
	/// What the debug end hack forces. Win goes through the spawning branch of Update, FailByUrchin
	/// sends the HackFail event, and FailByClock drains the clock.
	/// </summary>
	public enum EndGameType
	{
		None,
		Win,
		FailByClock,
		FailByUrchin,
		Count,
	}
	
	/// <summary>
	/// HackEndGame requests a forced end and HackingEndGame marks it as taken, so it runs once.
	/// Reinit and AcceptSaveMe reset both.
	/// </summary>
	public bool HackEndGame;
	public EndGameType HackEndType = EndGameType.None;
	public bool HackingEndGame;
	public bool HackInvincibility;
	
	public int DebugCurrentDifficulty;

	// Private variables
	private int[] _powerupProbabilities = new int[(int)CollectableType.Count]
	{
		100, // Health
		100, // Magnet
		100, // Speed
		100, // Multiplier
		100, // Scarecard
		100, // Invincibility
		0, //5x Scarecard
	};

	/// <summary>
	/// Per-type cooldowns indexed by CollectableType. A type stays excluded while its timer's
	/// current ratio is below 1, and every timer restarts whenever a collectable type is granted.
	/// The weights for the random pick sit in `_powerupProbabilities` just above.
	/// </summary>
	private GameTimer[] _powerupTimers = new GameTimer[(int)CollectableType.Count]
	{
		new GameTimer(15.0f, false), // Health
		new GameTimer(15.0f, false), // Magnet
		new GameTimer(15.0f, false), // Speed
		new GameTimer(15.0f, false), // Multiplier
		new GameTimer(15.0f, false), // Scarecard
		new GameTimer(15.0f, false), // Invincibility
		new GameTimer(0.0f, false) // 5x Scarecard
	};

	// Debug
	public bool UseHackDifficultyValue = false;
	public bool UseHackLevelValue = false;
	public bool UseHackCharacterValue = false;
	public int HackDifficultyValue = 1;
	public int HackLevelValue = 1;
	public int HackCharacterValue = 1;

	public ToxicityChallengeMC GetMainCharacter()
	{
		return _mainCharacter;
	}
	
	public ToxicityChallengeMCController GetMainCharacterController()
	{
		return _mainCharacterController;
	}
	
	/// <summary>
	/// Casts the base singleton with `as`, so this is null when the running GameManager is a
	/// different type.
	/// </summary>
	public static new ToxicityChallengeGameManager	Instance
	{
		get
		{
			return GameManager.Instance as ToxicityChallengeGameManager;
		}
	}
	
	public ToxicityChallengeMCControl po_MCControlPrefab		// The MC control prefab (MC controls set speed, lane, etc.)
	{
		get { return _MCControlPrefab; }
	}
	
	public	ToxicityChallengeMCController po_MCControllerPrefab        // The MC controller prefab (does command on MC)  Only mandatory for input and IA.
	{
		get { return _MCControllerPrefab; }
	}
	
	public	ToxicityChallengeCamera	po_ToxicityChallengeCamera
	{
		get { return _toxicityChallengeCamera; }
	}
	
	public TCPatterns Patterns
	{
		get { return _patterns; }
	}
	
	/// <summary>
	/// Reinit restarts the start timer, so this reads false again until the next countdown ends.
	/// </summary>
	public bool IsGameStarted
	{
		get { return _startTimer.IsFinished(); }
	}
	
	public bool IsGameFinishedOrFinishing
	{
		get { return _gameState == GameState.Starting || _gameState == GameState.Win || _gameState == GameState.EndScreen || _gameState == GameState.EndScreenIn; }
	}
	
	/// <summary>
	/// Read by MustSpawnNextBlock: once the generator reports it is finished, no block is spawned
	/// while this holds.
	/// </summary>
	public bool IsGameFinishing
	{
		get { return _gameState == GameState.Starting || _gameState == GameState.Win; }
	}
	
	/// <summary>
	/// Indexes EnvironementProperties by zone order position, unlike the distance table, which uses
	/// environment index minus one.
	/// </summary>
	public TrackGeneratorData_TC.ZoneData GetCurrentZoneData()
	{
		return TrackGeneratorData.EnvironementProperties[_currentZoneIndex];
	}
	
	public TrackGeneratorData_TC TrackGeneratorData
	{
		get { return _trackGeneratorData; }
	}
	
	public string[] UrchinResourcePaths
	{
		get { return _urchinResourcePaths; }
	}
	
	public string[] CollectableResourcePaths
	{
		get { return _collectableResourcePaths; }
	}
	
	/// <summary>
	/// Instantiates the game UI before base.Awake and keeps pause disabled until Reinit enables it.
	/// Registers the spawner and collectable hooks that OnDestroy removes. Each loading-screen
	/// callback is added only while that slot is empty.
	/// </summary>
	protected override void Awake()
	{
		Instantiate(Resources.Load("UIWindow/TC_GameUI"));
		
		base.Awake();
		
		ManagerSingleton<TC_HUDData>.Instance.IsPauseEnabled = false;
		
		_patterns = GetComponent<TCPatterns>();
		DebugTools.Assert(_patterns != null, string.Format("ToxicityChallengeGameManager {0} has no _patterns\n", DebugTools.GetHierarchy(gameObject)));
		
		MultiCollectableSpawner.CanSpawnRequest += RequestMultiCollectableSpawnerSpawn;
		Collectable.CollectablesActiveDelegate = CollectablesShouldBeActive;

		if(NGUILoadingScreen.CallbackLoadingScreenDissapear == null)
		{
			NGUILoadingScreen.CallbackLoadingScreenDissapear += OnLoadingScreenDissapear;
		}

		if(NGUILoadingScreen.CallbackCheckIfLoadingComplete == null)
		{
			NGUILoadingScreen.CallbackCheckIfLoadingComplete += CheckIfLoadingComplete;
		}
	}
	
	/// <summary>
	/// Difficulty 0 means the tutorial. The character prefab is chosen by SelectedCharacter, its
	/// transform and the camera's go to the transparency helper, and physics stays kinematic while
	/// DelayStart loads.
	/// </summary>
	protected void Start()
	{
		IsTutorialLevel = GameManager.SelectedDifficulty == 0;
		
		_mainCharacter = Instantiate(_MCPrefabs[(int)SelectedCharacter]) as ToxicityChallengeMC;
		RegisterGameObject(_mainCharacter.gameObject);
		RegisterGameObject(ToxicityChallengeCamera.Instance.gameObject);

		BecomeTransparentWhenBehindMC.sCameraTransform = ToxicityChallengeCamera.Instance.transform;
		BecomeTransparentWhenBehindMC.sMainCharacterTransform = _mainCharacter.transform;

		_mainCharacter.SetKinematic(true);
		StartCoroutine(DelayStart());
	}
	
	/// <summary>
	/// Undoes the static hooks from Awake and Start so none of them keeps pointing at this
	/// destroyed manager.
	/// </summary>
	private void OnDestroy()
	{
		MultiCollectableSpawner.CanSpawnRequest -= RequestMultiCollectableSpawnerSpawn;
		BecomeTransparentWhenBehindMC.sCameraTransform = null;
		BecomeTransparentWhenBehindMC.sMainCharacterTransform = null;
		Collectable.CollectablesActiveDelegate = null;
		
		NGUILoadingScreen.CallbackLoadingScreenDissapear -= OnLoadingScreenDissapear;
		NGUILoadingScreen.CallbackCheckIfLoadingComplete -= CheckIfLoadingComplete;
	}

	/// <summary>
	/// Hooked onto the character's spline follower in DelayStart. It adds the length of the block
	/// being left, measured on the character's current spline type, to `_ranDistance`; a null old
	/// block resets it to 0.
	/// </summary>
	public void ChangeBlockCallBack(PathComponent oldPathComponent, PathComponent newPathComponent)
	{
		if(oldPathComponent == null)
		{
			_ranDistance = 0;
			return;
		}

		_ranDistance += oldPathComponent.GetSpline(_mainCharacter.SplineFollowerData.SplineType, true).GetMaxSplineDistance();
	}
	
	public bool CheckIfLoadingComplete()
	{
		return _inited;
	}
	
	/// <summary>
	/// Coroutine setting up the game in a fixed order: track generator, level preload, patterns,
	/// first zone, distance table, Animator wait, and control wiring. It ends with `_inited` and
	/// Reinit(false). Reinit reads the blocks and `_MCControl`, so it must come last.
	/// </summary>
	IEnumerator DelayStart()
	{
		if(!TrackGenerator.IsValid())
		{
			// The resource path ends in the difficulty number; difficulty 3 loads
			// "TrackGenerator/TC_TrackGenerator3". `_trackGeneratorData` is replaced only when the
			// generator is created here.
			TrackGenerator trackGenerator = Resources.Load ("TrackGenerator/TC_TrackGenerator" + GameManager.SelectedDifficulty, typeof(TrackGenerator)) as TrackGenerator;
			Instantiate(trackGenerator);
			_trackGeneratorData = TrackGenerator.Instance.gameObject.GetComponent<TrackGeneratorData_TC>();
		}
		
		// When the generator reports its end, EndCallBack sets StopSpawningBlocks.
		TrackGenerator.Instance.EndCallBack += EndCallBack;
		TrackGenerator.Instance.IsLoadedFromResources = false;

		// Preload the level pieces.
		IEnumerator preLoadLevel = TrackGenerator.Instance.PreloadLevel(false);
		// Drives the generator's preload step by step, waiting for each block's load, so loading does not freeze a frame.
		while(preLoadLevel.MoveNext())
		{
			yield return preLoadLevel.Current;
		}
		
		// Heavy method.
		IEnumerator patternList = PresortPatternLists();
		// Pattern loading yields once per file and once per prefab load, so it is spread over many
		// frames.
		while(patternList.MoveNext())
		{
			yield return patternList.Current;
		}
		
		// Starts the track on the environment of the first zone in the generator's list.
		TrackGenerator.Instance.InitLevel(TrackGenerator.Instance.EnvironnementIndexes[_currentZoneIndex], 0);
		
		// The table's length is the smaller of the generator's zone count and the level data's
		// per-zone distances; 4 zones and 3 distances give 3 entries.
		int numberOfZones = Mathf.Min(TrackGenerator.Instance.EnvironnementIndexes.Count, AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TCLevelDatas[GameManager.SelectedDifficulty].DistanceToTravelPerZone.Length);
		_distanceToTravelPerZone = new float[numberOfZones];
		for(int i = 0; i < numberOfZones; ++i)
		{
			if(i < numberOfZones)
			{
				_distanceToTravelPerZone[i] = AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TCLevelDatas[GameManager.SelectedDifficulty].DistanceToTravelPerZone[i];
			}
			else
			{
				Debug.Log("THIS SHOULD NOT HAPPEN!\n");
				_distanceToTravelPerZone[i] = 300.0f;
			}
		}
		
		// The camera target below needs the Animator's transform, so setup waits frame by frame
		// until the character has one.
		while(_mainCharacter.Animator == null)
		{
			yield return null;
		}
		
		_mainCharacterController = Instantiate(po_MCControllerPrefab) as ToxicityChallengeMCController;
		_MCControl = Instantiate(po_MCControlPrefab) as ToxicityChallengeMCControl;
		
		// Chains the pieces: the controller drives the control, and the control drives the
		// character.
		_mainCharacterController.AttachToControl(_MCControl);
		_MCControl.AttachToControlledObject(_mainCharacter);
		
		po_ToxicityChallengeCamera.Target = _mainCharacter.Animator.transform;
		po_ToxicityChallengeCamera.MC = _mainCharacter;

		_MCControl.pe_CurrentLane = _startLane;
		_MCControl.pe_TargetLane = _startLane;

		_mainCharacter.SplineFollowerData.ChangeBlockCallBack += ChangeBlockCallBack;

		_inited = true;

		// First game, so Reinit skips the zone reset and the InitLevel call that only a restart
		// performs.
		Reinit(false);
	}
	
	/// <summary>
	/// Resets per-game flags, HUD values, timers and the character's placement, then enters
	/// Preload. DelayStart calls it once with false and the base class can call it again.
	/// </summary>
	protected override void Reinit(bool isRestart)
	{
		base.Reinit(isRestart);

		_mainCharacterController.enabled = true;

		HackEndGame = false;
		HackEndType = EndGameType.None;
		HackingEndGame = false;
		
		NeedToSpawnEndBlock = false;
		
		StopSpawningBlocks = false;
		
		// Keeps the previous cumulative score for the tally screen before the minigame data is
		// cleared.
		CA_TallyScreen.sLastTotalPoints = GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore;
		GameData.Instance.ResetMinigameData();
		
		if(isRestart )
		{
			// A restart begins again in the first zone.
			_currentZoneIndex = 0;
			TrackGenerator.Instance.InitLevel(TrackGenerator.Instance.EnvironnementIndexes[_currentZoneIndex], 0);
		}
		
		_mainCharacter.TopSpeed = AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TCLevelDatas[GameManager.SelectedDifficulty].MainCharacterTopSpeed;
		
		if( !IsTutorialLevel )
		{
			// Shows the stage popup outside the tutorial; UpdatePreloadGame closes it.
			MessagePopup.ShowPopup("CA_Message_Stage", null, GameManager.SelectedDifficulty);
		}
		
		ManagerSingleton<TC_HUDData>.Instance.IsPauseEnabled = true;
		
		// The game clock gets the level's game time for the selected difficulty.
		_gameTimer.Restart(GetGameTime());
		_startTimer.Restart(-1);
		_preloadTimer.Restart(-1);
		
		_mainCharacter.Animator.SetBool("Ride", false);
		_mainCharacter.SetColliderType(ToxicityChallengeMC.ColliderType.Normal);
		// Places the character at distance 0 on the eToxicityChallengeLane_03 spline of the
		// starting block.
		_mainCharacter.SplineFollowerData.Init(SplineType.eToxicityChallengeLane_03, GetStartingBlockMC(), 0.0f);
		
		Vector3 pos = _mainCharacter.SplineFollowerData.GetCurrentPosition();
		// A point 13 units further along the spline; the character is turned to face from its
		// current point toward it and moved there.
		Vector3 pos2 = _mainCharacter.SplineFollowerData.GetNextPosition(13.0f);
		
		_mainCharacter.SetRotation(Quaternion.LookRotation(pos2 - pos));
		_mainCharacter.SetPosition(pos2);
		
		_MCControl.Init();
		
		_mainCharacterController.Control.Reset();
		_mainCharacterController.Control.RestartStateMachine();
		
		_gameState = GameState.Preload;
		
		UpdateHUD(_startTimer.GetTimeLeft());
		
		ToxicityChallengeCamera.Instance.StartGame();
		
		// Activate Game Objects.
		ActivateObjectNow();
		ManagerSingleton<TC_HUDData>.Instance.IsStartTimerObjectVisible = false;
		ManagerSingleton<TC_HUDData>.Instance.IsUrchinGaugeVisible = false;
		ManagerSingleton<TC_HUDData>.Instance.UrchinCount = 0;
		ManagerSingleton<TC_HUDData>.Instance.ClockStarted = false;
		ManagerSingleton<TC_HUDData>.Instance.IsGameTimerVisible = false;
		
		// Tutorial Start
		if(IsTutorialLevel)
		{
			TC_TutorialManager.Instance.StartTutorial();
		}
		
		_secondChancePopupHasAppeared = false ;
		_hasUsedSecondChanceThisRun = false ;
		
		_currentZoneIndex = 0;
		// `_initialDistanceOffset` is the character's spline distance after placement. Progress
		// and spawned distance are both measured from it.
		_initialDistanceOffset = _mainCharacter.SplineFollowerData.SplineDistance;
		_distanceTravelled = 0;
		_distanceBlocksSpawned = GetFirstBlocksSplineLength() - _initialDistanceOffset;
		// Passing -1 gives the total over every zone. Zones of 300 and 400 give 700.
		_distanceToTravel = GetDistanceReachForNextZoneIndex(-1);
		_lastMCBlock = _mainCharacter.SplineFollowerData.GetPath();

		ManagerSingleton<TC_HUDData>.Instance.TrackProgressionRatio = 0;
	}

	/// <summary>
	/// Starts the game music once, then unsubscribes so later loading screens do not restart it.
	/// </summary>
	public void OnLoadingScreenDissapear()
	{
		ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Game.Toxicity.MU_MonsU_Toxicity");

		NGUILoadingScreen.CallbackLoadingScreenDissapear -= OnLoadingScreenDissapear;
	}
	
	/// <summary>
	/// After the base restart, StartGame begins the next game.
	/// </summary>
	public override void RestartLevel (bool mustReload = false)
	{
		base.RestartLevel (mustReload);
		
		GameManager.StartGame();
	}
	
	// The scene reload that StartGame does begins the next run; until then the ended run stays ended.
	protected override void Reload()
	{
	}
	
	/// <summary>
	/// Reads every .xml file in the TCPatterns folder under Application.dataPath and polls each
	/// reader once per frame until it is done; corrupt files are skipped. Then, for each prefab
	/// path in the pattern dictionary, it loads the bundle and stores a preload entry keyed by that
	/// path.
	/// </summary>
	IEnumerator PresortPatternLists()
	{
		// Add any patterns that apply to this instance of toxicity challenge.
		_patternLists = new Dictionary<string, List<TCPatterns.Pattern>>();
		_patternLists.Add("Zone0PatternUrchin", new List<TCPatterns.Pattern>());
		_patternLists.Add("Zone0PatternBillboard", new List<TCPatterns.Pattern>());
		_patternLists.Add("Zone0PatternScareCard", new List<TCPatterns.Pattern>());
		
		_patternLists.Add("Zone1PatternUrchin", new List<TCPatterns.Pattern>());
		_patternLists.Add("Zone1PatternUrchinOnly", new List<TCPatterns.Pattern>());
		_patternLists.Add("Zone1PatternUrchinBillboard", new List<TCPatterns.Pattern>());
		_patternLists.Add("Zone1PatternUrchinScareCard", new List<TCPatterns.Pattern>());
		
		_patternLists.Add("Zone2Pattern", new List<TCPatterns.Pattern>());
		_patternLists.Add("Zone3Pattern", new List<TCPatterns.Pattern>());
		
		string[] patternFiles = Directory.GetFiles(string.Format("{0}/TCPatterns", Application.dataPath), "*.xml");
		
		foreach (string patternFile in patternFiles)
		{
			TCPatternFileReader reader = new TCPatternFileReader(patternFile);
			
			while(!reader.IsDone())
			{
				yield return new WaitForEndOfFrame();
			}
			
			if (!reader.IsCorrupt())
			{
				_patterns.AddPattern(reader.Pattern);

				// The break only stops scanning types for one key, so a pattern whose Types match
				// two keys lands in both lists.
				foreach(KeyValuePair<string, List<TCPatterns.Pattern>> patternList in _patternLists)
				{
					foreach(string type in reader.Pattern.Types)
					{
						if(patternList.Key == type)
						{
							patternList.Value.Add(reader.Pattern);
							break;
						}
					}
				}
			}
		}
		
		foreach(TCPatterns.DictionaryEntry spawnableListEntry in _patterns.Dictionary)
		{
			// Each dictionary entry contributes a single prefab path; empty or null paths are
			// skipped below.
			string[] itemResourcePaths = new string[] { spawnableListEntry.Prefab };
			
			List<SpawnablePrefabPreloadList> preloadForZone = new List<SpawnablePrefabPreloadList>();
			
			foreach (string itemResourcePath in itemResourcePaths)
			{
				if(!string.IsNullOrEmpty(itemResourcePath))
				{
					int numberToPreload = 1;

					for(int i = 0; i < _urchinResourcePaths.Length; ++i)
					{
						if(_urchinResourcePaths[i] == itemResourcePath)
						{
							numberToPreload = kNumUrchinsOfEachTypeToPreload;
						}
					}
					// Checked after the urchin list, so a path listed in both gets the collectable
					// count.
					for(int i = 0; i < _collectableResourcePaths.Length; ++i)
					{
						if(_collectableResourcePaths[i] == itemResourcePath)
						{
							numberToPreload = kNumCollectablesOfEachTypeToPreload;
						}
					}
					
					preloadForZone.Add(new SpawnablePrefabPreloadList(itemResourcePath, numberToPreload));
				}
			}
			
			foreach (SpawnablePrefabPreloadList itemResourcePrefabLoad in preloadForZone)
			{
				bool itemLoadFinished = false;
				// Either callback sets itemLoadFinished, and the loop below yields until one
				// fires, so prefabs load one at a time. On failure no entry is stored for that
				// path, and the error is logged only in verbose mode.
				UnityService<BundleDownloadManager>.Instance.LoadBundle(itemResourcePrefabLoad.SpawnablePath, false, (BundleInfo b, object o) =>
				                                 {
					_patterns.PatternItemsPrefabs[itemResourcePrefabLoad.SpawnablePath] = new TCPatterns.SpawnablePrefabPreload((b.Asset as GameObject).GetComponent<Spawnable>(), itemResourcePrefabLoad.NumberToPreload);
					itemLoadFinished = true;
					
					b.UnloadBundle(false);
				},
				                                 (BundleInfo b, BundleInfo.ErrorCode errc, string err, object o) =>
				                                 {
					if (BundleConfig.Instance.IsVerbose)
						Debug.LogError("Couldn't load prefab");
					
					itemLoadFinished = true;
				});
				
				while(itemLoadFinished == false)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}
	}
	
	/// <summary>
	/// Always returns false, so Update skips powerup timers, hacks and spawning during Preload. On
	/// expiry it closes the stage popup, moves to Starting, plays the get-set voice and shows the
	/// countdown.
	/// </summary>
	protected virtual bool UpdatePreloadGame()
	{
		if(_preloadTimer.UpdateTimer(Time.deltaTime))
		{
			MessagePopup.CloseCurrentPopup();
			
			_gameState = GameState.Starting;
			ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.Game.Voices.StartToxicity.VO_GVPL_08_Toxicity_Getset").Play();
			ManagerSingleton<TC_HUDData>.Instance.IsStartTimerObjectVisible = true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The HUD shows whole seconds rounded up, so 2.3 seconds left shows 3. When the countdown ends
	/// the state becomes InGame, and the urchin gauge, game timer and clock are shown only outside
	/// the tutorial.
	/// </summary>
	protected virtual bool UpdateStartGame()
	{
		if(!_startTimer.IsFinished())
		{
			if(_startTimer.UpdateTimer(Time.deltaTime))
		    {
				_gameState = GameState.InGame;
				ManagerSingleton<TC_HUDData>.Instance.IsStartTimerObjectVisible = false;
				ManagerSingleton<TC_HUDData>.Instance.IsUrchinGaugeVisible = ! IsTutorialLevel;
				ManagerSingleton<TC_HUDData>.Instance.IsGameTimerVisible = ! IsTutorialLevel;
				ManagerSingleton<TC_HUDData>.Instance.ClockStarted = ! IsTutorialLevel;
			}
			
			ManagerSingleton<TC_HUDData>.Instance.StartGameTimer = Mathf.CeilToInt(_startTimer.GetTimeLeft());
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns false only on the frame the clock runs out, after setting FailByClock on the
	/// character. What follows is left to the character's own state handling.
	/// </summary>
	protected bool UpdateInGame()
	{
		// Check CountDown
		if( _gameTimer.UpdateTimer(Time.deltaTime) )
		{
			_mainCharacterController.Control.ControlledObject.StatusFlags.SetFlag(ToxicityChallengeMC.eStatusFlags.FailByClock);
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Steers toward lane 3 one step at a time, only when no lane change is running, requested or
	/// queued. A lane whose enum value is below 2 steps +1, any other steps -1. On the last block
	/// past the braking distance it sets Win, and once DoneBreaking is set it moves to EndScreenIn.
	/// It keeps returning true while the generator is unfinished, so spawning goes on.
	/// </summary>
	protected bool UpdateEndGameWin()
	{
		// Go to MC lane 3
		if( _MCControl.pe_CurrentLane != ToxicityChallengeMCController.eLanes.ke_Lane3 && ! _MCControl.IsChangingLane() && ! _MCControl.pb_ChangeLaneRequested && ( _MCControl.LaneChangeRequestCount == 0 ) )
		{
			_MCControl.RequestLaneChange( (int)_MCControl.pe_CurrentLane < 2 ? 1 : -1 );
		}
		
		if( ( _mainCharacter.SplineFollowerData.GetPath() == TrackGenerator.Instance.PathElementsObjects[TrackGenerator.Instance.PathElementsObjects.Count - 1] ) &&
		   ( _mainCharacter.SplineFollowerData.SplineDistance > EndSequenceStartBreakingDistance(true) ) )
		{
			_mainCharacterController.Control.ControlledObject.StatusFlags.SetFlag(ToxicityChallengeMC.eStatusFlags.Win);
			
			// IF brake OK, Ending the game.
			if( _mainCharacterController.Control.ControlledObject.StatusFlags.GetFlag(ToxicityChallengeMC.eStatusFlags.DoneBreaking) )
			{
				ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.GameManager.GotHim").Play();
				_gameState = GameState.EndScreenIn;
				_deadTimer.Restart();
				
				ToxicityChallengeCamera.Instance.CameraState = ToxicityChallengeCamera.CameraStates.WinCam;
				
				_win = true;
			}
		}
		
		return TrackGenerator.Instance.IsFinished() == false;
	}
	
	/// <summary>
	/// Moves straight to EndScreenIn, which runs on the next frame.
	/// </summary>
	protected bool UpdateEndGameFail()
	{
		_gameState = GameState.EndScreenIn;
		_deadTimer.Restart();

		
		return false;
	}

	public bool IsInPlayableGamePhase()
	{
		return _gameState == GameState.InGame || _gameState == GameState.Win;
	}
	
	/// <summary>
	/// True lets Update go on to powerup timers, hacks and spawning for this frame; false skips
	/// them.
	/// </summary>
	protected virtual bool UpdateGame()
	{
		switch(_gameState)
		{
		case GameState.Preload:
			return UpdatePreloadGame();
		case GameState.Starting:
			return UpdateStartGame();
		case GameState.InGame:
			return UpdateInGame();
		case GameState.SaveMe:
			return false;
		case GameState.Win:
			return UpdateEndGameWin();
		case GameState.Fail:
			return UpdateEndGameFail();
		// Runs for a single frame. It disables pause, closes any popup, and outside the tutorial
		// shows the tally with the win or fail jingle and queues the game music to follow. It then
		// parks in EndScreen.
		case GameState.EndScreenIn:
		{
			ManagerSingleton<TC_HUDData>.Instance.IsPauseEnabled = false;
			
			MessagePopup.CloseCurrentPopup();
			
			if( ! IsTutorialLevel )
			{
				ManagerSingleton<UIManager>.Instance.ShowWindow("TallyScreen");
				
				if( _win )
				{
					ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Game.Win.MU_MonsU_Victory_Jingle");
				}
				else         
				{
					ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Game.Lose.MU_MonsU_Fail_Jingle");
				}
				
				ManagerSingleton<AudioManager>.Instance.QueueMusic("Music.Game.Toxicity.MU_MonsU_Toxicity");
			}
			
			_gameState = GameState.EndScreen;
			_deadTimer.Restart();
			return false;
		}
		case GameState.EndScreen:
			return false;
		default:
			return true;
		}
	}
	
	/// <summary>
	/// Does nothing while paused or until DelayStart has finished.
	/// </summary>
	protected override void Update()
	{
		if( GameFlowManager.IsPaused() ||
		   ! _inited )
		{
			return;
		}
		
		base.Update();
		
		if( _lastMCBlock != _mainCharacter.SplineFollowerData.GetPath() )
		{
			// The character changed blocks, so the whole length of the block it left is counted as
			// travelled.
			_distanceTravelled += GetMiddleSplineLength(_lastMCBlock);
			_lastMCBlock = _mainCharacter.SplineFollowerData.GetPath();
		}
		
		// In the tutorial, once the starting blocks exist, spawning is skipped entirely. The game
		// ends as a win when the character reaches the last block, and IsGameEnd stops a repeat.
		if( !UpdateGame() ||
		    ( IsTutorialLevel && TrackGenerator.Instance.HasSpawnStartingBlocks) )
		{
			UpdateHUD(_gameTimer.GetTimeLeft());
			
			if( IsTutorialLevel && 
			    !IsGameEnd && 
			    ( _mainCharacter.SplineFollowerData.GetPath() == TrackGenerator.Instance.PathElementsObjects[TrackGenerator.Instance.PathElementsObjects.Count - 1] ) )
			{
				EndGame(true);
			}
			
			return;
		}
		
		UpdatePowerupTimers(Time.deltaTime);

		if( HackEndGame && ! HackingEndGame )
		{
			if( HackEndType != EndGameType.Win )
			{
				HackEndGame = false;
				HackingEndGame = true;
				
				if( HackEndType == EndGameType.FailByUrchin )
				{
					_MCControl.ControlledObject.SendEvent(ToxicityChallengeMC.eEvents.HackFail);
				}
				else if( HackEndType == EndGameType.FailByClock )
				{
					// Leaves 0.01 seconds so the normal clock-expiry path in UpdateInGame fails
					// the game on the next tick.
					_gameTimer.RemoveTime(_gameTimer.GetTimeLeft() - 0.01f);
				}
			}
		}
		
		if( ! StopSpawningBlocks )
		{
			if( MustSpawnNextBlock( _MCControl.ControlledObject.SplineFollowerData ) )
			{
				// Win hack: setting both distances to the target and the zone index past the end
				// sends the next branch into queuing the end block.
				if( HackEndGame && ! HackingEndGame && HackEndType == EndGameType.Win )
				{
					_win = true;
					_distanceBlocksSpawned = _distanceToTravel;
					_distanceTravelled = _distanceToTravel;
					_currentZoneIndex = TrackGenerator.Instance.EnvironnementIndexes.Count;
					HackEndGame = false;
					HackingEndGame = true;
				}
				
				if( _distanceBlocksSpawned < _distanceToTravel )
				{
					// With environments [1,2] and zone distances 300 and 400, a spawned distance
					// of 350 gives zone 1. That selects environment 2, and WantedEnvironment
					// becomes 1<<1 = 2.
					int zoneIndex = GetZoneIndexByDistance(_distanceBlocksSpawned);
					
					if( _currentZoneIndex != zoneIndex )
					{
						_currentZoneIndex = GetZoneIndexByDistance(_distanceBlocksSpawned);
						int newEnvironment = TrackGenerator.Instance.EnvironnementIndexes[_currentZoneIndex] - 1;
						TrackGenerator.Instance.WantedEnvironment = 1 << newEnvironment;
					}
				}
				else if( ! NeedToSpawnEndBlock )
				{
					PathComponent lastPath = TrackGenerator.Instance.PathElementsObjects[TrackGenerator.Instance.PathElementsObjects.Count - 1];
					
					// Queues the end block after the current last block; NeedToSpawnEndBlock keeps
					// this to once per game.
					TrackGenerator.Instance.AddEndLevelAsSoonAsPossible(lastPath, 0);
					NeedToSpawnEndBlock = true;
				}
				
				// MustDeleteFirstBlock decides whether the oldest block is removed as the new one
				// is added.
				PathComponent newPath = TrackGenerator.Instance.SpawnNextElement(MustDeleteFirstBlock());

				_distanceBlocksSpawned += GetMiddleSplineLength(newPath);
			}
		}
		else if( _mainCharacter.SplineFollowerData.GetPath() == TrackGenerator.Instance.PathElementsObjects[TrackGenerator.Instance.PathElementsObjects.Count - 1] )
		{
			// Spawning has stopped and the character is on the last block, so the game ends as a
			// win.
			EndGame(true);
		}
		
		UpdateHUD(_gameTimer.GetTimeLeft());
	}
	
	/// <summary>
	/// Powerup info is sent only once the control exists. Progress is (blocks passed + ratio along
	/// the current block × its length − initial offset) / total. With 200 passed, halfway along a
	/// 40-long block, offset 10 and a total of 700, that is 210/700 = 0.3.
	/// </summary>
	protected void UpdateHUD(float time)
	{
		if( _MCControl != null )
		{
			ManagerSingleton<TC_HUDData>.Instance.CurrentPowerup = _MCControl.ControlledObject.CachedCollector.ActivePowerupType;
			ManagerSingleton<TC_HUDData>.Instance.PercentPowerupLeft = _MCControl.ControlledObject.CachedCollector.ActivePowerupTimer.GetPercentTimeLeft();
		}
		
		ManagerSingleton<TC_HUDData>.Instance.GameTimerRatio = _gameTimer.GetRatioLeft();

		float distance = _distanceTravelled + (_mainCharacter.SplineFollowerData.Ratio * GetMiddleSplineLength(_mainCharacter.SplineFollowerData.GetPath())) - _initialDistanceOffset;
		
		ManagerSingleton<TC_HUDData>.Instance.TrackProgressionRatio = distance/_distanceToTravel;
	}
	
	/// <summary>
	/// Reads the generator's block list at `_startPathIndex`, so the list must already hold that
	/// many blocks.
	/// </summary>
	public PathComponent GetStartingBlockMC()
	{
		return TrackGenerator.Instance.PathElementsObjects[_startPathIndex];
	}
	
	/// <summary>
	/// With `_lastBlockReverseIndex` 5 and `_startPathIndex` 2, a list of fewer than 8 blocks
	/// always asks for more. Otherwise it asks once the character's block index is at least count −
	/// 5, and also when the character's block is not in the list at all. It refuses while the
	/// generator is finished and the game is finishing.
	/// </summary>
	public bool MustSpawnNextBlock(SplineFollowerData SplineFollowerData)
	{
		if( SplineFollowerData.IsPath(null) )
		{
			Debug.Log("Invalid Path Component");
			return false;
		}
		
		if( TrackGenerator.Instance.IsFinished() && IsGameFinishing )
		{
			return false;
		}
		
		if( _lastBlockReverseIndex + _startPathIndex >= TrackGenerator.Instance.PathElementsObjects.Count )
		{
			return true;
		}
		
		int i = 0;
		
		foreach(PathComponent pathElement in TrackGenerator.Instance.PathElementsObjects)
		{
			if( SplineFollowerData.IsPath(pathElement) )
			{
				return i >= TrackGenerator.Instance.PathElementsObjects.Count - _lastBlockReverseIndex;
			}
			
			++i;
		}
		
		return true;
	}
	
	/// <summary>
	/// Keeps the oldest block while the character is on any of the first three, and reads indices 0
	/// to 2, so the list must hold at least three blocks.
	/// </summary>
	public bool MustDeleteFirstBlock()
	{
		PathComponent path = _mainCharacter.SplineFollowerData.GetPath();
		
		return ( path != TrackGenerator.Instance.PathElementsObjects[0] &&
		        path != TrackGenerator.Instance.PathElementsObjects[1] &&
		        path != TrackGenerator.Instance.PathElementsObjects[2] );
	}
	
	/// <summary>
	/// Picks one type at random, then a random pattern of that type. It returns null for an empty
	/// type list or when the picked type has no patterns, without trying other types.
	/// </summary>
	public TCPatterns.Pattern GetAvailablePatternOfTypes(List<string> patternTypes)
	{
		if( patternTypes.Count == 0 )
		{
			return null;
		}
		
		return GetAvailablePatternOfType(Tools.GetRandomElementFromList(patternTypes));
	}
	
	public TCPatterns.Pattern GetAvailablePatternOfType(string patternType)
	{
		List<TCPatterns.Pattern> items;
		if(_patternLists.TryGetValue(patternType, out items) && items.Count > 0)
		{
			return Tools.GetRandomElementFromList(items);
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Used as the Collectable activity delegate: collectables are active only once the control
	/// exists and no powerup is running.
	/// </summary>
	public bool CollectablesShouldBeActive()
	{
		// This restricts all the cases when we don't want to spawn powerups
		return _MCControl != null && _MCControl.ControlledObject.CachedCollector.ActivePowerupType == PowerupType.None;
	}
	
	/// <summary>
	/// Update all timers that flag the corresponding powerup's availability
	/// </summary>
	/// <param name="elapsedTime">Time elasped since last frame</param>
	private void UpdatePowerupTimers(float elapsedTime)
	{
		foreach (GameTimer timer in _powerupTimers)
		{
			timer.UpdateTimer(elapsedTime);
		}
	}
	
	/// <summary>
	/// Refuses when there is no control or collector, or while a powerup is running, and rejects
	/// the whole request if any entry is Count. Disabled types are then removed. When the
	/// single-argument overload does not supply a type, one is chosen here by weight. A granted
	/// request restarts every cooldown.
	/// </summary>
	public bool RequestMultiCollectableSpawnerSpawn(List<CollectableType> collectableSpawnerList, ref CollectableType itemSubType)
	{
		if (_MCControl == null || _MCControl.ControlledObject.CachedCollector == null || _MCControl.ControlledObject.CachedCollector.ActivePowerupType != PowerupType.None)
			return false;
		
		List<CollectableType> copyList = new List<CollectableType>(collectableSpawnerList);

		for (int i = 0; i < copyList.Count; i++)
		{
			CollectableType type = collectableSpawnerList[i];
			if (type == CollectableType.Count)
			{
				Debug.LogError(string.Format("CollectableSpawner with CollectableType.Count found in scene, we can give you a script to select problem in editor easily if you need to find it : {0}", type));
				return false;
			}
		}

		copyList.RemoveAll(p => CheckConditionToDisableItemType(p) == true);

		if (copyList.Count == 0)
			return false;
		
		if (!RequestMultiCollectableSpawnerSpawn(ref itemSubType)) // otherwise pattern say what to spawn)
		{
			if (copyList.Count == 1)
			{
				itemSubType = copyList[0];
			}
			else
			{
				int probabilitiesCountSum = 0;
				
				for (int i = 0; i < copyList.Count; i++)
				{
					int itemType = (int)copyList[i];
					probabilitiesCountSum += _powerupProbabilities[itemType];
				}
				
				// Weighted pick. For Health, Magnet and Speed at 100 each the sum is 300 and the
				// roll is 0–299; a roll of 150 passes 100, then reaches 200 > 150 and picks
				// Magnet. If every remaining weight is 0, nothing is picked and itemSubType keeps
				// its incoming value.
				int randomHitChancesValue = UnityEngine.Random.Range(0, probabilitiesCountSum);
				int hitChancesValue = 0;
				
				for (int i = 0; i < copyList.Count; i++)
				{
					int itemType = (int)copyList[i];
					
					hitChancesValue += _powerupProbabilities[itemType];
					
					if (hitChancesValue > randomHitChancesValue)
					{
						itemSubType = copyList[i];
						break;
					}
				}
			}
		}
		
		// ReInit each powerup's restrictions
		foreach (GameTimer timer in _powerupTimers)
		{
			timer.Restart(-1);
		}
		
		return true;
	}

	/// <summary>
	/// Returns true if condition to disable item type is set
	/// </summary>
	public bool CheckConditionToDisableItemType(CollectableType collectableType)
	{
		if (collectableType == CollectableType.ScareCard)
			return true;

		int itemType = (int)collectableType;

		if (_powerupTimers[itemType].GetCurrentRatio () < 1f)
			return true;

		if (GameData.Instance.CurrentPlayerData.BoostUnlockLevel[itemType] == -1)
			return true;

		return false;
	}
	
	/// <summary>
	/// Star indexes 0, 1 and 2 map to the one-, two- and three-star score thresholds of the
	/// selected difficulty; any other index gives 0.
	/// </summary>
	public int GetScoreForStar(int star)
	{
		switch(star)
		{
		case 0:
			return AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TCLevelDatas[GameManager.SelectedDifficulty].ScoreForOneStar;
		case 1:
			return AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TCLevelDatas[GameManager.SelectedDifficulty].ScoreForTwoStar;
		case 2:
			return AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TCLevelDatas[GameManager.SelectedDifficulty].ScoreForThreeStar;
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Checks from the highest threshold down after truncating the score. With thresholds 1000,
	/// 2000 and 3000, a score of 2500.7 becomes 2500 and gives 2 stars; below 1000 gives 0.
	/// </summary>
	public int GetStarCountForScore(float score)
	{
		for(int i = 2; i >= 0; i--)
		{
			if(GetScoreForStar(i) <= (int)score)
			{
				return i+1;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Stops powerups, sets Win or Fail, and disables the controller so input stops. Outside the
	/// tutorial it fills and scores the game data, merges it into the best data for this
	/// difficulty, and then hands over to the base class.
	/// </summary>
	public override void EndGame(bool win)
	{
		_mainCharacterController.Control.StopPowerups();
		_gameState = win ? GameState.Win : GameState.Fail;
		
		_mainCharacterController.enabled = false;
		
		GameManager.CurrentMinigame = GameManager.Minigame.ToxicityChallenge;
		
		if( GameManager.Instance.IsTutorialLevel )
		{
			GameUIManager.Instance.HideWindow("HUD");
		}
		
		if( win )
		{
			// Raises the unlock level only when this difficulty is at or above it, capped at 30;
			// winning difficulty 5 with unlock level 5 sets it to 6.
			if( GameManager.SelectedDifficulty >= GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[(int)GameManager.Minigame.ToxicityChallenge] &&
			   ! GameManager.Instance.IsTutorialLevel )
			{
				GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[(int)GameManager.Minigame.ToxicityChallenge] = Math.Min(30, GameManager.SelectedDifficulty + 1);
			}
		}
		else
		{
			ToxicityChallengeCamera.Instance.CameraState = ToxicityChallengeCamera.CameraStates.FailCam;
		}
		
		if ( ! GameManager.Instance.IsTutorialLevel )
		{
			GameData.Instance.CurrentRunData.Played = true;
			GameData.Instance.CurrentRunData.Win = win;
			GameData.Instance.CurrentRunData.CoinScore = GameData.Instance.CurrentRunData.Coins * kCoinScore;
			// Difficulty and time bonuses count only on a win; coin score is added either way.
			GameData.Instance.CurrentRunData.DifficultyBonus = win ? kScorePerDifficultyLevel * GameManager.SelectedDifficulty : 0;
			GameData.Instance.CurrentRunData.TimeBonus = win ? (int)(kScorePerTimeLeft * _gameTimer.GetTimeLeft()) : 0;
			
			if( win )
			{
				// Both bonus tables are indexed by the total number of urchins hit during the
				// game.
				GameData.Instance.CurrentRunData.TimeBonus += AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TimeBonusPerUrchinHit[_MCControl.TotalNumUrchins] + AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TimeBonusDifficultyMultiplierPerUrchinHit[_MCControl.TotalNumUrchins] * GameManager.SelectedDifficulty;
			}
			
			if( _hasUsedSecondChanceThisRun )
			{
				// A used second chance scales the time bonus by the level multiplier, truncated to
				// an int.
				GameData.Instance.CurrentRunData.TimeBonus = (int)(GameData.Instance.CurrentRunData.TimeBonus * AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TimeBonusMultiplicationAfterSecondChance);
			}
			
			GameData.Instance.CurrentRunData.StarCount = win ? GetStarCountForScore(GameData.Instance.GetMinigameTotalScore()) : 0;
			GameData.Instance.CurrentRunData.TotalScore = GameData.Instance.GetMinigameTotalScore();
			
			GameData.Instance.AddScore((long)GameData.Instance.CurrentRunData.DistanceScore);
			GameData.Instance.AddScore(GameData.Instance.CurrentRunData.CoinScore);
			GameData.Instance.AddScore(GameData.Instance.CurrentRunData.DifficultyBonus);
			GameData.Instance.AddScore(GameData.Instance.CurrentRunData.TimeBonus);
			
			// Keeps the previous best total before merging, so the tally screen can compare
			// against it.
			CA_TallyScreen.sLastHighScore = GameData.Instance.CurrentPlayerData.RunsBestData[(int)GameManager.Minigame.ToxicityChallenge].LevelData[GameManager.SelectedDifficulty].TotalScore;
			GameData.Instance.CurrentPlayerData.RunsBestData[(int)GameManager.Minigame.ToxicityChallenge].LevelData[GameManager.SelectedDifficulty].MergeBestData(GameData.Instance.CurrentRunData);
		}
		else
		{
			// On a fail, spawning stops; on a win the end sequence keeps the track running.
			StopSpawningBlocks = true;
		}
		
		base.EndGame(win);
	}
	
	/// <summary>
	/// Called by the generator at its end; with spawning stopped, Update ends the game when the
	/// character reaches the last block.
	/// </summary>
	public void EndCallBack()
	{
		Debug.Log("TODO - ToxicityChallengeGameManager - EndCallBack");
		StopSpawningBlocks = true;
	}
	
	/// <summary>
	/// Debug dump of each pattern type key and the names of the patterns filed under it.
	/// </summary>
	public void PrintPatternLists()
	{
		foreach(KeyValuePair<string, List<TCPatterns.Pattern>> list in _patternLists)
		{
			Debug.Log(string.Format("TYPE {0}\n", list.Key));
			foreach(TCPatterns.Pattern pattern in list.Value)
			{
				Debug.Log(string.Format("   {0}\n", pattern.Name));
			}
		}
	}
	
	public void AddTime(float time)
	{
		_gameTimer.AddTime(time);
	}
	
	public void RemoveTime(float time)
	{
		_gameTimer.RemoveTime(time);
	}
	
	/// <summary>
	/// Resumes the game. Added time is max time × SecondChancesTimeRatio × the current ratio; for
	/// example 60 × 0.5 × 0.2 = 6 seconds. It also clears FailByClock, spends one second chance,
	/// zeroes the urchin count, sends the SaveMe event and clears the hack flags.
	/// </summary>
	protected override void AcceptSaveMe()
	{
		_hasUsedSecondChanceThisRun = true ; // Force bonus, but only for tc.
		
		// Resume game
		_gameState = GameState.InGame;
		AddTime(_gameTimer.GetMaxTime() * AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.SecondChancesTimeRatio * _gameTimer.GetCurrentRatio());
		_mainCharacterController.Control.ControlledObject.StatusFlags.ClearFlag(ToxicityChallengeMC.eStatusFlags.FailByClock);
		GameData.Instance.CurrentPlayerData.SecondChanceCount--;
		
		ManagerSingleton<TC_HUDData>.Instance.UrchinCount = 0;
		
		_MCControl.ControlledObject.SendEvent(ToxicityChallengeMC.eEvents.SaveMe);
		
		_MCControl.Hurt(0);
		
		UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.ExtraCredit, 1);

		HackEndGame = false;
		HackEndType = EndGameType.None;
		HackingEndGame = false;
		
		ManagerSingleton<TC_HUDData>.Instance.IsPauseEnabled = true;
	}
	
	/// <summary>
	/// Re-enables pause and sends DeclineSaveMe to the character, then closes the popup if it is
	/// still open.
	/// </summary>
	protected override void DeclineSaveMeOrTimeOut()
	{
		ManagerSingleton<TC_HUDData>.Instance.IsPauseEnabled = true;
		
		_MCControl.ControlledObject.SendEvent(ToxicityChallengeMC.eEvents.DeclineSaveMe);
		
		if( PopupSaveMe.IsValid() )
		{
			PopupSaveMe.Instance.Close();
		}
	}

	/// <summary>
	/// At most one offer per game, and none in the tutorial.
	/// </summary>
	public bool CanUseSaveMe()
	{
		return ! IsTutorialLevel && ! _secondChancePopupHasAppeared;

	}
	
	/// <summary>
	/// Acts only during InGame. When no offer is allowed it declines at once; otherwise it disables
	/// pause, enters SaveMe (where UpdateGame idles) and shows the popup with the accept and
	/// decline callbacks.
	/// </summary>
	public override void StartSaveMe()
	{
		if( _gameState != GameState.InGame )
		{
			return;
		}
		
		if( !CanUseSaveMe() )
		{
			DeclineSaveMeOrTimeOut();
			return;
		}
		
		ManagerSingleton<TC_HUDData>.Instance.IsPauseEnabled = false;
		
		_secondChancePopupHasAppeared = true ;
		
		_saveMeTimer.Restart();
		_gameState = GameState.SaveMe;
		PopupSaveMe.ShowPopup(5f, AcceptSaveMe, DeclineSaveMeOrTimeOut);
	}
	
	/// <summary>
	/// Returns the serialized braking distance for both values of win.
	/// </summary>
	public float EndSequenceStartBreakingDistance(bool win)
	{
		return _endWinStartBreakingDistance;
	}
	
	/// <summary>
	/// Walks the zones, adding up their distances. With environments [1,2,3] and distances 300, 400
	/// and 500, the limits are 300, 700 and 1200; 700 gives index 1, since the limit check is
	/// inclusive, and 1300 gives the last index, 2.
	/// </summary>
	private int GetZoneIndexByDistance(float distance)
	{
		float distanceZoneLimit = 0;
		
		for(int i = 0; i < TrackGenerator.Instance.EnvironnementIndexes.Count; i++)
		{
			int environmentZoneIndex = TrackGenerator.Instance.EnvironnementIndexes[i];
			distanceZoneLimit += _distanceToTravelPerZone[environmentZoneIndex-1];
			
			if(distanceZoneLimit >= distance)
			{
				return i;
			}
		}
		
		return TrackGenerator.Instance.EnvironnementIndexes.Count - 1;
	}
	
	/// <summary>
	/// In the tutorial this is the length of all blocks currently in the generator's list.
	/// Otherwise it adds up zones 0 through zoneIndex, where -1 or an out-of-range index means all
	/// zones; with the table above, 0 gives 300 and -1 gives 1200.
	/// </summary>
	private float GetDistanceReachForNextZoneIndex(int zoneIndex)
	{
		float distanceReachToNextZoneLimit = 0;
		
		if(IsTutorialLevel)
		{
			foreach(PathComponent pathComponent in TrackGenerator.Instance.PathElementsObjects)
			{
				distanceReachToNextZoneLimit += GetMiddleSplineLength(pathComponent);
			}
		}
		else
		{
			if( zoneIndex >= TrackGenerator.Instance.EnvironnementIndexes.Count)
			{
				zoneIndex = -1;
				Debug.LogError("index > TrackGenerator.Instance.EnvironnementIndexes.Count");
			}
			
			if(zoneIndex == -1)
			{
				zoneIndex = TrackGenerator.Instance.EnvironnementIndexes.Count - 1;
			}
			
			for(int i = 0; i <= zoneIndex; i++)
			{
				int environmentZoneIndex = TrackGenerator.Instance.EnvironnementIndexes[i];
				distanceReachToNextZoneLimit += _distanceToTravelPerZone[environmentZoneIndex-1];
			}
		}
		
		return distanceReachToNextZoneLimit;
	}
	
	/// <summary>
	/// Distance bookkeeping always measures the eToxicityChallengeLane_03 spline, whatever lane the
	/// character is on.
	/// </summary>
	private float GetMiddleSplineLength(PathComponent block)
	{
		return block.GetSpline(SplineType.eToxicityChallengeLane_03, true).GetMaxSplineDistance();
	}
	
	/// <summary>
	/// Adds up every block currently in the generator's list; when Reinit calls it, that means the
	/// starting blocks.
	/// </summary>
	private float GetFirstBlocksSplineLength()
	{
		float length = 0;
		
		foreach(PathComponent pathComponent in TrackGenerator.Instance.PathElementsObjects)
		{
			length += GetMiddleSplineLength(pathComponent);
		}
		
		return length;
	}
	
	/// <summary>
	/// Game clock duration for the selected difficulty, read from the level data.
	/// </summary>
	public float GetGameTime()
	{
		return AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.TCLevelDatas[GameManager.SelectedDifficulty].GameTime;
	}
}
