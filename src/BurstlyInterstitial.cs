/// <summary>
/// Interstitial ad that builds its query as a BurstlyAdQuery for the zone set in the Inspector.
/// </summary>
public class BurstlyInterstitial : Interstitial
{
    //--------------------------
    // Public Attributes

    public BurstlyIds.ZoneIdTypes Zone;

    //--------------------------
    // Abstract Methods

    protected override void CreateAdQuery()
    {
        _query = new BurstlyAdQuery(Zone);
    }
}
