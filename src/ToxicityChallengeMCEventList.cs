using UnityEngine;

/// <summary>
/// Events the Toxicity Challenge runner receives through its Sellaria_EventReceiver: hits from
/// obstacles and urchins, and the jump and slide swipes.
/// </summary>
public class ToxicityChallengeMCEventList : Sellaria_EventList<ToxicityChallengeMCEventList.eEvents>
{
    /// <summary>
    /// New events go before ke_Count.
    /// </summary>
    public enum eEvents
    {
        ke_Hurt = 0,
        ke_HitUrchin,
        ke_Jump,
        ke_Slide,

        ke_Count,
    }
}
