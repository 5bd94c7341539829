/*
 * Shows an ad of the given type at once; the query is done when the binding stops waiting.
 */
using UnityEngine;

public class ELVOFENPromoterAdQuery : AdQuery
{
    public ELVOFENPromoterAdQuery(ELVOFENPromoterBinding.AdType type)
    {
        ELVOFENPromoterBinding.Instance.ShowAd(type);
    }
    public override bool IsDone
    {
        get { return !ELVOFENPromoterBinding.Instance.isWaitingELVOFEN; }
    }
}
