using UnityEngine;

/// <summary>
/// The chased monster. BelnonoControl's states move him along his spline; the runner pounces on him
/// through his tap zone and rides him, sitting at CharacterSnapPosition.
/// </summary>
public class Belnono : Sellaria_GameObject
{
	/// <summary>
	/// Bit indices into StatusFlags.
	/// </summary>
	public enum eStatusFlags
	{
		ke_Uncatchable = 0,		///< Belnono cannot be pounced on and bursts away when approached.
		ke_Started,				///< The start countdown is over: Belnono runs.
		ke_EndTransition,		///< The run is ending.
		ke_EndSequence,			///< The end sequence plays.
		ke_Win,					///< The runner won.
		ke_CanPounce,			///< The runner is in reach and may pounce.

		/// <summary>
		/// ke_Count stays last: its value, six, is the number of flags above it.
		/// </summary>
		ke_Count
	}

	[SerializeField] private Animator mo_Animator = null;
	[SerializeField] private GameObject mo_Shadow = null;
	[SerializeField] private GameObject mo_TiredParticles = null;
	[SerializeField] private GameObject[] mto_FX = null;
	[SerializeField] private AudioSample mo_RunSample = null;
	[SerializeField] private SoundBank mo_BelnonoSoundBank = null;
	[SerializeField] private InputControl mo_TapZone = null;
	[SerializeField] private Transform mo_CharacterSnapPosition = null;
	[SerializeField] private Collider mo_Collider = null;
	[SerializeField] private GameObject mo_GrabButton = null;
	[SerializeField] private GameObject mo_Highlight = null;

	public bool IsNeededOffScreen = false;
	public bool IsNeededNearMC = false;

	private Flags<eStatusFlags> mo_StatusFlags = new Flags<eStatusFlags>();
	private SplineFollowerData mo_SplineFollowerData = new SplineFollowerData();
	private SplineFollowerPhysic mo_SplineFollowerPhysic;
	private Sellaria_EventReceiver mo_EventReceiver;
	private float mf_RunSpeed = 0.0f;
	/// <summary>
	/// Starts at ten until something sets TopSpeed.
	/// </summary>
	private float mf_TopSpeed = 10.0f;

	public Flags<eStatusFlags> StatusFlags { get { return mo_StatusFlags; } }
	public float RunSpeed { get { return mf_RunSpeed; } set { mf_RunSpeed = value; } }
	public float TopSpeed { get { return mf_TopSpeed; } set { mf_TopSpeed = value; } }
	/// <summary>
	/// Awake hands this data object to the spline physic it builds.
	/// </summary>
	public SplineFollowerData po_SplineFollowerData { get { return mo_SplineFollowerData; } }
	/// <summary>
	/// Null until Awake has run.
	/// </summary>
	public SplineFollowerPhysic SplineFollowerPhysic { get { return mo_SplineFollowerPhysic; } }
	/// <summary>
	/// The base class looks this up lazily. With no Rigidbody on this object it is null, and
	/// SetKinematic throws.
	/// </summary>
	public Rigidbody po_RigidBody { get { return CachedRigidbody; } }
	public Animator po_Animator { get { return mo_Animator; } }
	public GameObject po_TiredParticles { get { return mo_TiredParticles; } }
	public AudioSample po_RunSample { get { return mo_RunSample; } }
	public SoundBank po_BelnonoSoundBank { get { return mo_BelnonoSoundBank; } }
	public Sellaria_EventReceiver po_EventReceiver { get { return mo_EventReceiver; } }
	public InputControl po_TapZone { get { return mo_TapZone; } }
	public Transform CharacterSnapPosition { get { return mo_CharacterSnapPosition; } }
	public Collider Collider { get { return mo_Collider; } }
	public GameObject GrabButton { get { return mo_GrabButton; } }

	/// <summary>
	/// A subclass that overrides Awake must call this, or the spline physic and the event receiver
	/// stay unset.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		mo_SplineFollowerPhysic = new SplineFollowerPhysic(this, mo_SplineFollowerData);
		mo_EventReceiver = GetComponent<Sellaria_EventReceiver>();
		DebugTools.Assert(mo_EventReceiver != null, "Belnono " + DebugTools.GetHierarchy(gameObject) + " has no mo_EventReceiver\n");
		// A reference set in the inspector is kept. Otherwise the first active Animator on this
		// object or under it is used.
		if (mo_Animator == null)
		{
			mo_Animator = GetComponentInChildren<Animator>();
		}
	}

	public void SetKinematic(bool ab_IsKinematic)
	{
		po_RigidBody.isKinematic = ab_IsKinematic;
	}

	public void SetShadowActive(bool ab_Active)
	{
		// The shadow is optional: with none set, the call does nothing.
		if (mo_Shadow != null)
		{
			mo_Shadow.SetActive(ab_Active);
		}
	}

	/// <summary>
	/// Turns off the effects he carries (tiredness and the others) for the end sequence.
	/// </summary>
	public void DisableFX()
	{
		if (mo_TiredParticles != null)
		{
			mo_TiredParticles.SetActive(false);
		}
		// The array may be unset or hold empty slots; both are skipped.
		if (mto_FX != null)
		{
			foreach (GameObject lo_FX in mto_FX)
			{
				if (lo_FX != null)
				{
					lo_FX.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Shows that he can be grabbed now.
	/// </summary>
	public void SetHighlighted(bool ab_Highlighted)
	{
		// Optional like the shadow: with none set, nothing is shown.
		if (mo_Highlight != null)
		{
			mo_Highlight.SetActive(ab_Highlighted);
		}
	}
}
