using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// World positions that controls aim touches at, by id; like buttons, they last until the next
/// Update.
/// </summary>
public class TouchTargets
{
	public enum eTouchTargetID
	{
		ke_None = -1,
	}

	private Dictionary<eTouchTargetID, Vector3> mo_Targets = new Dictionary<eTouchTargetID, Vector3>();

	public void SendTouchTarget( eTouchTargetID ae_TouchTargetID, Vector3 av3_Target )
	{
		mo_Targets[ae_TouchTargetID] = av3_Target;
	}

	public bool HasTouchTarget( eTouchTargetID ae_TouchTargetID )
	{
		return mo_Targets.ContainsKey( ae_TouchTargetID );
	}

	public Vector3 GetTouchTarget( eTouchTargetID ae_TouchTargetID )
	{
		return mo_Targets[ae_TouchTargetID];
	}

	public void Reset()
	{
		mo_Targets.Clear();
	}

	public void Update()
	{
		mo_Targets.Clear();
	}
}
