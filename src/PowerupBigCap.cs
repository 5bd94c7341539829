/// <summary>
/// The big cap: an instant power-up worth the boost's ParamInt_1 in coins.
/// </summary>
public class PowerupBigCap : Powerup
{
	public override float Duration
	{
		get { return 0.0f; }
	}
}
