using System;
using UnityEngine;

/// <summary>
/// Runs the State components on its object, one at a time: the current state's Execute every
/// Update, FixedExecute every FixedUpdate and LateExecute every LateUpdate. It starts in, and Reset
/// goes back to, the first State on the object.
/// </summary>
public class StateMachine : MonoBehaviour
{
	private State mo_StartState;
	private State mo_CurrentState;
	private State mo_NextState;

	protected virtual void Awake()
	{
		mo_StartState = GetComponent<State>();
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	/// <summary>
	/// The start state is entered on the first Update, once every state has run its Start.
	/// </summary>
	protected virtual void Update()
	{
		if ( mo_CurrentState == null )
		{
			EnterState( mo_StartState );
		}
		if ( mo_CurrentState != null )
		{
			mo_CurrentState.Execute();
		}
	}

	protected virtual void FixedUpdate()
	{
		if ( mo_CurrentState != null )
		{
			mo_CurrentState.FixedExecute();
		}
	}

	protected virtual void LateUpdate()
	{
		if ( mo_CurrentState != null )
		{
			mo_CurrentState.LateExecute();
		}
	}

	/// <summary>
	/// While the current state's Out runs, tells whether the state being entered is another one.
	/// </summary>
	public bool IsNextStateDifferent
	{
		get { return mo_NextState != mo_CurrentState; }
	}

	/// <summary>
	/// Leaves the current state (Out) and enters the State of that type on this object (In).
	/// </summary>
	public bool ChangeState( Type ao_StateType )
	{
		State lo_State = GetComponent( ao_StateType ) as State;
		DebugTools.Assert( lo_State != null, string.Format( "{0} has no state {1}\n", DebugTools.GetHierarchy( gameObject ), ao_StateType ) );
		if ( lo_State == null )
		{
			return false;
		}
		EnterState( lo_State );
		return true;
	}

	private void EnterState( State ao_State )
	{
		mo_NextState = ao_State;
		if ( mo_CurrentState != null )
		{
			mo_CurrentState.Out();
		}
		mo_CurrentState = ao_State;
		mo_NextState = null;
		if ( mo_CurrentState != null )
		{
			mo_CurrentState.In();
		}
	}

	/// <summary>
	/// Tries each transition of the mask's low 16 bits, lowest bit first, until one changes the
	/// state.
	/// </summary>
	public bool ExecuteTransitions( uint au_TransitionMask )
	{
		for ( int i = 0; i < 16; ++i )
		{
			int li_Transition = 1 << i;
			if ( ( au_TransitionMask & li_Transition ) != 0 && CheckAndExecuteTransition( li_Transition ) )
			{
				return true;
			}
		}
		return false;
	}

	public virtual bool CheckAndExecuteTransition( int ai_TransitionID )
	{
		return false;
	}

	/// <summary>
	/// Back to the start state. A machine that has not entered a state yet enters it on its first
	/// Update, once its states have started.
	/// </summary>
	public void RestartStateMachine()
	{
		if ( mo_CurrentState == null )
		{
			return;
		}
		EnterState( mo_StartState );
	}

	public virtual void Reset()
	{
		RestartStateMachine();
	}
}
