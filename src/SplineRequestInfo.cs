/// <summary>
/// Carries the nearest spline hit across queries; MinimalDistance starts at float.MaxValue so any
/// first hit wins.
/// </summary>
public class SplineRequestInfo
{
	public PathComponent Path;

	public SplineFrom3DPoint Spline;

	public float DistanceOnSpline;

	public float MinimalDistance = float.MaxValue;

    public SplineRequestInfo(){}

	public void Reinit()
	{
		this.Path = null;
		this.Spline = null;
		this.DistanceOnSpline = 0f;
		this.MinimalDistance = float.MaxValue;
	}
}
