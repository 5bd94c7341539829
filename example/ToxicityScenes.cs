// The host's part: the Toxicity Challenge scene ("ToxicityChallenge_GameplaySetup") and the prefabs it loads, in
// their plainest shape. The scene holds the input controller, the camera and the game manager with its pattern
// dictionary (c a coin, u a static urchin, b a billboard, s a scare card, and an entry for every other urchin and
// collectable so that each is preloaded). The game manager loads the game's UI ("UIWindow/TC_GameUI": the HUD, the
// tally, the pause menu and the in-game settings) and, on difficulty 0, the tutorial manager with its windows.
// The prefabs are a runner per character (a body with its normal and slide capsules, a model with three urchin
// anchors, the win and fail cameras on their pivots, sound banks), the runner's control with its states, the swipe
// controller, the pattern items (each a pool spawnable: the urchins, the coin, the billboard, the power-ups and the
// scare card) and the urchin that sticks to the runner.
// Levels 1 to 30 run on zone blocks that fill three slots on each of the five lanes from a pattern of their zone's
// types, with one collectable spot; the tutorial runs on its own blocks, each with a zone that shows a window.
using System;
using System.Collections.Generic;
using static ChaseScenes;
using static UIPrefabs;
using UnityEngine;

public static class ToxicityScenes
{
	public const string kScene = "ToxicityChallenge_GameplaySetup";
	public const string kMainCharacterPrefab = "ToxicityChallenge/MainCharacter_";
	public const string kCoinPrefab = "ToxicityChallenge/Coin";
	public const string kUrchinPrefab = "ToxicityChallenge/Urchin_";
	public const string kCollectablePrefab = "ToxicityChallenge/Collectable_";
	public const string kBillboardPrefab = "ToxicityChallenge/Billboard";
	public const int kSlotsPerLane = 3;

	// The tutorial's blocks after the start block, each with the window its zone shows; the last one ends it.
	public static readonly string[] kTutorialWindows = { "Tutorial_Lanes", "Tutorial_Jump", "Tutorial_Slide", "Tutorial_Complete" };

	public static void Register()
	{
		for ( int i = 0; i < (int)GameManager.Characters.Count; i++ )
		{
			Host.Prefabs[kMainCharacterPrefab + (GameManager.Characters)i] = MainCharacter;
		}
		Host.Prefabs["ToxicityChallenge/MainCharacterControl"] = MainCharacterControl;
		Host.Prefabs["ToxicityChallenge/MainCharacterController"] = () => new GameObject( "MainCharacterController", typeof( ToxicityChallengeMCController ) );
		Host.Prefabs["ToxicityChallenge/UrchinOnMC"] = UrchinOnMC;
		Host.Prefabs[kCoinPrefab] = () => Spawnable( Coin(), ItemType.Coin );
		Host.Prefabs[kBillboardPrefab] = () => Spawnable( new GameObject( "Billboard" ), ItemType.Obstacle );
		for ( int i = 0; i < (int)UrchinType.Count; i++ )
		{
			UrchinType le_Type = (UrchinType)i;
			Host.Prefabs[kUrchinPrefab + le_Type] = () => Spawnable( le_Type == UrchinType.Thrown ? Slingshot() : Urchin( le_Type == UrchinType.Hanging ? 1.5f : 0.5f ), ItemType.Obstacle );
		}
		for ( int i = 0; i < (int)CollectableType.Count; i++ )
		{
			CollectableType le_Type = (CollectableType)i;
			Host.Prefabs[kCollectablePrefab + le_Type] = () => SpawnableCollectable( le_Type );
		}
		Host.Prefabs["UIWindow/TC_GameUI"] = GameUI;
		Host.Prefabs["UIWindow/TC_TutorialManager"] = TutorialManager;
		Host.Scenes[kScene] = Scene;

		// Levels 1 to 30 on the pattern blocks, the tutorial on its own.
		List<string> lk_Blocks = new List<string>();
		for ( int li_Zone = 1; li_Zone <= TrackPrefabs.kZoneCount; li_Zone++ )
		{
			for ( int li_Block = 1; li_Block <= 2; li_Block++ )
			{
				lk_Blocks.Add( PatternBlock( string.Format( "TC_Zone{0}_0{1}", li_Zone, li_Block ), li_Zone ) );
			}
			if ( li_Zone < TrackPrefabs.kZoneCount )
			{
				lk_Blocks.Add( "TC_Junction_0" + li_Zone );
			}
		}
		List<string> lk_Tutorial = new List<string> { "TC_Start_01" };
		foreach ( string lz_Window in kTutorialWindows )
		{
			lk_Tutorial.Add( TutorialBlock( lz_Window ) );
		}
		for ( int li_Difficulty = 0; li_Difficulty < TrackPrefabs.kDifficultyCount; li_Difficulty++ )
		{
			bool lb_Tutorial = li_Difficulty == 0;
			Extend( "TrackGenerator/TC_TrackGenerator" + li_Difficulty, lo_Generator =>
			{
				if ( lb_Tutorial )
				{
					Set( lo_Generator.GetComponent<TrackGenerator>(), "_startingComponentPaths", new List<string>( lk_Tutorial ) );
					Set( lo_Generator.GetComponent<TrackGenerator>(), "mi_InitialBlockToSpawnCount", lk_Tutorial.Count );
				}
				else
				{
					Set( lo_Generator.GetComponent<TrackGenerator>(), "_pathComponentPaths", new List<string>( lk_Blocks ) );
				}
			} );
		}
	}

	// ----- The scene -----

	private static void Scene()
	{
		InputController lo_Input = new GameObject( "InputController" ).AddComponent<InputController>();
		lo_Input.mte_ActiveControlModes = new InputControl.eControlMode[] { InputControl.eControlMode.ke_Normal };
		lo_Input.mo_ClickableLayers = -1;

		GameObject lo_CameraObject = new GameObject( "ToxicityChallengeCamera" );
		lo_CameraObject.SetActive( false );
		ToxicityChallengeCamera lo_Camera = lo_CameraObject.AddComponent<ToxicityChallengeCamera>();
		lo_Camera.Camera = lo_CameraObject.AddComponent<Camera>();
		lo_CameraObject.SetActive( true );

		GameObject lo_Object = new GameObject( "ToxicityChallengeGameManager" );
		lo_Object.SetActive( false );
		TCPatterns lo_Patterns = lo_Object.AddComponent<TCPatterns>();
		lo_Patterns.Dictionary.Add( Entry( "c", kCoinPrefab ) );
		lo_Patterns.Dictionary.Add( Entry( "b", kBillboardPrefab ) );
		string[] lk_Urchins = new string[(int)UrchinType.Count];
		for ( int i = 0; i < lk_Urchins.Length; i++ )
		{
			lk_Urchins[i] = kUrchinPrefab + (UrchinType)i;
			lo_Patterns.Dictionary.Add( Entry( i == (int)UrchinType.Static ? "u" : "u" + i, lk_Urchins[i] ) );
		}
		string[] lk_Collectables = new string[(int)CollectableType.Count];
		for ( int i = 0; i < lk_Collectables.Length; i++ )
		{
			lk_Collectables[i] = kCollectablePrefab + (CollectableType)i;
			lo_Patterns.Dictionary.Add( Entry( i == (int)CollectableType.ScareCard ? "s" : "p" + i, lk_Collectables[i] ) );
		}

		ToxicityChallengeGameManager lo_Manager = lo_Object.AddComponent<ToxicityChallengeGameManager>();
		Set( lo_Manager, "_MCPrefabs", Characters<ToxicityChallengeMC>( kMainCharacterPrefab ) );
		Set( lo_Manager, "_MCControlPrefab", ( (GameObject)Resources.Load( "ToxicityChallenge/MainCharacterControl" ) ).GetComponent<ToxicityChallengeMCControl>() );
		Set( lo_Manager, "_MCControllerPrefab", ( (GameObject)Resources.Load( "ToxicityChallenge/MainCharacterController" ) ).GetComponent<ToxicityChallengeMCController>() );
		Set( lo_Manager, "_toxicityChallengeCamera", lo_Camera );
		Set( lo_Manager, "_startLane", ToxicityChallengeMCController.eLanes.ke_Lane3 );
		Set( lo_Manager, "_endWinStartBreakingDistance", 1.0f );
		Set( lo_Manager, "_urchinResourcePaths", lk_Urchins );
		Set( lo_Manager, "_collectableResourcePaths", lk_Collectables );
		lo_Object.SetActive( true );
	}

	private static TCPatterns.DictionaryEntry Entry( string code, string prefab )
	{
		return new TCPatterns.DictionaryEntry { Code = code, Prefab = prefab };
	}

	// The game's UI, the HUD showing from the start: the countdown, the clock, the urchin gauge with an icon
	// for each urchin, the track progression, an indicator for each power-up with its time left, and the pause
	// button.
	private static GameObject GameUI()
	{
		GameObject lo_Root = new GameObject( "TC_GameUI" );
		GameUIManager lo_Manager = lo_Root.AddComponent<GameUIManager>();
		TC_GameHUD lo_Hud = Child<TC_GameHUD>( lo_Root, "HUD" );
		Set( lo_Hud, "_urchinIcons", Array.ConvertAll( Children<Transform>( lo_Hud.gameObject, "Urchin", 3 ).ToArray(), t => t.gameObject ) );
		Set( lo_Hud, "_powerUpIndicators", PowerupIndicators( lo_Hud.gameObject ) );
		FillReferences( lo_Hud );
		Buttons( lo_Hud.gameObject, "pauseButton:Pause" );
		lo_Manager.StartWindow = lo_Hud;
		GameWindows( lo_Root );
		return lo_Root;
	}

	// The tutorial's windows: the start locks the input until the start window's OK; each zone's window shows
	// while the runner is in it; the last one's OK ends the tutorial.
	private static GameObject TutorialManager()
	{
		TC_TutorialManager lo_Manager = new GameObject( "TC_TutorialManager" ).AddComponent<TC_TutorialManager>();
		Set( lo_Manager, "_tutorialCommandOnStart", new List<TC_GameFlowCommand> { TC_GameFlowCommand.LockInput } );
		lo_Manager.StartWindow = TutorialScreen( lo_Manager, "Tutorial_Start", new TC_GameFlowCommand[0], new[] { TC_GameFlowCommand.UnlockInput } );
		foreach ( string lz_Window in kTutorialWindows )
		{
			bool lb_Last = lz_Window == kTutorialWindows[kTutorialWindows.Length - 1];
			TutorialScreen( lo_Manager, lz_Window, new TC_GameFlowCommand[0], lb_Last ? new[] { TC_GameFlowCommand.TutorialComplete, TC_GameFlowCommand.ConfirmTutorialExit } : new TC_GameFlowCommand[0] );
		}
		return lo_Manager.gameObject;
	}

	private static TC_TutorialScreen TutorialScreen( TC_TutorialManager manager, string name, TC_GameFlowCommand[] enter, TC_GameFlowCommand[] exit )
	{
		TC_TutorialScreen lo_Screen = Child<TC_TutorialScreen>( manager.gameObject, name );
		Set( lo_Screen, "_tutorialCommandsEnter", new List<TC_GameFlowCommand>( enter ) );
		Set( lo_Screen, "_tutorialCommandsExit", new List<TC_GameFlowCommand>( exit ) );
		Buttons( lo_Screen.gameObject, "OK:Close" );
		lo_Screen.gameObject.SetActive( false );
		return lo_Screen;
	}

	// ----- The track -----

	// A zone block whose pattern loader fills its slots (Slot_<lane>_<depth>, a third of the block apart) from a
	// pattern of its zone's types, with one collectable spot on lane 2.
	private static string PatternBlock( string block, int zone )
	{
		string lz_Name = block + "_Pattern";
		TrackPrefabs.Block( lz_Name, 1 << ( zone - 1 ), 1 << ( zone - 1 ), false );
		Extend( lz_Name, lo_Block =>
		{
			for ( int li_Lane = 1; li_Lane <= (int)ToxicityChallengeMCController.eLanes.ke_Count; li_Lane++ )
			{
				for ( int li_Depth = 1; li_Depth <= kSlotsPerLane; li_Depth++ )
				{
					Child<Transform>( lo_Block, string.Format( "Slot_{0}_{1}", li_Lane, li_Depth ), LanePoint( li_Lane, li_Depth / (float)( kSlotsPerLane + 1 ) ) );
				}
			}
			Child<Transform>( lo_Block, "CollectableSpawnLocation", LanePoint( 2, 0.5f ) );
			List<string> lk_Types = new List<string>();
			foreach ( string lz_Type in new[] { "Zone0PatternUrchin", "Zone0PatternBillboard", "Zone0PatternScareCard", "Zone1PatternUrchin", "Zone1PatternUrchinOnly",
				"Zone1PatternUrchinBillboard", "Zone1PatternUrchinScareCard", "Zone2Pattern", "Zone3Pattern" } )
			{
				if ( lz_Type.StartsWith( "Zone" + ( zone - 1 ) ) || ( zone == TrackPrefabs.kZoneCount && lz_Type.StartsWith( "Zone" + zone ) ) )
				{
					lk_Types.Add( lz_Type );
				}
			}
			Set( lo_Block.AddComponent<TCPatternLoader>(), "_supportedPatternTypes", lk_Types.ToArray() );
		} );
		return lz_Name;
	}

	// A tutorial block: a zone over all the lanes that shows that window while the runner is in it. What the jump
	// and the slide teach comes after their window opens: an urchin on every lane to jump over, or hanging over
	// every lane to slide under.
	private static string TutorialBlock( string window )
	{
		string lz_Name = "TC_" + window;
		TrackPrefabs.Block( lz_Name, 1, 1, false );
		Extend( lz_Name, lo_Block =>
		{
			for ( int li_Lane = 1; ( window == "Tutorial_Jump" || window == "Tutorial_Slide" ) && li_Lane <= (int)ToxicityChallengeMCController.eLanes.ke_Count; li_Lane++ )
			{
				Spawner<SimpleObjectSpawner>( lo_Block, "Urchin" + li_Lane, LanePoint( li_Lane, 0.5f ), kUrchinPrefab + ( window == "Tutorial_Jump" ? UrchinType.Static : UrchinType.Hanging ) );
			}
			TC_TutorialEvent lo_Event = Child<TC_TutorialEvent>( lo_Block, "TutorialEvent", LanePoint( 3, 0.5f ) );
			lo_Event.StateName = window;
			BoxCollider lo_Zone = lo_Event.gameObject.AddComponent<BoxCollider>();
			lo_Zone.isTrigger = true;
			lo_Zone.size = new Vector3( TrackPrefabs.kLaneWidth * 6, 4, TrackPrefabs.kBlockLength * 0.8f );
		} );
		return lz_Name;
	}

	// A point on a lane (1 to 6), that fraction of the block along.
	private static Vector3 LanePoint( int lane, float along )
	{
		return new Vector3( ( lane - 3 ) * TrackPrefabs.kLaneWidth, 0, TrackPrefabs.kBlockLength * along );
	}

	// ----- The prefabs -----

	private static GameObject MainCharacter()
	{
		GameObject lo_Root = new GameObject( "MainCharacter" );
		lo_Root.AddComponent<Rigidbody>().useGravity = false;
		lo_Root.AddComponent<Sellaria_EventReceiver>();
		lo_Root.AddComponent<ToxicityChallengeMCEventList>();

		ToxicityChallengeMC lo_Character = lo_Root.AddComponent<ToxicityChallengeMC>();
		lo_Character.ColliderNormal = Capsule( lo_Root, "ColliderNormal", 1.8f );
		lo_Character.ColliderSlide = Capsule( lo_Root, "ColliderSlide", 0.8f );

		GameObject lo_Model = Model();
		List<ToxicityChallengeMC.UrchinAttachPoint> lk_Anchors = new List<ToxicityChallengeMC.UrchinAttachPoint>();
		for ( int i = 0; i < 3; i++ )
		{
			Child<Transform>( lo_Model, "UrchinAnchor" + i, new Vector3( 0, 1.0f + 0.3f * i, -0.3f ) );
			lk_Anchors.Add( new ToxicityChallengeMC.UrchinAttachPoint { ObjectName = "UrchinAnchor" + i } );
		}
		lo_Character.ModelAndAnimatorPrefab = lo_Model.GetComponent<Animator>();
		lo_Character.UrchinAnchors = lk_Anchors.ToArray();
		lo_Character.TCUrchinOnMCPrefab = ( (GameObject)Resources.Load( "ToxicityChallenge/UrchinOnMC" ) ).GetComponent<TCUrchinOnMC>();
		lo_Character.WinCamPivot = Child<Transform>( lo_Root, "WinCamPivot" );
		lo_Character.WinCam = EndCamera( lo_Character.WinCamPivot, "WinCam" );
		lo_Character.FailCamPivot = Child<Transform>( lo_Root, "FailCamPivot" );
		lo_Character.FailCam = EndCamera( lo_Character.FailCamPivot, "FailCam" );
		Set( lo_Character, "msz_ShadowSnapPointTransformName", "ShadowSnap" );
		Set( lo_Character, "mo_ShadowPrefab", new GameObject( "Shadow" ) );
		Set( lo_Character, "mo_SoundBankPrefab", Bank( null, "SoundBank", "SFX.Game.Runner", "Slide", "Jump", "Impact" ) );
		Set( lo_Character, "mo_VOSoundBankPrefab", Bank( null, "VOSoundBank", "SFX.Game.Runner.VO", "Intro" ) );
		Set( lo_Character, "mo_RunSample", Sound( lo_Root, "SFX.Game.Runner.Run" ) );
		Set( lo_Character, "mo_LimbRunSample", Sound( lo_Root, "SFX.Game.Runner.LimbRun" ) );
		Set( lo_Character, "mo_LimbWalkSample", Sound( lo_Root, "SFX.Game.Runner.LimbWalk" ) );
		TransformDictionary lo_SnapPoints = Child<TransformDictionary>( lo_Root, "ParticleSnapPoints" );
		Child<Transform>( lo_SnapPoints.gameObject, "Body", new Vector3( 0, 1, 0 ) );
		Set( lo_Character, "mo_ParticleSnapPoints", lo_SnapPoints );
		return lo_Root;
	}

	private static CapsuleCollider Capsule( GameObject character, string name, float height )
	{
		CapsuleCollider lo_Capsule = Child<CapsuleCollider>( character, name );
		lo_Capsule.radius = 0.4f;
		lo_Capsule.height = height;
		lo_Capsule.center = new Vector3( 0, height * 0.5f, 0 );
		return lo_Capsule;
	}

	// A camera the end of the run moves to, in front of the runner looking back at it; off until then.
	private static Camera EndCamera( Transform pivot, string name )
	{
		Camera lo_Camera = Child<Camera>( pivot.gameObject, name, new Vector3( 0, 2, 5 ) );
		lo_Camera.transform.localRotation = Quaternion.Euler( 15, 180, 0 );
		lo_Camera.enabled = false;
		return lo_Camera;
	}

	// The runner's control, its idle state first.
	private static GameObject MainCharacterControl()
	{
		GameObject lo_Root = new GameObject( "MainCharacterControl" );
		foreach ( Type lo_State in new Type[] { typeof( ToxicityChallengeMCState_Idle ), typeof( ToxicityChallengeMCState_Start ), typeof( ToxicityChallengeMCState_Run ),
			typeof( ToxicityChallengeMCState_Jump ), typeof( ToxicityChallengeMCState_Slide ), typeof( ToxicityChallengeMCState_Hurt ), typeof( ToxicityChallengeMCState_HitUrchin ),
			typeof( ToxicityChallengeMCState_Limbo ), typeof( ToxicityChallengeMCState_Death ), typeof( ToxicityChallengeMCState_Win ) } )
		{
			lo_Root.AddComponent( lo_State );
		}
		Set( lo_Root.AddComponent<ToxicityChallengeMCControl>(), "_particleDictionaryPrefab", Particles( "SpeedBoost", "CapMagnet", "Invulnerability", "Smack" ) );
		return lo_Root;
	}

	// The urchin that sticks to the runner, with its sounds.
	private static GameObject UrchinOnMC()
	{
		TCUrchinOnMC lo_Urchin = new GameObject( "UrchinOnMC" ).AddComponent<TCUrchinOnMC>();
		lo_Urchin.StingSound = Sound( lo_Urchin.gameObject, "SFX.Game.Toxicity.Urchin.Sting" );
		lo_Urchin.InflateSound = Sound( lo_Urchin.gameObject, "SFX.Game.Toxicity.Urchin.Inflate" );
		lo_Urchin.ExplodeSound = Sound( lo_Urchin.gameObject, "SFX.Game.Toxicity.Urchin.Explode" );
		return lo_Urchin.gameObject;
	}

	// An urchin on the ground (at 0.5) to jump over, or hanging (at 1.5) to slide under.
	private static GameObject Urchin( float height )
	{
		GameObject lo_Root = Pickup( "Urchin" );
		lo_Root.GetComponent<BoxCollider>().center = new Vector3( 0, height, 0 );
		Collectable( lo_Root.AddComponent<TCUrchin>(), CollectableType.Count, lo_Root.transform.Find( "ModelCoin" ).gameObject );
		return lo_Root;
	}

	// The urchin a slingshot throws: once activated its shadow moves in and it falls onto its spot, where it
	// stays. It hits while falling and once landed. No zone of the host's forces it, so no pattern spawns it.
	private static GameObject Slingshot()
	{
		GameObject lo_Root = Layer( new GameObject( "Slingshot" ), kObjectLayer );
		TCUrchinSlingshot lo_Urchin = lo_Root.AddComponent<TCUrchinSlingshot>();
		foreach ( string lz_Collider in new[] { "_colliderOnGround", "_colliderWhenFalling" } )
		{
			BoxCollider lo_Box = Child<BoxCollider>( lo_Root, lz_Collider.TrimStart( '_' ) );
			lo_Box.isTrigger = true;
			lo_Box.center = new Vector3( 0, 0.5f, 0 );
			Set( lo_Urchin, lz_Collider, lo_Box.gameObject );
		}
		TransformLerper lo_Model = Child<TransformLerper>( lo_Root, "urchinModel", new Vector3( 0, 10, 0 ) );
		lo_Model.EndTransform = Child<Transform>( lo_Root, "ModelEnd" );
		TransformLerper lo_Shadow = Child<TransformLerper>( lo_Root, "urchinShadow", new Vector3( 0, 0, 10 ) );
		lo_Shadow.EndTransform = Child<Transform>( lo_Root, "ShadowEnd" );
		Set( lo_Urchin, "_urchinModelPositionAnimation", lo_Model );
		Set( lo_Urchin, "_urchinShadowPositionAnimation", lo_Shadow );
		Set( lo_Urchin, "_urchinExplosionFXInstance", Child<ParticleSystem>( lo_Root, "Explosion" ) );
		lo_Urchin.SkyFallSound = Sound( lo_Root, "SFX.Game.Toxicity.Urchin.SkyFall" );
		lo_Urchin.LandFallSound = Sound( lo_Root, "SFX.Game.Toxicity.Urchin.LandFall" );
		Collectable( lo_Urchin, CollectableType.Count, lo_Model.gameObject );
		return lo_Root;
	}
}
