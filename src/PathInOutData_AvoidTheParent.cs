/*
 * Path in/out data whose OwnType maps it to the AvoidTheParent path environment.
 */
using System;
using UnityEngine;

public class PathInOutData_AvoidTheParent : PathInOutData
{
	public PathInOutData_AvoidTheParent() : base()
	{
	}
	
	public override Type OwnType()
	{
		return typeof(PathEnvironment_AvoidTheParent);
	}
}
