/*
 * Serializable record of a path entry or exit: environment type, configuration number, and local
 * position and rotation as Euler angles, exposed through plain get/set properties.
 */
using System;
using UnityEngine;

[Serializable]
public class PathInOutInfo
{
	[SerializeField] protected int _configuration;
	/// <summary>
	/// New instances start at environment type 1.
	/// </summary>
	[SerializeField] protected int _envType = 1;
	[SerializeField] protected Vector3 _localPosition = Vector3.zero;
	[SerializeField] protected Vector3 _localRotationEulerAngles = Vector3.zero;

	
	public int EnvType       { get {return _envType;       } set {_envType       = value;} }
	public int Configuration { get {return _configuration; } set {_configuration = value;} }
	public Vector3 LocalPosition { get {return _localPosition; } set { _localPosition = value; } }
	public Vector3 LocalRotationEulerAngles { get {return _localRotationEulerAngles; } set { _localRotationEulerAngles = value; } }
}
