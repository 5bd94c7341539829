/*
 * Holds the prefab and local rotation, in Euler angles, for a path block; both are set once in the
 * constructor and exposed only through read-only properties.
 */
using UnityEngine;
public class NextBlockInfo
{    
    private PathComponent mo_Prefab;
    private Vector3 mv_LocalRotationEulerAngles;
 
    public NextBlockInfo( PathComponent prefab, Vector3 localRotation)
	{		
        mo_Prefab = prefab;
        mv_LocalRotationEulerAngles = localRotation;
	}

    public PathComponent Prefab
    {
        get { return mo_Prefab; }
    }

    public Vector3 LocalRotationEulerAngles
    {
        get { return mv_LocalRotationEulerAngles; }         
    }
}
