// The host's part: the Chase Belnono scene ("ChaseBelnono_GameplaySetup") and the prefabs it loads, in their
// plainest shape. The scene holds the game manager, the window manager with its windows (the HUD, the tally
// screen with its level-up panel, the pause menu, the in-game settings, the end cut-scene), the input
// controller, the camera rig (camera manager, the normal lerp camera between two anchors that follow the
// runner, the end camera) and Belnono with his states. The prefabs are a runner per character (a body with its
// four hitboxes, a model with an animator and shadow snap points, sound banks), the runner's control with its
// states, the human controller, a coin, the power-ups, the save-me popup, the tally's buy popups and the
// tutorial manager with its windows. The chase track's road blocks each have an obstacle spawner, a coin spawner
// and a multi-collectable spawner, which chooses among the scene's collectable spawners
// (under MultiCollectablePrefabs, one for each collectable).
// The runner's hitboxes are on the Default layer, pickups and Belnono on c_Object (which the game keeps apart
// from the environment and from each other).
using System;
using System.Collections.Generic;
using static UIPrefabs;
using UnityEngine;

public static class ChaseScenes
{
	public const string kScene = "ChaseBelnono_GameplaySetup";
	public const string kMainCharacterPrefab = "ChaseBelnono/MainCharacter_";
	public const string kCoinPrefab = "ChaseBelnono/Coin";
	public const string kPowerupPrefab = "ChaseBelnono/Powerup_";
	public const string kObstaclePrefab = "ChaseBelnono/Obstacle";
	public const string kCollectablePrefab = "ChaseBelnono/Collectable_";

	internal static readonly int kObjectLayer = LayerMask.NameToLayer( "c_Object" );

	public static void Register()
	{
		for ( int i = 0; i < (int)GameManager.Characters.Count; i++ )
		{
			Host.Prefabs[kMainCharacterPrefab + (GameManager.Characters)i] = MainCharacter;
		}
		Host.Prefabs["ChaseBelnono/MainCharacterControl"] = MainCharacterControl;
		Host.Prefabs["ChaseBelnono/MainCharacterController"] = () => new GameObject( "MainCharacterController", typeof( ChaseBelnonoMCController_Human ) );
		Host.Prefabs[kCoinPrefab] = () => Spawnable( Coin(), ItemType.Coin );
		for ( int i = 0; i < (int)PowerupType.Count; i++ )
		{
			PowerupType le_Type = (PowerupType)i;
			Host.Prefabs[kPowerupPrefab + le_Type] = () => Powerup( le_Type );
		}
		Host.Prefabs[kObstaclePrefab] = () => Spawnable( new GameObject( "Obstacle" ), ItemType.Obstacle );
		for ( int i = 0; i < (int)CollectableType.Count; i++ )
		{
			CollectableType le_Type = (CollectableType)i;
			Host.Prefabs[kCollectablePrefab + le_Type] = () => SpawnableCollectable( le_Type );
		}
		Host.Prefabs["ChaseBelnono/BelnonoParticles"] = () => Particles( "RidingBelnono", "LandBelnono", "SpeedBoost" ).gameObject;
		Host.Prefabs["UIWindow/PopupSaveMe"] = SaveMePopup;
		Host.Prefabs["UIWindow/CA_TutorialManager"] = TutorialManager;
		Host.Prefabs["UIWindow/PopupDialogBuy"] = () => BuyPopup<PopupDialogBuy>( "PopupDialogBuy" );
		Host.Prefabs["UIWindow/PopupDialogBuyMonster"] = () => BuyPopup<PopupDialogBuyMonster>( "PopupDialogBuyMonster" );
		Host.Scenes[kScene] = Scene;

		// An obstacle a quarter along each road block, a coin in its middle, on the runner's spline, and three
		// quarters along it the spot where a collectable the game chooses spawns.
		foreach ( string lz_Block in new[] { "CA_Road_01", "CA_Road_02", "CA_Road_03" } )
		{
			Extend( lz_Block, lo_Block =>
			{
				lo_Block.GetComponent<PathComponent>().NumberOfObstacles = 1;
				Spawner<SimpleObjectSpawner>( lo_Block, "ObstacleSpawner", new Vector3( 0, 0, TrackPrefabs.kBlockLength * 0.25f ), kObstaclePrefab );
				Spawner<SimpleObjectSpawner>( lo_Block, "CoinSpawner", new Vector3( 0, 0.5f, TrackPrefabs.kBlockLength * 0.5f ), kCoinPrefab );
				Child<MultiCollectableSpawner>( lo_Block, "MultiCollectableSpawner", new Vector3( 0, 0.5f, TrackPrefabs.kBlockLength * 0.75f ) );
			} );
		}
		// The track generator's test scene lays these blocks too.
		Action lo_TestScene = Host.Scenes["TestPathCreation"];
		Host.Scenes["TestPathCreation"] = () =>
		{
			MultiCollectablePrefabs();
			lo_TestScene();
		};
	}

	// ----- The scene -----

	private static void Scene()
	{
		Physics.gravity = new Vector3( 0, -60, 0 );
		MultiCollectablePrefabs();

		InputController lo_Input = new GameObject( "InputController" ).AddComponent<InputController>();
		lo_Input.mte_ActiveControlModes = new InputControl.eControlMode[] { InputControl.eControlMode.ke_Normal };
		lo_Input.mo_ClickableLayers = -1;

		GameObject lo_UIRoot = new GameObject( "UIRoot" );
		lo_UIRoot.AddComponent<GameUIManager>();
		Hud( lo_UIRoot );
		GameWindows( lo_UIRoot );
		CA_EndGameCutSceneLike lo_CutScene = Child<CA_EndGameCutSceneLike>( lo_UIRoot, "EndGameCutSceneLike" );
		lo_CutScene._tweens.Add( Tween( lo_CutScene.gameObject, "Bars", 0.5f ) );
		lo_CutScene.gameObject.SetActive( false );

		BelnonoControl lo_Belnono = Belnono();
		CameraRig( lo_Belnono.ControlledObject.transform );

		GameObject lo_ManagerObject = new GameObject( "ChaseBelnonoGameManager" );
		ChaseBelnonoGameManager lo_Manager = lo_ManagerObject.AddComponent<ChaseBelnonoGameManager>();
		Set( lo_Manager, "_chaseBelnonoMCPrefabs", Characters<ChaseBelnonoMC>( kMainCharacterPrefab ) );
		Set( lo_Manager, "mo_ChaseBelnonoMCControlPrefab", ( (GameObject)Resources.Load( "ChaseBelnono/MainCharacterControl" ) ).GetComponent<ChaseBelnonoMCControl>() );
		Set( lo_Manager, "mo_ChaseBelnonoMCControllerPrefab", ( (GameObject)Resources.Load( "ChaseBelnono/MainCharacterController" ) ).GetComponent<ChaseBelnonoMCController>() );
		Set( lo_Manager, "_pathIndexToBelnonoStart", 2 );
		Set( lo_Manager, "_pathIndexToMCStart", 1 );
		foreach ( string lz_Field in new string[] { "mto_SkipTransitionGameObjects", "mto_VictoryGameObjects", "mto_LoseGameObjects", "mto_EndGameGameObjects" } )
		{
			Set( lo_Manager, lz_Field, new GameObject[0] );
		}
		Set( lo_Manager, "mto_VictoryUITweens", new ChaseBelnonoGameManager.UITweenInfo[0] );
		lo_Manager.BelnonoControl = lo_Belnono;
	}

	// The spawners a road block's multi-collectable spawner chooses from, one for each collectable.
	private static void MultiCollectablePrefabs()
	{
		GameObject lo_Root = new GameObject( "MultiCollectablePrefabs" );
		for ( int i = 0; i < (int)CollectableType.Count; i++ )
		{
			CollectableType le_Type = (CollectableType)i;
			Spawner<CollectableSpawner>( lo_Root, le_Type.ToString(), Vector3.zero, kCollectablePrefab + le_Type ).CollectableSpawnerType = le_Type;
		}
	}

	// The HUD, showing from the start: its labels, the two timer bars, the ride indicator with a colour for
	// each of its three states, an indicator for each power-up, and the pause button.
	private static void Hud( GameObject uiRoot )
	{
		CA_GameHUD lo_Hud = Child<CA_GameHUD>( uiRoot, "HUD" );
		foreach ( string lz_Tween in new string[] { "_scoreTween", "_coinTween", "_clockTween", "_rideTimerTween" } )
		{
			Set( lo_Hud, lz_Tween, Tween( lo_Hud.gameObject, lz_Tween.TrimStart( '_' ), 0.3f ) );
		}
		UIRideIndicator lo_Indicator = Child<UIRideIndicator>( lo_Hud.gameObject, "rideIndicator" );
		Set( lo_Indicator, "_indicatorStates", new Color[] { Color.green, Color.cyan, Color.red } );
		UIPrefabs.FillReferences( lo_Indicator );
		Set( lo_Hud, "_rideIndicator", lo_Indicator );
		Set( lo_Hud, "_PowerUpIndicators", PowerupIndicators( lo_Hud.gameObject ) );
		UIPrefabs.FillReferences( lo_Hud );
		UIPrefabs.Buttons( lo_Hud.gameObject, "pauseButton:Pause" );
	}

	// A HUD's indicator for each power-up, in the order of PowerupType.
	internal static GameObject[] PowerupIndicators( GameObject hud )
	{
		GameObject[] lk_Indicators = new GameObject[(int)PowerupType.Count];
		for ( int i = 0; i < lk_Indicators.Length; i++ )
		{
			lk_Indicators[i] = Child<Transform>( hud, "Powerup_" + (PowerupType)i ).gameObject;
		}
		return lk_Indicators;
	}

	// The runner prefab of each character (the prefix followed by the character's name).
	internal static T[] Characters<T>( string prefab ) where T : Component
	{
		T[] lk_Characters = new T[(int)GameManager.Characters.Count];
		for ( int i = 0; i < lk_Characters.Length; i++ )
		{
			lk_Characters[i] = ( (GameObject)Resources.Load( prefab + (GameManager.Characters)i ) ).GetComponent<T>();
		}
		return lk_Characters;
	}

	// The windows both minigames share: the tally, the pause menu and the in-game settings.
	internal static void GameWindows( GameObject uiRoot )
	{
		Tally( uiRoot );
		Under( uiRoot, UIPrefabs.Window<PauseMenu>( "PauseMenu", "Resume:OnResumeClicked", "Restart:OnRestartClicked", "Settings:OnSettingsClicked", "Quit:OnQuitClicked" ) );
		Set( Under( uiRoot, MenuScenes.SettingsWindow().gameObject ).GetComponent<SettingsMenu>(), "_isInGame", true );
	}

	// The tally screen: the score panel's labels, three stars, the XP and status bars, the level-up panel
	// (the level-up screen) with three unlock lines, the post-game ads, and its buttons.
	private static void Tally( GameObject uiRoot )
	{
		CA_TallyScreen lo_Tally = Child<CA_TallyScreen>( uiRoot, "TallyScreen" );
		GameObject lo_Object = lo_Tally.gameObject;
		Set( lo_Tally, "_xpBarTween", Tween( lo_Object, "xpBarTween", 0.3f ) );
		Set( lo_Tally, "_statusBarTween", Tween( lo_Object, "statusBarTween", 0.3f ) );
		Set( lo_Tally, "_stars", Children<UISprite>( lo_Object, "Star", 3 ) );
		Set( lo_Tally, "_starsGrayed", Children<UISprite>( lo_Object, "StarGrayed", 3 ) );
		Set( lo_Tally, "_starsParticle", Children<ParticleSystem>( lo_Object, "StarParticle", 3 ) );
		List<UITweener> lk_StarTweens = new List<UITweener>();
		for ( int i = 0; i < 3; i++ )
		{
			lk_StarTweens.Add( Tween( lo_Object, "StarTween" + i, 0.3f ) );
		}
		Set( lo_Tally, "_starsTweener", lk_StarTweens );

		CA_LevelUpScreen lo_LevelUp = Child<CA_LevelUpScreen>( lo_Object, "levelUpPanel" );
		UIPrefabs.FillReferences( lo_LevelUp );
		Set( lo_Tally, "_levelUpPanel", lo_LevelUp.gameObject );
		Set( lo_Tally, "_unlockTextLabels", Children<UILabel>( lo_LevelUp.gameObject, "UnlockText", 3 ) );
		Set( lo_Tally, "_unlockIconSprites", Children<UISprite>( lo_LevelUp.gameObject, "UnlockIcon", 3 ) );
		UIPrefabs.Buttons( lo_Object, "levelUpPanel/Back:FlipToScoreCounting" );

		BurstlyInterstitial lo_Burstly = Child<BurstlyInterstitial>( lo_Object, "burstlyPostGameInterstitial" );
		lo_Burstly.Zone = BurstlyIds.ZoneIdTypes.PostGame;
		Set( lo_Tally, "_burstlyPostGameInterstitial", lo_Burstly );
		ELVOFENPromoterInterstitial lo_Promoter = Child<ELVOFENPromoterInterstitial>( lo_Object, "elvofenPromoterPostGameInterstitial" );
		lo_Promoter.Type = ELVOFENPromoterBinding.AdType.EndGameInterstitial;
		Set( lo_Tally, "_elvofenPromoterPostGameInterstitial", lo_Promoter );
		Set( lo_Tally, "_cyteraBanner", BannerButton( Child<UITexture>( lo_Object, "cyteraBanner" ).gameObject.AddComponent<CyteraBanner>() ) );
		UIPrefabs.FillReferences( lo_Tally );
		UIPrefabs.Buttons( lo_Object, "nextButton:PlayNext", "replayButton:Restart", "shareButton:Share", "homeIcon:Home",
			"levelSelectIcon:LevelSelection", "flipToLevelUpButton:FlipToLevelUp", "Store:Store" );
		lo_Object.SetActive( false );
	}

	// Belnono's control (his states, the start one first) and, under it, Belnono: a body with his collider, his
	// tap zone, the point a rider sits on, a model and his effects.
	private static BelnonoControl Belnono()
	{
		GameObject lo_Root = new GameObject( "BelnonoControl" );
		lo_Root.AddComponent<BelnonoState_Start>();
		lo_Root.AddComponent<BelnonoState_Run>();
		lo_Root.AddComponent<BelnonoState_Idle>();

		GameObject lo_Object = Layer( new GameObject( "Belnono" ), kObjectLayer );
		lo_Object.transform.parent = lo_Root.transform;
		lo_Object.AddComponent<Rigidbody>().useGravity = false;
		BoxCollider lo_Collider = lo_Object.AddComponent<BoxCollider>();
		lo_Collider.center = new Vector3( 0, 1, 0 );
		lo_Collider.size = new Vector3( 1, 2, 2 );
		lo_Object.AddComponent<Sellaria_EventReceiver>();
		lo_Object.AddComponent<BelnonoEventList>();

		InputControl lo_TapZone = Child<InputControl>( lo_Object, "TapZone" );
		lo_TapZone.mte_ActiveControlModes = new InputControl.eControlMode[] { InputControl.eControlMode.ke_Normal };
		lo_TapZone.mb_TakeTouch = true;
		BoxCollider lo_TapCollider = lo_TapZone.gameObject.AddComponent<BoxCollider>();
		lo_TapCollider.isTrigger = true;
		lo_TapCollider.center = lo_Collider.center;
		lo_TapCollider.size = lo_Collider.size;
		Layer( lo_TapZone.gameObject, kObjectLayer );

		Belnono lo_Belnono = lo_Object.AddComponent<Belnono>();
		Set( lo_Belnono, "mo_Animator", Child<Animator>( lo_Object, "Model" ) );
		Set( lo_Belnono, "mo_CharacterSnapPosition", Child<Transform>( lo_Object, "CharacterSnapPosition", new Vector3( 0, 2, 0 ) ) );
		Set( lo_Belnono, "mo_Collider", lo_Collider );
		Set( lo_Belnono, "mo_TapZone", lo_TapZone );
		Set( lo_Belnono, "mo_BelnonoSoundBank", Bank( lo_Object, "SoundBank", "SFX.Game.Belnono", "LandReaction", "SpeedBoost" ) );
		Set( lo_Belnono, "mto_FX", new GameObject[0] );
		UIPrefabs.FillReferences( lo_Belnono );
		lo_Belnono.po_TiredParticles.SetActive( false );

		BelnonoControl lo_Control = lo_Root.AddComponent<BelnonoControl>();
		Set( lo_Control, "mo_ControlledObject", lo_Belnono );
		Set( lo_Control, "_particleDictionaryPrefab", (ParticlePrefabDictionary)Resources.Load( "ChaseBelnono/BelnonoParticles", typeof( ParticlePrefabDictionary ) ) );
		Set( lo_Control, "_sellariaAnimation", lo_Object.AddComponent<SellariaAnimation>() );
		return lo_Control;
	}

	// The camera and its manager. The anchor follows the runner along the track and holds the near and far
	// placements the lerp camera moves between; it is made first so that it moves before the camera each frame.
	private static void CameraRig( Transform belnono )
	{
		GameObject lo_Root = new GameObject( "ChaseCamera" );
		GameObject lo_Anchor = new GameObject( "CameraAnchor" );
		lo_Anchor.transform.parent = lo_Root.transform;
		CA_MoveCameraAnchorPosition lo_Mover = lo_Anchor.AddComponent<CA_MoveCameraAnchorPosition>();
		Transform lo_Near = Child<Transform>( lo_Anchor, "Near", new Vector3( 0, 3, -5 ) );
		Transform lo_Far = Child<Transform>( lo_Anchor, "Far", new Vector3( 0, 5, -9 ) );
		lo_Near.localRotation = Quaternion.Euler( 15, 0, 0 );
		lo_Far.localRotation = Quaternion.Euler( 20, 0, 0 );

		lo_Root.AddComponent<Camera>();
		ChaseBelnonoCameraManager lo_Manager = lo_Root.AddComponent<ChaseBelnonoCameraManager>();
		Set( lo_Mover, "_chaseBelnonoCameraManager", lo_Manager );

		CA_LerpCamera lo_Normal = lo_Root.AddComponent<CA_LerpCamera>();
		Set( lo_Normal, "_mainCharacterTransform", lo_Anchor.transform );
		Set( lo_Normal, "_belnonoTransform", belnono );
		Set( lo_Normal, "_nearAnchor", lo_Near );
		Set( lo_Normal, "_farAnchor", lo_Far );

		FollowSplineFollower lo_End = lo_Root.AddComponent<FollowSplineFollower>();
		Set( lo_End, "_target", lo_Anchor.transform );
		Set( lo_End, "_followSpeedEquation", new Tools.QuadraticEquation { C = 2 } );
		Set( lo_End, "_cameraManager", lo_Manager );

		Set( lo_Manager, "_normalCamera", lo_Normal );
		Set( lo_Manager, "_winCamera", lo_End );
		Set( lo_Manager, "_failCamera", lo_End );
	}

	// ----- The prefabs -----

	private static GameObject MainCharacter()
	{
		GameObject lo_Root = new GameObject( "MainCharacter" );
		lo_Root.AddComponent<Rigidbody>().useGravity = false;
		lo_Root.AddComponent<Sellaria_EventReceiver>();
		lo_Root.AddComponent<ChaseBelnonoMCEventList>();

		ChaseBelnonoMC lo_Character = lo_Root.AddComponent<ChaseBelnonoMC>();
		Set( lo_Character, "mo_ColliderNormal", Hitbox( lo_Root, "ColliderNormal", 1.8f, false ) );
		Set( lo_Character, "mo_ColliderNormalTrigger", Hitbox( lo_Root, "ColliderNormalTrigger", 1.8f, true ) );
		Set( lo_Character, "mo_ColliderSlide", Hitbox( lo_Root, "ColliderSlide", 0.8f, false ) );
		Set( lo_Character, "mo_ColliderSlideTrigger", Hitbox( lo_Root, "ColliderSlideTrigger", 0.8f, true ) );

		GameObject lo_Model = Model();
		Set( lo_Character, "mo_ModelAndAnimatorPrefab", lo_Model.GetComponent<Animator>() );
		Set( lo_Character, "msz_ShadowSnapPointTransformName", "ShadowSnap" );
		Set( lo_Character, "msz_EndGameShadowSnapPointTransformName", "EndShadowSnap" );
		Set( lo_Character, "mo_ShadowPrefab", new GameObject( "Shadow" ) );
		Set( lo_Character, "mo_LowresShadowPrefab", new GameObject( "LowresShadow" ) );
		Set( lo_Character, "mo_SoundBankPrefab", Bank( null, "SoundBank", "SFX.Game.Runner", "Slide", "Jump", "Impact", "pickup" ) );
		Set( lo_Character, "mo_VOSoundBankPrefab", Bank( null, "VOSoundBank", "SFX.Game.Runner.VO", "Ride", "Intro" ) );
		Set( lo_Character, "mo_RunSample", Sound( lo_Root, "SFX.Game.Runner.Run" ) );
		TransformDictionary lo_SnapPoints = Child<TransformDictionary>( lo_Root, "ParticleSnapPoints" );
		Child<Transform>( lo_SnapPoints.gameObject, "Body", new Vector3( 0, 1, 0 ) );
		Set( lo_Character, "mo_ParticleSnapPoints", lo_SnapPoints );
		return lo_Root;
	}

	// A character's model: an animator with a controller for each game, and the points its shadows snap to.
	internal static GameObject Model()
	{
		GameObject lo_Model = new GameObject( "Model" );
		lo_Model.AddComponent<Animator>();
		AnimatorControllerSelector lo_Selector = lo_Model.AddComponent<AnimatorControllerSelector>();
		lo_Selector.Animators = new List<AnimatorControllerSelector.AnimatorInfo>();
		foreach ( AnimatorControllerSelector.AnimatorType le_Type in Enum.GetValues( typeof( AnimatorControllerSelector.AnimatorType ) ) )
		{
			lo_Selector.Animators.Add( new AnimatorControllerSelector.AnimatorInfo { Type = le_Type } );
		}
		Child<Transform>( lo_Model, "ShadowSnap" );
		Child<Transform>( lo_Model, "EndShadowSnap" );
		return lo_Model;
	}

	private static Sellaria_Collider Hitbox( GameObject character, string name, float height, bool trigger )
	{
		GameObject lo_Object = Child<Transform>( character, name ).gameObject;
		BoxCollider lo_Box = lo_Object.AddComponent<BoxCollider>();
		lo_Box.isTrigger = trigger;
		lo_Box.center = new Vector3( 0, height * 0.5f, 0 );
		lo_Box.size = new Vector3( 0.8f, height, 0.8f );
		return lo_Object.AddComponent<Sellaria_Collider>();
	}

	// The runner's control, its start state first.
	private static GameObject MainCharacterControl()
	{
		GameObject lo_Root = new GameObject( "MainCharacterControl" );
		foreach ( Type lo_State in new Type[] { typeof( ChaseBelnonoMCState_Start ), typeof( ChaseBelnonoMCState_Run ), typeof( ChaseBelnonoMCState_Slide ),
			typeof( ChaseBelnonoMCState_Jump ), typeof( ChaseBelnonoMCState_Strafe ), typeof( ChaseBelnonoMCState_Pounce ), typeof( ChaseBelnonoMCState_RideBelnono ),
			typeof( ChaseBelnonoMCState_Fall ), typeof( ChaseBelnonoMCState_HitObstacle ), typeof( ChaseBelnonoMCState_End ) } )
		{
			lo_Root.AddComponent( lo_State );
		}
		ChaseBelnonoMCControl lo_Control = lo_Root.AddComponent<ChaseBelnonoMCControl>();
		Set( lo_Control, "_particleDictionaryPrefab", Particles( "SpeedBoost", "CapMagnet", "Invulnerability" ) );
		// A blank material asset, as the editor would give it.
		Set( lo_Control, "mo_HurtMaterial", Activator.CreateInstance( typeof( Material ), true ) );

		// A body of its own, so that what its reach touches goes to it and not to the runner's collector.
		GameObject lo_Vacuum = new GameObject( "CoinVaccum" );
		Rigidbody lo_VacuumBody = lo_Vacuum.AddComponent<Rigidbody>();
		lo_VacuumBody.isKinematic = true;
		lo_VacuumBody.useGravity = false;
		BoxCollider lo_Reach = lo_Vacuum.AddComponent<BoxCollider>();
		lo_Reach.isTrigger = true;
		lo_Reach.size = new Vector3( 6, 3, 6 );
		Set( lo_Control, "_coinVaccumPrefab", lo_Vacuum.AddComponent<CoinVaccum>() );
		return lo_Root;
	}

	internal static GameObject Coin()
	{
		GameObject lo_Root = Pickup( "Coin" );
		Coin lo_Coin = lo_Root.AddComponent<Coin>();
		Collectable( lo_Coin, CollectableType.Count, lo_Root.transform.Find( "ModelCoin" ).gameObject );
		lo_Coin.SoundBank = Bank( lo_Root, "SoundBank", "SFX.Game.Coin", "pickup" );
		lo_Coin.ShadowTransform = Child<Transform>( lo_Root, "Shadow" );
		return lo_Root;
	}

	internal static GameObject Powerup( PowerupType type )
	{
		GameObject lo_Root = Pickup( "Powerup_" + type );
		Powerup lo_Powerup = type == PowerupType.BigCoin ? lo_Root.AddComponent<PowerupBigCap>()
			: type == PowerupType.TimeBonus ? lo_Root.AddComponent<PowerupTimeBonus>()
			: lo_Root.AddComponent<Powerup>();
		Set( lo_Powerup, "_type", type, typeof( Powerup ) );
		Collectable( lo_Powerup, (CollectableType)type, lo_Root.transform.Find( "ModelCoin" ).gameObject );
		lo_Powerup.SoundToPlay = "SFX.Game.Powerup";
		return lo_Root;
	}

	internal static GameObject ScareCard()
	{
		GameObject lo_Root = Pickup( "ScareCard" );
		Collectable lo_Card = lo_Root.AddComponent<Collectable>();
		Collectable( lo_Card, CollectableType.ScareCard, lo_Root.transform.Find( "ModelCoin" ).gameObject );
		lo_Card.SoundToPlay = "SFX.Game.ScareCard";
		return lo_Root;
	}

	// An item a spawner takes from the pool, of the kind the game's spawn rules ask about.
	internal static GameObject Spawnable( GameObject item, ItemType type )
	{
		Set( item.AddComponent<SimpleObjectSpawnable>(), "OwnItemType", type );
		return item;
	}

	// A power-up or the scare card, as a spawner takes it from the pool.
	internal static GameObject SpawnableCollectable( CollectableType type )
	{
		return type == CollectableType.ScareCard ? Spawnable( ScareCard(), ItemType.Collectable ) : Spawnable( Powerup( (PowerupType)type ), ItemType.Powerup );
	}

	// A spawner at that place under its parent, of the prefab at that Resources path.
	internal static T Spawner<T>( GameObject parent, string name, Vector3 localPosition, string prefab ) where T : SimpleObjectSpawner
	{
		T lo_Spawner = Child<T>( parent, name, localPosition );
		lo_Spawner.Prefab = ( (GameObject)Resources.Load( prefab ) ).GetComponent<SimpleObjectSpawnable>();
		return lo_Spawner;
	}

	// The banner's button, which opens its link.
	internal static CyteraBanner BannerButton( CyteraBanner banner )
	{
		Child<CyteraBannerButton>( banner.gameObject, "CyteraBannerButton" ).gameObject.AddComponent<BoxCollider>();
		return banner;
	}

	// A pickup: a trigger a metre wide on c_Object, with a model that goes away when it is collected.
	internal static GameObject Pickup( string name )
	{
		GameObject lo_Root = Layer( new GameObject( name ), kObjectLayer );
		BoxCollider lo_Box = lo_Root.AddComponent<BoxCollider>();
		lo_Box.isTrigger = true;
		Child<Transform>( lo_Root, "ModelCoin" );
		return lo_Root;
	}

	// The lists and arrays the inspector would give a collectable, and its type.
	internal static void Collectable( Collectable collectable, CollectableType type, GameObject model )
	{
		Set( collectable, "_collectableType", type, typeof( Collectable ) );
		Set( collectable, "_objectsToDeactivateOnCollect", new GameObject[] { model }, typeof( Collectable ) );
		Set( collectable, "_objectsToActivateOnCollect", new GameObject[0], typeof( Collectable ) );
		Set( collectable, "_renderers", new List<Renderer>(), typeof( Collectable ) );
		Set( collectable, "_colliders", new List<Collider>(), typeof( Collectable ) );
	}

	private static GameObject SaveMePopup()
	{
		PopupSaveMe lo_Popup = new GameObject( "PopupSaveMe" ).AddComponent<PopupSaveMe>();
		UIPrefabs.FillReferences( lo_Popup );
		foreach ( string lz_Button in new string[] { "OnSaveMeClicked", "OnBuySecondChanceClicked", "OnBuySecondChanceDeclineClicked", "OnBuyCoinPackClicked", "OnBuyCoinPackDeclineClicked", "OnBuyCoinPackOKClicked" } )
		{
			UIButtonMessage lo_Message = Child<UIButtonMessage>( lo_Popup.gameObject, lz_Button.Replace( "On", "" ).Replace( "Clicked", "" ) );
			lo_Message.target = lo_Popup.gameObject;
			lo_Message.functionName = lz_Button;
		}
		return lo_Popup.gameObject;
	}

	// The tutorial's windows and what each does as it opens and closes. The start hides the game clock;
	// its OK sends Belnono back near the runner, which offers the tap to ride. Tap to ride lets Belnono run
	// on as usual so that he can be caught (and so is offered once), also when the start's OK came before the
	// game sent him off-screen; once riding the game itself shows the taps that keep the balance, then
	// riding, which lets the ride timer run. The end's OK completes the tutorial.
	private static GameObject TutorialManager()
	{
		CA_TutorialManager lo_Manager = new GameObject( "CA_TutorialManager" ).AddComponent<CA_TutorialManager>();
		TutorialScreen( lo_Manager, CA_TutorialManager.kStartWindow, true, new[] { GameFlowCommand.HideGameTimeSlider },
			new[] { GameFlowCommand.CancelMoveBelnonoOutScreen, GameFlowCommand.MoveBelnonoNearMC } );
		TutorialScreen( lo_Manager, CA_TutorialManager.kTapToRideWindow, false, new[] { GameFlowCommand.CancelMoveBelnonoNearMC, GameFlowCommand.CancelMoveBelnonoOutScreen },
			new GameFlowCommand[0] );
		TutorialScreen( lo_Manager, CA_TutorialManager.kTapLeftWindow, false, new GameFlowCommand[0], new GameFlowCommand[0] );
		TutorialScreen( lo_Manager, CA_TutorialManager.kTapRightWindow, false, new GameFlowCommand[0], new GameFlowCommand[0] );
		TutorialScreen( lo_Manager, CA_TutorialManager.kRidingWindow, false, new[] { GameFlowCommand.ActivateRidingTime }, new GameFlowCommand[0] );
		TutorialScreen( lo_Manager, CA_TutorialManager.kCompleteWindow, true, new GameFlowCommand[0], new[] { GameFlowCommand.TutorialComplete } );
		return lo_Manager.gameObject;
	}

	private static void TutorialScreen( CA_TutorialManager manager, string name, bool ok, GameFlowCommand[] enter, GameFlowCommand[] exit )
	{
		CA_TutorialScreen lo_Screen = Child<CA_TutorialScreen>( manager.gameObject, name );
		Set( lo_Screen, "_tutorialCommandsEnter", new List<GameFlowCommand>( enter ) );
		Set( lo_Screen, "_tutorialCommandsExit", new List<GameFlowCommand>( exit ) );
		if ( ok )
		{
			UIPrefabs.Buttons( manager.gameObject, name + "/OK:HideAllWindow" );
		}
		lo_Screen.gameObject.SetActive( false );
	}

	// The popups the tally shows for an unlocked boost or character: a Yes/No pair and an OK.
	private static GameObject BuyPopup<T>( string name ) where T : UIWindow
	{
		return UIPrefabs.Window<T>( name, "ButtonOk:ClickOnOk", "ButtonYes:ClickOnYes", "ButtonNo:ClickOnNo" );
	}

	// A particle dictionary prefab with a blank particle effect for each name.
	internal static ParticlePrefabDictionary Particles( params string[] names )
	{
		ParticlePrefabDictionary lo_Dictionary = new GameObject( "Particles" ).AddComponent<ParticlePrefabDictionary>();
		List<ParticlePrefabDictionary.ParticlePrefabInfo> lk_Infos = new List<ParticlePrefabDictionary.ParticlePrefabInfo>();
		foreach ( string lz_Name in names )
		{
			lk_Infos.Add( new ParticlePrefabDictionary.ParticlePrefabInfo { Name = lz_Name, Prefab = new GameObject( lz_Name, typeof( ParticleSystem ) ), SnapPointName = "Body" } );
		}
		Set( lo_Dictionary, "_particlePrefabs", lk_Infos );
		return lo_Dictionary;
	}

	// A sound bank with a group for each name, which plays the sound at path.name in the audio tree.
	internal static SoundBank Bank( GameObject parent, string name, string path, params string[] groups )
	{
		GameObject lo_Object = new GameObject( name );
		if ( parent != null )
		{
			lo_Object.transform.parent = parent.transform;
		}
		List<SoundBank.SoundGroup> lk_Groups = new List<SoundBank.SoundGroup>();
		foreach ( string lz_Group in groups )
		{
			lk_Groups.Add( new SoundBank.SoundGroup { _name = lz_Group, _sounds = new AudioClip[0], _path = path + "." + lz_Group } );
		}
		SoundBank lo_Bank = lo_Object.AddComponent<SoundBank>();
		Set( lo_Bank, "_soundGroups", lk_Groups.ToArray() );
		return lo_Bank;
	}

	// An audio sample that plays the sound at that path in the audio tree.
	internal static AudioSample Sound( GameObject parent, string path )
	{
		AudioSample lo_Sample = Child<AudioSample>( parent, path.Substring( path.LastIndexOf( '.' ) + 1 ) );
		lo_Sample.Path = path;
		return lo_Sample;
	}

	// ----- Helpers -----

	private static GameObject Under( GameObject parent, GameObject child )
	{
		child.transform.parent = parent.transform;
		child.SetActive( false );
		return child;
	}

	private static UITweener Tween( GameObject parent, string name, float duration )
	{
		TweenPosition lo_Tween = Child<TweenPosition>( parent, name );
		lo_Tween.duration = duration;
		lo_Tween.enabled = false;
		return lo_Tween;
	}

	internal static List<T> Children<T>( GameObject parent, string name, int count ) where T : Component
	{
		List<T> lk_Children = new List<T>();
		for ( int i = 0; i < count; i++ )
		{
			lk_Children.Add( Child<T>( parent, name + i ) );
		}
		return lk_Children;
	}

	internal static T Child<T>( GameObject parent, string name, Vector3 localPosition = default( Vector3 ) ) where T : Component
	{
		GameObject lo_Child = new GameObject( name );
		lo_Child.transform.parent = parent.transform;
		lo_Child.transform.localPosition = localPosition;
		lo_Child.layer = parent.layer;
		return typeof( T ) == typeof( Transform ) ? lo_Child.GetComponent<T>() : lo_Child.AddComponent<T>();
	}

	internal static GameObject Layer( GameObject gameObject, int layer )
	{
		gameObject.layer = layer;
		return gameObject;
	}
}
