using UnityEngine;

/// <summary>
/// Belnono's state machine (BelnonoState_* on this object): it waits for the start, runs ahead of the
/// runner along his spline, and stops under a winning rider at the end.
/// </summary>
public class BelnonoControl : StateMachine
{
	/// <summary>
	/// Single-bit masks, tested as a set by ExecuteTransitions; All covers the low 16 bits.
	/// </summary>
	public enum eTransitions
	{
		ke_Idle = 1 << 0,		///< Belnono should stop.
		ke_Running = 1 << 1,	///< Belnono should run.

		All = 0xffff,
	}

	/// <summary>
	/// The same bits as eTransitions, to take a transition out of a mask.
	/// </summary>
	public enum eTransitionFlag
	{
		ke_Idle = 1 << 0,
		ke_Running = 1 << 1,
	}

	[SerializeField] private Belnono mo_ControlledObject = null;
	[SerializeField] private ParticlePrefabDictionary _particleDictionaryPrefab = null;
	[SerializeField] private SellariaAnimation _sellariaAnimation = null;

	private ParticlePrefabDictionary _particleDictionary;
	private ChaseBelnonoMCControl _mainCharacterControl;

	public Belnono ControlledObject { get { return mo_ControlledObject; } }
	public SplineFollowerData po_SplineFollowerData { get { return mo_ControlledObject.po_SplineFollowerData; } }
	public ParticlePrefabDictionary ParticleDictionary { get { return _particleDictionary; } }
	public SellariaAnimation SellariaAnimation { get { return _sellariaAnimation; } }

	public ChaseBelnonoMCControl MainCharacterControl
	{
		get { return _mainCharacterControl; }
		set { _mainCharacterControl = value; }
	}

	protected override void Awake()
	{
		base.Awake();

		DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject\n");
		DebugTools.Assert(_particleDictionaryPrefab != null, DebugTools.GetHierarchy(gameObject) + " has no _particleDictionaryPrefab\n");
		_particleDictionary = Tools.CreateAndAttachToObject<ParticlePrefabDictionary>(_particleDictionaryPrefab, mo_ControlledObject.transform);
	}

	public override bool CheckAndExecuteTransition(int ai_TransitionID)
	{
		bool lb_Stopped = mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_EndSequence) && mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Win);
		switch (ai_TransitionID)
		{
			case (int)eTransitions.ke_Idle:
				if (lb_Stopped)
				{
					mo_ControlledObject.RunSpeed = 0.0f;
					mo_ControlledObject.SetKinematic(true);
					return ChangeState(typeof(BelnonoState_Idle));
				}
				return false;
			case (int)eTransitions.ke_Running:
				if (!lb_Stopped && mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Started))
				{
					return ChangeState(typeof(BelnonoState_Run));
				}
				return false;
			default:
				return false;
		}
	}

	/// <summary>
	/// Back to the start state, standing, with no scripted need.
	/// </summary>
	public override void Reset()
	{
		base.Reset();

		mo_ControlledObject.RunSpeed = 0.0f;
		mo_ControlledObject.IsNeededOffScreen = false;
		mo_ControlledObject.IsNeededNearMC = false;
		mo_ControlledObject.DisableFX();
	}
}
