/*
 * Path in/out data whose OwnType names the Toxicity path environment.
 */
using System;
using UnityEngine;

public class PathInOutData_Toxicity : PathInOutData
{
	public PathInOutData_Toxicity() : base()
	{
	}
	
	public override Type OwnType()
	{
		return typeof(PathEnvironment_Toxicity);
	}
}
