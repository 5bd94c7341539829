/*
 * Orders path in/out data by the name of the type each instance reports through OwnType. The
 * ChaseBelnono subclass reports the PathEnvironment_ChaseBelnono type instead of its own.
 */
using UnityEngine;
using System;

public abstract class PathInOutData : IComparable, IComparable<PathInOutData>
{
    public virtual Type OwnType()
    {
        return typeof(PathInOutData);
    }

    public int CompareTo(object data)
    {
        // The non-generic overload treats every pair as equal.
        return 0;
    }

    public int CompareTo(PathInOutData data)
    {
        return OwnType().ToString().CompareTo(data.OwnType().ToString());
    }
}

public class PathInOutData_ChaseBelnono : PathInOutData
{
    public override Type OwnType()
    {
        return typeof(PathEnvironment_ChaseBelnono);
    }
}
