using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Wraps a Vector3 array, storing only the reference, so copies of the struct share one array. The
/// implicit conversions make Polygon and Vector3[] interchangeable.
/// </summary>
public struct Polygon : IEnumerable<Vector3>
{
    private Vector3[] points;
    
    public Polygon(Vector3[] points)
    {
        this.points = points;
    }

    System.Collections.Generic.IEnumerator<Vector3> IEnumerable<Vector3>.GetEnumerator()
    {
        return ((IEnumerable<Vector3>)points).GetEnumerator();
    }

    public Vector3[] Points
    {
        get { return points; }
        set { points = value; }
    }

    public int Length
    {
        get { return points.Length; }
    }

    public Vector3 this[int index]
    {
        get { return points[index]; }
        set { points[index] = value; }
    }

    /// <summary>
    /// A foreach over a Polygon variable uses this non-generic enumerator. The generic one is
    /// reached only through the IEnumerable&lt;Vector3&gt; interface.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return points.GetEnumerator();
    }

    public static implicit operator Vector3[](Polygon polygon)
    {
        return polygon.points;
    }

    public static implicit operator Polygon(Vector3[] points)
    {
        return new Polygon(points);
    }
}

/// <summary>
/// Keeps a closed outline as Vector2 points whose y is the local Z, draws it as gizmos, and tests
/// points against it. GetPointPosition lifts stored points back to Y=0 vectors, and index -1
/// returns the test point.
/// </summary>
public class Region2D : MonoBehaviour
{
    public List<Vector2> Points = new List<Vector2>();

    public const string DebugParentName = "DebugEditor";
    public const string DebugObjectName = "DebugObject";

    public Vector2 TestPointPosition
    {
        get { return mv_TestPointPosition; }
        set { mv_TestPointPosition = value; }
    }

    public Vector3 GetPointPosition(int index)
    {
        if (index == -1)
            return new Vector3(mv_TestPointPosition.x, 0, mv_TestPointPosition.y);
        else
            return new Vector3(Points[index].x, 0, Points[index].y);
    }

    public void AddPoint(Vector2 v)
    {
        AddPoint(new Vector3(v.x, 0, v.y));
    }

    public void AddPoint(float x, float y)
    {
        AddPoint(new Vector3(x, 0, y));
    }

    public void AddPoint(Vector3 p)
    {
        // Height is dropped, so (1,5,2) is stored as (1,2).
        Points.Add(new Vector2(p.x, p.z));
    }

    public void Clear()
    {
        Points.Clear();
    }

    private void DrawLine(Vector3 lastPoint, Vector3 nextPoint)
    {
        Vector3 p1 = transform.TransformPoint(lastPoint);
        Vector3 p2 = transform.TransformPoint(nextPoint);
        Gizmos.DrawLine(p1, p2);
    }

    public void DrawRegion()
    {
        Gizmos.color = new Color(1, 0, 1, 0.5f);
        
        if(Points.Count > 1)
        {
            Vector3 lp = GetPointPosition(0);
            for(int point = 1; point < Points.Count; point++)
            {
                Vector3 np = GetPointPosition(point);
                DrawLine(lp, np);
                lp = np;
            }

            // Joins the last point back to the first to close the outline.
            DrawLine(lp, GetPointPosition(0));
        }
    }

    public bool testIsIn = false;
    public Vector3 testProjectedPoint = new Vector3();

    private Vector2 mv_TestPointPosition;

    public bool IsPointInside(Vector3 worldPoint, bool isLocalPoint)
    {
        // Only X and Z are kept. The flag decides whether they are treated as world or local
        // coordinates.
        return IsPointInside(new Vector2(worldPoint.x, worldPoint.z), isLocalPoint);
    }

    /// <summary>
    ///     https://en.wikipedia.org/wiki/Even-odd_rule
    /// </summary>
    public bool IsPointInside(Vector2 point, bool isLocalPoint)
    {
        int i;
        int j = Points.Count - 1;
        // With fewer than three points there is no area, so the result is false.
        if (j < 2)
            return false;

        Vector3 localPoint;
        if (!isLocalPoint)
            localPoint = transform.InverseTransformPoint(new Vector3(point.x, 0, point.y));
        else
            localPoint = new Vector3(point.x, 0, point.y);

        float px = localPoint.x;
        float pz = localPoint.z;

        bool oddNodes = false;
        for (i = 0; i < Points.Count; i++)
        {
            Vector2 currPoint = Points[i];
            Vector2 prevPoint = Points[j];

            // An edge counts when its ends lie on opposite sides of the point's z and its crossing
            // x lies beyond px. Straddling guarantees different y values, so the division is never
            // by zero. For a square (0,0),(2,0),(2,2),(0,2) and point (1,1), the edges at x=0 and
            // x=2 straddle and cross at 0 and 2. Only 2 exceeds 1, giving one flip, so the point
            // is inside.
            if ((currPoint.y > pz != prevPoint.y > pz) &&
                (px < (prevPoint.x - currPoint.x) * (pz - currPoint.y) / (prevPoint.y - currPoint.y) + currPoint.x))
            {
                oddNodes = !oddNodes;
            }
            // j trails i, so the first edge joins the last point to the first.
            j = i;
        }

        return oddNodes;
    }
}
