/*
 * Unity component for the runner character in the toxicity challenge. Awake builds the
 * spline-follower physics, collector, collision mask, active capsule and sound banks, and gets a
 * model either from a prefab at once or from a bundle later. OnAnimatorSet then attaches the
 * rigidbody follower, hidden urchin objects and the shadow to that model. FixedUpdate refreshes
 * IsGrounded with a sphere probe under the active capsule, and LateUpdate lets the event handler
 * receive events unless the game is paused. GetAcceleration interpolates an acceleration from a
 * speed-ratio table.
 */
using System;
using UnityEngine;


public class ToxicityChallengeMC : Sellaria_GameObject
{
	public const float kStopMovementDistance = 1.0f;
	public const float kFollowNodeDistance = 0.5f;
	public const float kFollowNodeDistanceJump = 1.0f;
	public const float kNearestPositionAddDistance = 2.0f;
	/// <summary>
	/// Vertical gap between the bottom of the active capsule and the centre of the grounding probe
	/// sphere.
	/// </summary>
	public const float kGroundTestOverlapSphereDepth = 0.01f;

	static public AccelerationValues[] sAccelerationValues = new AccelerationValues[] {
		new AccelerationValues (0.0f, 20.0f),
		new AccelerationValues (15.0f, 10.0f),
		new AccelerationValues (20.0f, 3.5f),
		new AccelerationValues (25.0f, 1.5f),
		new AccelerationValues (30.0f, 0.0f)
	};

	const float _kJumpRunSpeedBonus = 0.0f;
	const float _kJumpForceUp = 17.0f;
	const float _kSlideRunSpeedBonus = 0.0f;

	/// <summary>
	/// Sent and checked through mo_EventHandler; the first three ids take 0 to 2, and Count equals
	/// 3.
	/// </summary>
	public enum eEvents
	{
		SaveMe,
		DeclineSaveMe,
		HackFail,
		
		Count,

		// Transition ids for the control's ExecuteTransitions masks: single bits, kept clear of the event ids above.
		StartRun = 1 << 3,
		RequestingNextLane = 1 << 4,
		Jump = 1 << 5,
		Slide = 1 << 6,
		PickUpCoin = 1 << 7,
		PickUpPowerup = 1 << 8,
		Hurt = 1 << 9,
		HitUrchin = 1 << 10,
		writhe = 1 << 11
	}

	/// <summary>
	/// Kept in mo_StatusFlags; Reset clears every one of them.
	/// </summary>
	public enum eStatusFlags
	{
		Win,
		DoneBreaking,
		FailByClock,

		Count
	}

	/// <summary>
	/// Picks which capsule SetColliderType activates and hands to the collision mask and the
	/// grounding probe.
	/// </summary>
	public enum ColliderType
	{
		Normal,
		Slide
	}

	[SerializeField]	private SoundBank				mo_SoundBankPrefab;
						private SoundBank				mo_SoundBank;
	[SerializeField]	private SoundBank				mo_VOSoundBankPrefab;
						private SoundBank				mo_VOSoundBank;
	[SerializeField]	private AudioSample				mo_RunSample;
	[SerializeField]	private AudioSample				mo_LimbRunSample;
	[SerializeField]	private AudioSample				mo_LimbWalkSample;
	public				AudioSample						po_RunSample { get { return mo_RunSample; }		private set { mo_RunSample = value; } }
	public				AudioSample						po_LimbRunSample { get { return mo_LimbRunSample; }		private set { mo_LimbRunSample = value; } }
	public				AudioSample						po_LimbWalkSample { get { return mo_LimbWalkSample; }		private set { mo_LimbWalkSample = value; } }
				
	public				SoundBank						po_SoundBankPrefab		{ get { return mo_SoundBankPrefab; } }
	public				SoundBank						po_SoundBank			{ get { return mo_SoundBank; }			private set { mo_SoundBank = value; } }
	
	public				SoundBank						po_VOSoundBankPrefab	{ get { return mo_VOSoundBankPrefab; } }
	public				SoundBank						po_VOSoundBank			{ get { return mo_VOSoundBank; }		private set { mo_VOSoundBank = value; } }

	[SerializeField]	private	float					_modelScaling = 1.0f;
	public				float							ModelScaling { get { return _modelScaling; } }

	public UnityEngine.Animator ModelAndAnimatorPrefab;
	public string ModelBundle;
	public UnityEngine.Animator Animator
	{
		get;
		private set;
	}

	public Rigidbody RigidBody
	{
		get;
		private set;
	}

	private Collector _collector;
	public Collector CachedCollector
	{
		get{ return _collector; }
		private set { _collector = value; }
	}

	[Serializable]
	public class UrchinAttachPoint
	{
		public string ObjectName;
		public Vector3 Offset;
	}
	public CapsuleCollider ColliderNormal = null;
	public CapsuleCollider ColliderSlide = null;
	public TCUrchinOnMC TCUrchinOnMCPrefab;
	public ToxicityChallengeMC.UrchinAttachPoint[] UrchinAnchors;
	public  Camera FailCam;
	public  Transform FailCamPivot;
	public  Camera WinCam;
	public  Transform WinCamPivot;
	public		TCUrchinOnMC[]					Urchins;
	private     ColliderType _colliderType = ColliderType.Normal;
	private     CollisionMask _collisionMask;
	
				/// <summary>
				/// Replaced in Awake before SplineFollowerPhysic is built, so the physic object and
				/// this property share the same instance.
				/// </summary>
				SplineFollowerData		 		_splineFollowerData = new SplineFollowerData();
	public		SplineFollowerData				SplineFollowerData					{ get { return _splineFollowerData; } }
	public		SplineFollowerPhysic			SplineFollowerPhysic				{ get; private set;}
				
	[SerializeField]	private		TransformDictionary mo_ParticleSnapPoints;
	public				TransformDictionary			po_ParticleSnapPoints		{ get { return mo_ParticleSnapPoints; } }
	
	RigidBodyFollower mo_RigidBodyFollower;
	public RigidBodyFollower po_RigidBodyFollower
	{
		get { return mo_RigidBodyFollower; }
		private set { mo_RigidBodyFollower = value; }
	}
	
	//shadow
	[SerializeField]	private		GameObject				mo_ShadowPrefab;
	public				GameObject				po_ShadowPrefab				{ get { return mo_ShadowPrefab; } }

	[SerializeField]	private	float						mf_ShadowProjectorHeight;
	public				float						pf_ShadowProjectorHeight	{ get { return mf_ShadowProjectorHeight; } }

	[SerializeField]	private	string						msz_ShadowSnapPointTransformName;
	public				string						psz_ShadowSnapPointTransformName	{ get { return msz_ShadowSnapPointTransformName; } }
	
	private				GameObject					mo_ShadowObject;
	private				Transform					mo_ShadowSnapPointTransform;

	public				Sellaria_EventReceiver				EventReceiver
	{
		get;
		private set;
	}

	public float RunSpeed
	{
		get;
		set;
	}
	public float TopSpeed
	{
		get;
		set;
	}
	public float TargetRunSpeed
	{
		get;
		set;
	}
	public float JumpRunSpeedBonus
	{
		get{ return _kJumpRunSpeedBonus; }
	}
	public float JumpForceUp
	{
		get{ return _kJumpForceUp; }
	}
	public float SlideRunSpeedBonus
	{
		get{ return _kSlideRunSpeedBonus; }
	}

	public bool IsGrounded
	{
		get;
		private set;
	}
	public CapsuleCollider Collider
	{
		get;
		set;
	}
	public int CollisionMask
	{
		get { return _collisionMask.Mask; }
	}
	int _currentNumUrchins = 0;
	public int CurrentNumUrchins
	{
		get { return _currentNumUrchins; }
		set { _currentNumUrchins = value; }
	}

	private EventHandler<eEvents>		mo_EventHandler		= new EventHandler<eEvents>();
	private Flags<eStatusFlags>			mo_StatusFlags		= new Flags<eStatusFlags>();
	public	Flags<eStatusFlags>			StatusFlags	{ get { return mo_StatusFlags; } }
	
	private Sellaria_EventReceiver mo_EventReceiver;
	public  Sellaria_EventReceiver po_EventReceiver
	{
		get { return mo_EventReceiver; }
		set { mo_EventReceiver = value; }
	}
	
	protected override void	Awake()
	{
		base.Awake();
		// Must come before the next line, which passes this instance to the physic object.
		_splineFollowerData = new SplineFollowerData();
		SplineFollowerPhysic = new SplineFollowerPhysic(this, SplineFollowerData);
		CachedCollector = gameObject.AddComponent<Collector>();

		this.EventReceiver	= this.GetComponent<Sellaria_EventReceiver>();
		
		DebugTools.Assert(EventReceiver != null, string.Format("ToxicityChallengeMCControl {0} has no mo_EventReceiver\n", DebugTools.GetHierarchy(gameObject)));
		
		DebugTools.Assert(ColliderNormal != null, string.Format("ToxicityChallengeMC {0} has no mo_ColliderNormal\n", DebugTools.GetHierarchy(gameObject)));
		DebugTools.Assert(ColliderSlide != null, string.Format("ToxicityChallengeMC {0} has no mo_ColliderSlide\n", DebugTools.GetHierarchy(gameObject)));
		// SetColliderType writes the active collider into this mask, so the mask is created first.
		_collisionMask = new CollisionMask(ColliderNormal);
		
		SetColliderType(ColliderType.Normal);
		
		this.RigidBody = this.GetComponent<Rigidbody>();
		DebugTools.Assert(this.RigidBody != null, string.Format("Belnono {0} has no mo_RigidBody\n", DebugTools.GetHierarchy(gameObject)));
		
		// A model found under the object is kept and OnAnimatorSet is not called for it here. A
		// prefab is built at once and set up right away. A bundle is loaded asynchronously, so
		// Animator stays null until OnModelDownloaded runs. With none of these, OnAnimatorSet
		// never runs and Urchins, the shadow and po_RigidBodyFollower stay unset.
		this.Animator = this.GetComponentInChildren<Animator>();
		if(this.Animator == null)
		{
			if(ModelAndAnimatorPrefab != null)
			{
				this.Animator = Tools.CreateAndAttachToObject<Animator>(ModelAndAnimatorPrefab, transform);

				OnAnimatorSet();
			}
			else if(!string.IsNullOrEmpty(ModelBundle))
			{
				UnityService<BundleDownloadManager>.Instance.LoadBundle(ModelBundle, false, OnModelDownloaded, null, null);
			}
		}
		
		DebugTools.Assert(po_SoundBankPrefab != null, string.Format(" {0} has no po_SoundBankPrefab\n", DebugTools.GetHierarchy(gameObject)));
		po_SoundBank = Tools.CreateAndAttachToObject<SoundBank> (po_SoundBankPrefab, transform);
		
		DebugTools.Assert(po_VOSoundBankPrefab != null, string.Format(" {0} has no po_VOSoundBankPrefab\n", DebugTools.GetHierarchy(gameObject)));
		po_VOSoundBank = Tools.CreateAndAttachToObject<SoundBank> (po_VOSoundBankPrefab, transform);
	}

	/// <summary>
	/// Only the status flags are cleared; run speed, urchin count and collider type keep their
	/// values.
	/// </summary>
	public void Reset()
	{
		mo_StatusFlags.ClearAllFlags();
	}
	
	/// <summary>
	/// Grounding is probed on the physics step, so IsGrounded reflects the last FixedUpdate.
	/// </summary>
	void FixedUpdate()
	{
		UpdateIsGrounded();
	}
	
	void LateUpdate()
	{
		// While paused the handler's ReceiveEvents is not called at all this frame.
		if(GameFlowManager.IsPaused() == true)
		{
			return;
		}
		
		this.mo_EventHandler.ReceiveEvents();
	}

	/// <summary>
	/// RunSpeed is divided by TopSpeed and the ratio is looked up in the loaded table, which needs
	/// at least two entries. The loop stops at the first entry from index 1 whose Speed is not
	/// below the ratio, or at the last entry. For speeds 0, 0.5, 0.75, 1 and a ratio of 0.6, index
	/// 1 fails (0.6 &gt; 0.5), index 2 stops it, and the bracket is 0.5 to 0.75.
	/// </summary>
	public float GetAcceleration()
	{
		AccelerationValues[] accelerationValues = AssetBundleJSONDataLoader<ToxicityGameManager_Data>.Instance.AccelerationValues;

		int index = 1;
		while (this.RunSpeed / this.TopSpeed > accelerationValues[index].Speed && index < accelerationValues.Length-1)
			index++;
		float percent = Tools.ToClampedPercent(this.RunSpeed / this.TopSpeed, accelerationValues[index-1].Speed, accelerationValues[index].Speed); 
		// The percent is passed with the bracket's lower acceleration first, so a ratio at the
		// lower entry yields its acceleration. With the static table and a ratio of 0.625
		// (halfway between 0.5 and 0.75), percent is 0.5 and the result falls between 10 and 3.5.
		return Tools.PercentToRange ( percent , accelerationValues[index-1].Acceleration, accelerationValues[index].Acceleration);	
	}	
	
	/// <summary>
	/// The new capsule is activated before the old one is deactivated. Collider and the mask are
	/// both updated, so the grounding probe follows the current capsule's center and radius. Any
	/// value outside the two cases leaves Collider unchanged.
	/// </summary>
	public void SetColliderType(ColliderType colliderType)
	{
		this._colliderType = colliderType;
		switch (this._colliderType)
		{
		case ColliderType.Normal:
			this.ColliderNormal.gameObject.SetActive(true);
			this.Collider = this.ColliderNormal;
			this.ColliderSlide.gameObject.SetActive(false);
			break;
		case ColliderType.Slide:
			this.ColliderSlide.gameObject.SetActive(true);
			this.Collider = this.ColliderSlide;
			this.ColliderNormal.gameObject.SetActive(false);
			break;
		}
		this._collisionMask.Collider = this.Collider;
	}

	/// <summary>
	/// The asset is instantiated and parented before the bundle is unloaded, then set up the same
	/// way as a prefab model.
	/// </summary>
	void OnModelDownloaded(BundleInfo bundleInfo, object customData)
	{
		GameObject model = UnityEngine.Object.Instantiate(bundleInfo.Asset) as GameObject;
		this.Animator = model.GetComponent<Animator>();

		Tools.AttachObjectToTarget(this.Animator.transform, transform);

		bundleInfo.UnloadBundle(false);

		OnAnimatorSet();
	}

	/// <summary>
	/// Returns early if no Animator exists. It runs once the model is present, whether built from
	/// the prefab or from a bundle.
	/// </summary>
	void OnAnimatorSet()
	{
		if(this.Animator == null)
		{
			return;
		}

		// The follower is put on the model object and given this object's Rigidbody.
		po_RigidBodyFollower = this.Animator.gameObject.AddComponent<RigidBodyFollower>();
		po_RigidBodyFollower.RigidBodyToFollow = RigidBody;

		AnimatorControllerSelector selector = this.Animator.GetComponent<AnimatorControllerSelector>();
		DebugTools.Assert(selector != null, string.Format("{0} has no animatorControllerSelector!\n", DebugTools.GetHierarchy(this.Animator.gameObject)));
		selector.AnimatorController = AnimatorControllerSelector.AnimatorType.Toxicity;

		// One urchin per anchor, parented to the transform found by the anchor's name under the
		// model. The Offset is added to the local position and also stored on the urchin. Each
		// starts hidden, matching CurrentNumUrchins being reset to 0 below.
		Urchins = new TCUrchinOnMC[UrchinAnchors.Length];
		for (int i=0; i<UrchinAnchors.Length; i++)
		{
			Transform backpackAnchor = Animator.transform.Find(UrchinAnchors[i].ObjectName);
			DebugTools.Assert(backpackAnchor != null, string.Format("{0} could not find transform for urchin {1} in {2}\n", DebugTools.GetHierarchy(gameObject), UrchinAnchors[i].ObjectName, DebugTools.GetHierarchy(Animator.gameObject)));
			Urchins[i] = Tools.CreateAndAttachToObject<TCUrchinOnMC>(TCUrchinOnMCPrefab, backpackAnchor);
			Urchins[i].transform.localPosition += UrchinAnchors[i].Offset;
			Urchins[i].mv3_LocalPositionOffset = UrchinAnchors[i].Offset;
			Urchins[i].gameObject.SetActive(false);
		}

		//shadow
		this.mo_ShadowSnapPointTransform = this.Animator.transform.Find(psz_ShadowSnapPointTransformName);
		DebugTools.Assert(this.mo_ShadowSnapPointTransform != null, string.Format("ChaseBelnonoMC {0} has no msz_ShadowSnapPointTransformName Transform named \"{1}\"\n", DebugTools.GetHierarchy(gameObject), psz_ShadowSnapPointTransformName));
		this.mo_ShadowObject = Tools.CreateAndAttachToObject(po_ShadowPrefab, this.mo_ShadowSnapPointTransform);
		// The shadow is raised in world space by pf_ShadowProjectorHeight above the snap point it
		// is attached to.
		this.mo_ShadowObject.transform.position += pf_ShadowProjectorHeight * Vector3.up;

		CurrentNumUrchins = 0;
		RunSpeed = 0;
		// Uniform scale is applied last, after urchins and shadow are already children of the
		// model, so they scale with it.
		this.Animator.transform.localScale = new Vector3(this._modelScaling, this._modelScaling, this._modelScaling);
	}

	/// <summary>
	/// The probe sphere has the capsule's radius and sits just below its bottom sphere.
	/// Collider.center is added to the position directly. With center y 1, radius 0.5 and position
	/// y 0, origin y is 1 - 0.5 - 0.01 = 0.49, so the sphere spans y -0.01 to 0.99. Any non-trigger
	/// hit other than the active capsule counts as ground.
	/// </summary>
	private void UpdateIsGrounded()
	{
		Vector3 origin = this.Collider.center + this.GetPosition();
		origin.y -= this.Collider.radius;
		origin.y -= kGroundTestOverlapSphereDepth;
		Collider[] hitColliders = Physics.OverlapSphere(origin, this.Collider.radius, this.CollisionMask);

		foreach(Collider collider in hitColliders)
		{
			if(!collider.isTrigger && collider != this.Collider)
			{
				this.IsGrounded = true;
				return;
			}
		}

		this.IsGrounded = false;
	}

	/// <summary>
	/// Keeps the Rigidbody and the spline physics switched together.
	/// </summary>
	public void SetKinematic(bool ab_IsKinematic)
	{
		this.RigidBody.isKinematic = ab_IsKinematic;
		this.SplineFollowerPhysic.IsKinematic = ab_IsKinematic;
	}

	/// <summary>
	/// SendEvent and CheckEvent go through the same handler whose ReceiveEvents runs in LateUpdate.
	/// </summary>
	public void SendEvent(eEvents ae_event)
	{
		this.mo_EventHandler.SendEvent(ae_event);
	}
	public bool CheckEvent(eEvents ae_event)
	{
		return this.mo_EventHandler.CheckEvent(ae_event);
	}
}
