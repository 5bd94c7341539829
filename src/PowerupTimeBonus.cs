/// <summary>
/// The time bonus: an instant power-up that adds the boost's ParamFloat_2 seconds to the game timer.
/// </summary>
public class PowerupTimeBonus : Powerup
{
	public override float Duration
	{
		get { return 0.0f; }
	}
}
