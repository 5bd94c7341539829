using System;
using UnityEngine;

/// <summary>
/// Base of the game's cameras: an offset from what it follows and optional limits on each axis.
/// </summary>
public class Sellaria_Camera : Sellaria_GameObject
{
	/// <summary>
	/// Each limit applies only when its flag is set.
	/// </summary>
	[Serializable]
	public class CameraBoundaries
	{
		public bool mb_XMinimum;
		public float mf_XMinimum;
		public bool mb_XMaximum;
		public float mf_XMaximum;
		public bool mb_YMinimum;
		public float mf_YMinimum;
		public bool mb_YMaximum;
		public float mf_YMaximum;
		public bool mb_ZMinimum;
		public float mf_ZMinimum;
		public bool mb_ZMaximum;
		public float mf_ZMaximum;
	}

	public Vector3 mv3_Offset;
	public CameraBoundaries mo_CameraBoundaries = new CameraBoundaries();

	public Vector3 GetOffset()
	{
		return mv3_Offset;
	}

	public CameraBoundaries GetCameraBoundaries()
	{
		return mo_CameraBoundaries;
	}
}
