/// <summary>
/// Easing equations (Robert Penner's): t is the time, b the start value, c the change and d the
/// duration.
/// </summary>
public static class Equations
{
	/// <summary>
	/// Quadratic ease-out: fast at first, slowing to b + c at t = d.
	/// </summary>
	public static float EaseOutQuad( float t, float b, float c, float d )
	{
		t /= d;
		return -c * t * ( t - 2.0f ) + b;
	}
}
