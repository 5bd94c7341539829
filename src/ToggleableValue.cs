using UnityEngine;

/// <summary>
/// A value that a ToggleButton switches between its named states, in turn.
/// </summary>
public class ToggleableValue : MonoBehaviour
{
	public string[] StateNames;
	public int CurrentState;

	/// <summary>
	/// The name of the current state, shown on the button.
	/// </summary>
	public virtual string GetCurrentToggleStateName()
	{
		return StateNames[CurrentState];
	}

	/// <summary>
	/// Goes to the next state, after the last back to the first; false when there is no other state.
	/// </summary>
	public virtual bool ToggleValue()
	{
		if ( StateNames.Length < 2 )
		{
			return false;
		}
		CurrentState = ( CurrentState + 1 ) % StateNames.Length;
		return true;
	}
}
