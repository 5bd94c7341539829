/*
 * Drives one runner character: it switches between solid and trigger collider sets for normal,
 * slide and ride modes, tests whether it stands on ground, and turns trigger overlaps into
 * Belnono-contact events and coin or collectable callbacks. Awake builds the collector, spline
 * physics and rigidbody reference, then gets a model Animator in one of three ways: from an
 * existing child, from a prefab right away, or from an asset bundle later. Creating the model from
 * a prefab or a bundle leads to OnAnimatorSet, which adds the rigidbody follower, sound banks and
 * shadow object. Start then selects the normal collider set and makes the four colliders ignore
 * one another. The shadow methods use the shadow transform and snap point that OnAnimatorSet fills
 * in, so they need a loaded model first.
 */
using System;

using UnityEngine;

public class ChaseBelnonoMC : Sellaria_GameObject
{
	// ***********************************************************************
	// Delegates
	// ***********************************************************************
	public delegate void OnHitCoinHandler( Coin coin );
    /// <summary>
    /// Raised from HandleOnTriggerStay when a trigger overlaps a Coin; the null check means having
    /// no subscriber is allowed.
    /// </summary>
    public event OnHitCoinHandler OnHitCoin;

	public delegate void OnHitCollectableHandler( Collectable collectable );
    /// <summary>
    /// Raised for any overlapped Collectable whose exact type is not Coin.
    /// </summary>
    public event OnHitCollectableHandler OnHitCollectable;
	
	// ***********************************************************************
	// Collider
	// ***********************************************************************
	public enum eColliderType
	{
		/// <summary>
		/// SetColliderType has a case only for the three modes below; passing ke_Count stores the
		/// value but leaves Collider and the active objects unchanged.
		/// </summary>
		ke_Normal = 0,
		ke_Slide,
		ke_Ride,
		
		ke_Count
	}
	
	[SerializeField]
	public System.Type mo_Type;
	
	/// <summary>
	/// Asset bundle name, used by Awake only when there is no child Animator and no model prefab;
	/// null or empty skips the download.
	/// </summary>
	public string mo_ModelBundle = null;
	
	[SerializeField]
	private Animator mo_ModelAndAnimatorPrefab = null;
	/// <summary>
	/// Added to the model's object in OnAnimatorSet and told to follow po_RigidBody; it stays null
	/// until a model exists.
	/// </summary>
	private RigidBodyFollower mo_RigidBodyFollower = null;
	public Animator po_ModelAndAnimatorPrefab { get { return mo_ModelAndAnimatorPrefab; } }
	public RigidBodyFollower po_RigidBodyFollower { get { return mo_RigidBodyFollower; } private set { mo_RigidBodyFollower = value; } }

	[SerializeField]
	private GameObject mo_ShadowPrefab = null;
	[SerializeField]
	private float mf_ShadowProjectorHeight;
	[SerializeField]
	private string msz_ShadowSnapPointTransformName;
	[SerializeField]
	private string msz_EndGameShadowSnapPointTransformName;

	/// <summary>
	/// Created in OnAnimatorSet from the high-res or low-res prefab and null until then, so
	/// SnapShadow, ShadowPointUp/Down and SetShadowActive need a loaded model.
	/// </summary>
	private GameObject mo_ShadowObject = null;
	private Transform mo_ShadowTransform = null;
	private Transform mo_ShadowSnapPointTransform = null;
	/// <summary>
	/// One rotation value reused by ShadowPointUp and ShadowPointDown; only its euler angles are
	/// rewritten.
	/// </summary>
	private Quaternion mo_ShadowProjectorRotation = new Quaternion();

	public GameObject po_ShadowPrefab { get { return mo_ShadowPrefab; } }
	public float pf_ShadowProjectorHeight { get { return mf_ShadowProjectorHeight; } }
	public string psz_ShadowSnapPointTransformName { get { return msz_ShadowSnapPointTransformName; } }
	public string psz_EndGameShadowSnapPointTransformName { get { return msz_EndGameShadowSnapPointTransformName; } }

	[SerializeField]
	private GameObject mo_LowresShadowPrefab = null;
	[SerializeField]
	private float mf_LowresShadowProjectorHeight;
	public GameObject po_LowresShadowPrefab { get { return mo_LowresShadowPrefab; } }
	public float pf_LowresShadowProjectorHeight { get { return mf_LowresShadowProjectorHeight; } }
	
	/// <summary>
	/// The solid collider for the current mode, chosen by SetColliderType; its CollisionMask feeds
	/// the ground test.
	/// </summary>
	private Sellaria_Collider mo_Collider = null;
	[SerializeField]
	private Sellaria_Collider mo_ColliderNormal = null;
	[SerializeField]
	private Sellaria_Collider mo_ColliderNormalTrigger = null;
	[SerializeField]
	private Sellaria_Collider mo_ColliderSlide = null;
	[SerializeField]
	private Sellaria_Collider mo_ColliderSlideTrigger = null;
	private eColliderType me_ColliderType;

	public Sellaria_Collider Collider { get { return mo_Collider; } private set { mo_Collider = value; } }
	
	/// <summary>
	/// Each mode turns on its own subset of the four collider objects. Normal and Slide each turn
	/// on one solid and one trigger. Ride turns on only the normal trigger, so Belnono contact and
	/// pickups are still reported while no solid body collides. In Ride, Collider still points at
	/// the normal solid collider even though its object is inactive.
	/// </summary>
	public void SetColliderType( eColliderType ae_ColliderType )
	{
		me_ColliderType = ae_ColliderType;
		switch ( me_ColliderType )
		{
			case eColliderType.ke_Normal:
				Collider = mo_ColliderNormal;
				mo_ColliderNormal.gameObject.SetActive(true);
				mo_ColliderNormalTrigger.gameObject.SetActive(true);
				mo_ColliderSlide.gameObject.SetActive(false);
				mo_ColliderSlideTrigger.gameObject.SetActive(false);
			break;
			case eColliderType.ke_Slide:
				Collider = mo_ColliderSlide;
				mo_ColliderNormal.gameObject.SetActive(false);
				mo_ColliderNormalTrigger.gameObject.SetActive(false);
				mo_ColliderSlide.gameObject.SetActive(true);
				mo_ColliderSlideTrigger.gameObject.SetActive(true);
			break;
			case eColliderType.ke_Ride:
				Collider = mo_ColliderNormal;
				mo_ColliderNormal.gameObject.SetActive(false);
				mo_ColliderNormalTrigger.gameObject.SetActive(true);
				mo_ColliderSlide.gameObject.SetActive(false);
				mo_ColliderSlideTrigger.gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Only the two solid hitboxes are told to ignore the collider, or to collide with it again. The
	/// triggers keep reporting overlaps with it.
	/// </summary>
	public void IgnoreCollisionWith( Collider ao_Collider, bool ab_Ignore )
	{
		mo_ColliderNormal.IgnoreCollider( ao_Collider, ab_Ignore );
		mo_ColliderSlide.IgnoreCollider( ao_Collider, ab_Ignore );
	}
	
	public void ResetModelRotation()
	{
	}	
	
	/// <summary>
	/// Created in Awake and updated in FixedUpdate before the pause check, so it advances even
	/// while the game is paused.
	/// </summary>
	private CustomMessageManager mo_CustomMessageManagerFixed;

	/// <summary>
	/// Pounce forces are read-only here; this class only exposes them.
	/// </summary>
	private float mf_PounceForceForward = 8.5f;
	public float pf_PounceForceForward { get { return mf_PounceForceForward; } }
	private float mf_PounceForceUp = 15f;
	public float pf_PounceForceUp { get { return mf_PounceForceUp; } }
	
	/// <summary>
	/// Refreshed each physics step by UpdateIsGrounded, so it reads false until the first
	/// FixedUpdate.
	/// </summary>
	private bool mb_IsGrounded = false;
	public bool IsGrounded()
	{
		return mb_IsGrounded;
	}
	
	// ***********************************************************************
	// Animator
	// ***********************************************************************
	
	private Animator mo_Animator = null;
	public Animator po_Animator { get { return mo_Animator; } set { mo_Animator = value; } }
	
	// ***********************************************************************
	// Sound
	// ***********************************************************************
	
	[SerializeField]
	private SoundBank mo_SoundBankPrefab = null;
	private SoundBank mo_SoundBank = null;
	public SoundBank po_SoundBankPrefab { get { return mo_SoundBankPrefab; } }
	public SoundBank po_SoundBank { get { return mo_SoundBank; } private set { mo_SoundBank = value; } }
	
	[SerializeField]
	private SoundBank mo_VOSoundBankPrefab = null;
	private SoundBank mo_VOSoundBank = null;
	public SoundBank po_VOSoundBankPrefab { get { return mo_VOSoundBankPrefab; } }
	public SoundBank po_VOSoundBank { get { return mo_VOSoundBank; } private set { mo_VOSoundBank = value; } }
	
	[SerializeField]
	private AudioSample mo_RunSample = null;
	public AudioSample po_RunSample { get { return mo_RunSample; } private set { mo_RunSample = value; } }
	
	// ***********************************************************************
	// Movement
	// ***********************************************************************

	[SerializeField]
	private int mi_NumTimesRideBelnono = 0;

	/// <summary>
	/// GetAcceleration reads RunSpeed divided by TopSpeed; with these defaults the ratio is 7.5 /
	/// 20 = 0.375.
	/// </summary>
	private float mf_RunSpeed = 7.5f;
	private float mf_TopSpeed = 20f;
	
	private Rigidbody mo_RigidBody;
	private SplineFollowerPhysic mo_SplineFollowerPhysic;

	public int pi_NumTimesRideBelnono { get { return mi_NumTimesRideBelnono; } set { mi_NumTimesRideBelnono = value; } }

	public virtual float RunSpeed { get { return mf_RunSpeed; } set { mf_RunSpeed = value; } }
	public virtual float TopSpeed { get { return mf_TopSpeed; } set { mf_TopSpeed = value; } }
	
	public Rigidbody po_RigidBody { get { return mo_RigidBody; } set { mo_RigidBody = value; } }
	
	/// <summary>
	/// Built at field initialization so it already exists when Awake hands it to
	/// SplineFollowerPhysic.
	/// </summary>
	private SplineFollowerData mo_SplineFollowerData = new SplineFollowerData();
	public SplineFollowerData po_SplineFollowerData { get { return mo_SplineFollowerData; } }
	public SplineFollowerPhysic SplineFollowerPhysic { get { return mo_SplineFollowerPhysic; } }
	
	[SerializeField]
	private TransformDictionary mo_ParticleSnapPoints = null;
	public TransformDictionary po_ParticleSnapPoints { get { return mo_ParticleSnapPoints; } }

	[SerializeField]
	private Vector3 mv3_CameraTargetOffset;
	public Vector3 CameraTargetOffset { get { return mv3_CameraTargetOffset; } }

	private Collector _collector = null;
	public Collector CachedCollector
	{
		get { return _collector; }
		private set { _collector = value; }
	}

	[SerializeField]
	private float _modelScaling = 1.0f;
	public float ModelScaling
	{
		get { return this._modelScaling; }
	}

	// ***********************************************************************
	// MONOBEHAVIOR
	// ***********************************************************************

	// ***********************************************************************
	// Awake()
	// ***********************************************************************
	protected override void Awake()
	{
		base.Awake();

		// A new Collector component is added on each Awake; Reset later resets it through
		// CachedCollector.
		this.CachedCollector = this.gameObject.AddComponent<Collector>();
		
		mo_SplineFollowerPhysic = new SplineFollowerPhysic( this, mo_SplineFollowerData );
		
		mo_RigidBody = GetComponent<Rigidbody>();
		DebugTools.Assert( mo_RigidBody != null, "Belnono " + DebugTools.GetHierarchy( gameObject ) + " has no mo_RigidBody\n" );

		DebugTools.Assert( mo_ColliderNormal != null, "ChaseBelnonoMC " + DebugTools.GetHierarchy( gameObject ) + " has no mo_ColliderNormal\n" );
		DebugTools.Assert( mo_ColliderSlide != null, "ChaseBelnonoMC " + DebugTools.GetHierarchy( gameObject ) + " has no mo_ColliderSlide\n" );
		
		// Both trigger handlers send their Belnono-contact event through this receiver, so it must
		// be present.
		mo_EventReceiver = GetComponent<Sellaria_EventReceiver>();
		DebugTools.Assert( mo_EventReceiver != null, "ChaseBelnonoMC " + DebugTools.GetHierarchy( gameObject ) + " has no mo_EventReceiver\n" );
					
		// Order of preference: an Animator already under this object, then a synchronous prefab
		// instance, then an asynchronous bundle load whose callback finishes setup. Awake does not
		// call OnAnimatorSet for an existing child Animator, and without prefab or bundle no model
		// is set up.
		mo_Animator = GetComponentInChildren<Animator>();
		if ( mo_Animator == null )
		{
			if ( mo_ModelAndAnimatorPrefab != null )
			{
				mo_Animator = Tools.CreateAndAttachToObject<Animator>( mo_ModelAndAnimatorPrefab, transform );
				OnAnimatorSet();
			}
			else if ( string.IsNullOrEmpty(mo_ModelBundle) == false )
			{
				UnityService<BundleDownloadManager>.Instance.LoadBundle( mo_ModelBundle, false, OnModelDownloaded, null, null );
			}
			
		}
		
		pi_NumTimesRideBelnono = 0;

		// Created last in Awake; FixedUpdate relies on it being non-null.
		mo_CustomMessageManagerFixed = new CustomMessageManager();
	}
	
	// ***********************************************************************
	// Start()
	// ***********************************************************************
	protected override void Start()
	{
		base.Start();
		
		// Start begins in normal mode, so the slide pair is inactive until SetColliderType changes
		// it.
		SetColliderType( eColliderType.ke_Normal );
		
		// Each of the four colliders ignores the other three, so the character's own solids and
		// triggers never collide with or trigger each other in any mode.
		mo_ColliderNormal.IgnoreCollider( mo_ColliderNormalTrigger );
		mo_ColliderNormal.IgnoreCollider( mo_ColliderSlide );
		mo_ColliderNormal.IgnoreCollider( mo_ColliderSlideTrigger );
		mo_ColliderNormalTrigger.IgnoreCollider( mo_ColliderNormal );
		mo_ColliderNormalTrigger.IgnoreCollider( mo_ColliderSlide );
		mo_ColliderNormalTrigger.IgnoreCollider( mo_ColliderSlideTrigger );
		mo_ColliderSlide.IgnoreCollider( mo_ColliderNormal );
		mo_ColliderSlide.IgnoreCollider( mo_ColliderNormalTrigger );
		mo_ColliderSlide.IgnoreCollider( mo_ColliderSlideTrigger );
		mo_ColliderSlideTrigger.IgnoreCollider( mo_ColliderNormal );
		mo_ColliderSlideTrigger.IgnoreCollider( mo_ColliderNormalTrigger );
		mo_ColliderSlideTrigger.IgnoreCollider( mo_ColliderSlide );
	}
	
	public float GetAcceleration()
	{
		var lo_AccelerationValues = AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.AccelerationValues;
		// The index starts at 1 so that index - 1 is always valid, which means the table needs at
		// least two entries.
		int li_AccelerationIndex = 1;
		// Advances while the speed ratio exceeds the entry's Speed, stopping at the last entry.
		// With Speeds 0, 0.25, 0.5, 1 and ratio 0.375 it stops at index 2. With a ratio above
		// every entry it stops at the last one, and the clamp then returns the last Acceleration.
		for ( ; RunSpeed / TopSpeed > lo_AccelerationValues[li_AccelerationIndex].Speed && li_AccelerationIndex < lo_AccelerationValues.Length-1; ++li_AccelerationIndex );
		
		// The percent is how far the speed ratio sits between the two bracketing entries, clamped
		// to that span, so a ratio at the lower entry yields the lower entry's Acceleration. For
		// example, entries (0.25, 4) and (0.5, 2) with RunSpeed 7.5 and TopSpeed 20 give a ratio
		// of 0.375 and a percent of 0.5, which lerps at 0.5 between 4 and 2.
		float lf_Percent = Tools.ToClampedPercent( RunSpeed/TopSpeed, lo_AccelerationValues[li_AccelerationIndex-1].Speed, lo_AccelerationValues[li_AccelerationIndex].Speed );
		return Tools.PercentToRange(lf_Percent, lo_AccelerationValues[li_AccelerationIndex-1].Acceleration, lo_AccelerationValues[li_AccelerationIndex].Acceleration);
	}
	
	public void SetKinematic(bool ab_IsKinematic)
	{
		// po_RigidBody is the component fetched in Awake; this throws if none was found.
		po_RigidBody.isKinematic = ab_IsKinematic;
	}	
	
	/// <summary>
	/// Reparents the shadow to either the in-game or the end-game snap point, then places it by
	/// quality mode. In high-res mode ShadowPointDown then sets the position again from the new
	/// snap point plus the height, giving the same result as the offset just applied.
	/// </summary>
	public void SnapShadow(bool ab_End)
	{
		string sTransformName = ab_End == false ? psz_ShadowSnapPointTransformName : psz_EndGameShadowSnapPointTransformName;
		mo_ShadowSnapPointTransform = po_Animator.transform.Find( sTransformName );
		DebugTools.Assert( mo_ShadowSnapPointTransform != null, "ChaseBelnonoMC " + DebugTools.GetHierarchy( gameObject ) + " has no msz_ShadowSnapPointTransformName Transform named \"" + sTransformName + "\"\n" );

		Tools.AttachObjectToTarget( mo_ShadowObject.transform, mo_ShadowSnapPointTransform );		
	
		if (QualityManager.Instance.UseHighResShadow)
		{
			mo_ShadowObject.transform.position += pf_ShadowProjectorHeight * Vector3.up;
		}
		else
		{
			PutShadowOnGround();
		}

		ShadowPointDown();
	}
	
	public void Reset()
	{
		// Only the ride count and the collector are reset; collider mode, shadow and events keep
		// their state.
		pi_NumTimesRideBelnono = 0;
		CachedCollector.Reset();
	}
	
	// ***********************************************************************
	// FixedUpdate()
	// ***********************************************************************
	protected void FixedUpdate()
	{
		// The ground test and message manager run before the pause check, so both keep updating
		// while paused.
		UpdateIsGrounded();
		
		mo_CustomMessageManagerFixed.Update();
		
		if ( GameFlowManager.IsPaused() )
		{
			return;
		}
	}

	// ***********************************************************************
	// LateUpdate()
	// ***********************************************************************
	protected void LateUpdate()
	{
		// The pause check comes first, so input events and low-res shadow placement are skipped
		// while paused.
		if ( GameFlowManager.IsPaused() )
		{
			return;
		}

		mo_EventHandler.ReceiveEvents();

		if (!QualityManager.Instance.UseHighResShadow)
		{
			// In low-res mode the shadow is pinned every frame under the snap point at a fixed
			// world height. ShadowPointUp and ShadowPointDown therefore only rotate it.
			PutShadowOnGround();
		}
	}
	
	private void OnModelDownloaded( BundleInfo bundleInfo, object customData )
	{
		// The bundle asset is instantiated and its Animator is parented under this object before
		// the bundle is unloaded with false. OnAnimatorSet then finishes setup just as the prefab
		// path does.
		GameObject modelGameObject = UnityEngine.Object.Instantiate( bundleInfo.Asset ) as GameObject;
		mo_Animator = modelGameObject.GetComponent<Animator>();
		Tools.AttachObjectToTarget( mo_Animator.transform, transform );
		bundleInfo.UnloadBundle( false );

		OnAnimatorSet();
	}

	private void OnAnimatorSet()
	{
		// Guards against a model with no Animator on its root, which would leave the follower,
		// sound banks and shadow uncreated.
		if (mo_Animator == null)
		{
			return;
		}
		
		// The follower sits on the model's object and tracks po_RigidBody, so the visible model
		// follows the physics body.
		po_RigidBodyFollower = po_Animator.gameObject.AddComponent<RigidBodyFollower>();
		po_RigidBodyFollower.RigidBodyToFollow = po_RigidBody;
	    
		DebugTools.Assert(po_SoundBankPrefab != null, " " + DebugTools.GetHierarchy(gameObject) + " has no po_SoundBankPrefab\n");
		po_SoundBank = Tools.CreateAndAttachToObject<SoundBank>(po_SoundBankPrefab, transform);

		DebugTools.Assert(po_VOSoundBankPrefab != null, " " + DebugTools.GetHierarchy(gameObject) + " has no po_VOSoundBankPrefab\n");
		po_VOSoundBank = Tools.CreateAndAttachToObject<SoundBank>(po_VOSoundBankPrefab, transform);

		// Asserted in both quality modes, even though the low-res branch instantiates
		// po_LowresShadowPrefab instead.
		DebugTools.Assert( po_ShadowPrefab != null, "ChaseBelnonoMC " + DebugTools.GetHierarchy( gameObject ) + " has no po_ShadowPrefab\n" );

		mo_ShadowSnapPointTransform = po_Animator.transform.Find( psz_ShadowSnapPointTransformName );
		DebugTools.Assert( mo_ShadowSnapPointTransform != null, "ChaseBelnonoMC " + DebugTools.GetHierarchy( gameObject ) + " has no msz_ShadowSnapPointTransformName Transform named \"" + psz_ShadowSnapPointTransformName + "\"\n" );

		if (QualityManager.Instance.UseHighResShadow)
		{
			mo_ShadowObject = Tools.CreateAndAttachToObject( po_ShadowPrefab, mo_ShadowSnapPointTransform );
			mo_ShadowObject.transform.position += pf_ShadowProjectorHeight * Vector3.up;


			// The end-game snap point is looked up here only to assert that it exists, so that a
			// later SnapShadow(true) can find it.
			Transform endGameSnapPoint = po_Animator.transform.Find( psz_EndGameShadowSnapPointTransformName );
			DebugTools.Assert( endGameSnapPoint != null, "ChaseBelnonoMC " + DebugTools.GetHierarchy( gameObject ) + " has no msz_EndGameShadowSnapPointTransformName Transform named \"" + psz_EndGameShadowSnapPointTransformName + "\"\n" );
		}
		else
		{
			mo_ShadowObject = Tools.CreateAndAttachToObject(po_LowresShadowPrefab, mo_ShadowSnapPointTransform);
			mo_ShadowObject.transform.position += pf_ShadowProjectorHeight * Vector3.up;


			Transform endGameSnapPoint = po_Animator.transform.Find(psz_EndGameShadowSnapPointTransformName);
			DebugTools.Assert(endGameSnapPoint != null, "ChaseBelnonoMC " + DebugTools.GetHierarchy(gameObject) + " has no msz_EndGameShadowSnapPointTransformName Transform named \"" + psz_EndGameShadowSnapPointTransformName + "\"\n");

		}
		mo_ShadowTransform = mo_ShadowObject.transform;
		    
		// Particle snap points are moved under the follower so effects attached to them move with
		// the model.
		po_ParticleSnapPoints.transform.parent = po_RigidBodyFollower.transform;

		po_Animator.transform.localScale = new Vector3(this._modelScaling, this._modelScaling, this._modelScaling);
	}
	
	// ***********************************************************************
	// UpdateIsGrounded()
	// ***********************************************************************
	public void UpdateIsGrounded()
	{
		// The test sphere is centred GroundTestOverlapSphereDepth below the character's position,
		// for example 0.2 below a y of 1.0 gives 0.8. It uses GroundTestSphereRadius and the mask
		// of the current Collider property.
		Vector3 lo_TestPosition = GetPosition();
		lo_TestPosition.y -= AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.GroundTestOverlapSphereDepth;
		Collider[] lo_Colliders = Physics.OverlapSphere( lo_TestPosition, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.GroundTestSphereRadius, Collider.CollisionMask );
		foreach ( Collider lo_HitCollider in lo_Colliders )
		{
			// Triggers and the character's own two solid colliders are skipped; the first other
			// solid collider found sets grounded and ends the scan.
			if ( !lo_HitCollider.isTrigger )
			{
				if ( lo_HitCollider != mo_ColliderNormal.GetCollider() && lo_HitCollider != mo_ColliderSlide.GetCollider() )
				{
					mb_IsGrounded = true;
					return;
				}
			}
		}
		mb_IsGrounded = false;
	}

	// ***********************************************************************
	// Events
	// ***********************************************************************

	public bool IsLockedInput
	{
		// Stored and exposed here but not read anywhere in this class.
		get { return this._isLockedInput; }
		set { this._isLockedInput = value; }
	}

	private bool _isLockedInput = false;

	/// <summary>
	/// Input events queued through SendEvent and processed in LateUpdate by ReceiveEvents.
	/// </summary>
	public enum eEvents
	{
		ke_ScreenTapped = 0
		,ke_ScreenTappedRight
		,ke_ScreenTappedLeft
		,ke_BelnonoTapped
		,ke_UpperThirdOfScreenTapped
		,ke_Count
	}
	
	private EventHandler<eEvents> mo_EventHandler = new EventHandler<eEvents>();
	
	public void SendEvent( eEvents ae_event )
	{
		mo_EventHandler.SendEvent( ae_event );
	}

	public bool CheckEvent( eEvents ae_event )
	{
		return mo_EventHandler.CheckEvent( ae_event );
	}
	
	private Sellaria_EventReceiver mo_EventReceiver = null;
	
	public Sellaria_EventReceiver po_EventReceiver { get { return mo_EventReceiver; } set { mo_EventReceiver = value; } }
	
	/// <summary>
	/// This fires every physics step while the overlap lasts, so the Belnono event and the pickup
	/// events can repeat for as long as the contact continues.
	/// </summary>
	public override void HandleOnTriggerStay( Collider thisCollider, Collider otherCollider )
	{
		// Only the two trigger colliders are checked; contacts on the solid colliders are ignored
		// here.
		if ( thisCollider == mo_ColliderNormalTrigger.GetCollider() || thisCollider == mo_ColliderSlideTrigger.GetCollider() )
		{
			Belnono lo_OtherBelnono = Sellaria_Collider.GetComponentFromCollider<Belnono>( otherCollider );
			if ( lo_OtherBelnono != null )
			{
				mo_EventReceiver.SendEvent<ChaseBelnonoMCEventList.eEvents>(ChaseBelnonoMCEventList.eEvents.ke_CollisionWithBelnono);
			}
			
			Collectable lo_Collectable = Sellaria_Collider.GetComponentFromCollider<Collectable>( otherCollider );
			if ( lo_Collectable != null )
			{
				// An exact type comparison, so an object of a subclass of Coin is reported through
				// OnHitCollectable, not OnHitCoin.
				if ( lo_Collectable.GetType() == typeof(Coin) )
				{
					if ( OnHitCoin != null )
                        OnHitCoin(lo_Collectable as Coin);
				}
				else
				{
					if ( OnHitCollectable != null )
                        OnHitCollectable(lo_Collectable);
				}
			}
		}
	}
	
	/// <summary>
	/// On enter, only the Belnono touch is reported. Pickups are handled in HandleOnTriggerStay.
	/// </summary>
	public override void HandleOnTriggerEnter( Collider thisCollider, Collider otherCollider )
	{
		if ( thisCollider == mo_ColliderNormalTrigger.GetCollider() || thisCollider == mo_ColliderSlideTrigger.GetCollider() )
		{
			Belnono lo_OtherBelnono = Sellaria_Collider.GetComponentFromCollider<Belnono>( otherCollider );
			if ( lo_OtherBelnono != null )
			{
				mo_EventReceiver.SendEvent<ChaseBelnonoMCEventList.eEvents>(ChaseBelnonoMCEventList.eEvents.ke_CollisionWithBelnono);
			}
		}
	}

	// ***********************************************************************
	// ShadowPointUp()
	// ***********************************************************************
	public void ShadowPointUp()
	{
		// A 180-degree turn about z flips the projector to face up. In high-res mode it is moved
		// to the snap point minus the height, for example a snap at y 2 with height 0.5 gives y
		// 1.5.
		if (QualityManager.Instance.UseHighResShadow)
		{
			mo_ShadowProjectorRotation.eulerAngles = new Vector3( 0f, 0f, 180f );
			mo_ShadowTransform.rotation = mo_ShadowProjectorRotation;
			mo_ShadowTransform.position = mo_ShadowSnapPointTransform.position;
			mo_ShadowTransform.position -= pf_ShadowProjectorHeight * Vector3.up;
		}
		else
		{
			mo_ShadowProjectorRotation.eulerAngles = new Vector3( 0f, 0f, 180f );
			mo_ShadowTransform.rotation = mo_ShadowProjectorRotation;
		}
	}

	// ***********************************************************************
	// ShadowPointDown()
	// ***********************************************************************
	public void ShadowPointDown()
	{
		// A zero rotation faces the projector down. In high-res mode it is placed at the snap
		// point plus the height, for example snap y 2 and height 0.5 give y 2.5.
		if (QualityManager.Instance.UseHighResShadow)
		{
			mo_ShadowProjectorRotation.eulerAngles = new Vector3( 0f, 0f, 0f );
			mo_ShadowTransform.rotation = mo_ShadowProjectorRotation;
			mo_ShadowTransform.position = mo_ShadowSnapPointTransform.position;
			mo_ShadowTransform.position += pf_ShadowProjectorHeight * Vector3.up;
		}
		else
		{
			mo_ShadowProjectorRotation.eulerAngles = new Vector3( 0f, 0f, 0f );
			mo_ShadowTransform.rotation = mo_ShadowProjectorRotation;
		}
	}

	// ***********************************************************************
	// SetShadowActive()
	// ***********************************************************************
	public void SetShadowActive( bool ab_Active )
	{
		// Needs the shadow object from OnAnimatorSet; until then it is null.
		mo_ShadowObject.gameObject.SetActive( ab_Active );
	}
	
	private void PutShadowOnGround()
	{
		// Keeps the snap point's x and z and replaces y with the low-res height; a snap at (3, 5,
		// 10) with height 0.1 puts the shadow at (3, 0.1, 10).
		Vector3 position = mo_ShadowSnapPointTransform.position;
		position.y = pf_LowresShadowProjectorHeight;
		mo_ShadowTransform.position = position;
	}
}
