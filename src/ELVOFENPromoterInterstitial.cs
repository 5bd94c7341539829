/// <summary>
/// Interstitial shown by the ELVOFEN promoter.
/// </summary>
public class ELVOFENPromoterInterstitial : Interstitial
{
	public ELVOFENPromoterBinding.AdType Type;

	protected override void CreateAdQuery()
	{
		_query = new ELVOFENPromoterAdQuery(Type);
	}
}
