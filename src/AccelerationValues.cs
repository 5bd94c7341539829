/// <summary>
/// Pairs a speed with an acceleration as public fields, set by the two-argument constructor or left
/// at zero by the empty one.
/// </summary>
public class AccelerationValues
{
    public AccelerationValues()
    {
    }

    public AccelerationValues(float speed, float acceleration)
    {
        Speed = speed;
        Acceleration = acceleration;
    }

    #region Fields
    public float Speed;
    public float Acceleration;
    #endregion
}
