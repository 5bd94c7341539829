/*
 * Three bit-flag enums of environment or zone kinds for path segments; each value has its own bit,
 * so values can be ORed into masks.
 */
using UnityEngine;

internal enum PathEnvironment_ChaseBelnono
{
	Road 		  = 1 << 0, 
	Grass		  = 1 << 1,
	CentralPlace  = 1 << 2
};

internal enum PathEnvironment_AvoidTheParent
{
	PathType1	 = 1 << 0, 
	PathType2  	 = 1 << 1,
	PathType3	 = 1 << 2,
	PathType4	 = 1 << 3
};

public enum PathEnvironment_Toxicity
{
	Zone1	 = 1 << 0, 
	Zone2  	 = 1 << 1,
	Zone3	 = 1 << 2,
	Zone4	 = 1 << 3
};
