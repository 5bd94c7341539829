using UnityEngine;

/// <summary>
/// Trigger zone that shows a tutorial window while the player character is inside it.
/// </summary>
public class TC_TutorialEvent : MonoBehaviour
{
    //
    // Set this in the inspector to specify what state this event should launch. Actual states are asoociated
    // with TC_TutorialIntroWindow objects
    //
    public string StateName;

    /// <summary>
    /// on the event of the MushroomCloudMono entering the collider, grabs the instance of the
    /// singleton abd triggers an entry with an associated GameObject (which is an instance of
    /// this class (subclass of MonoBehaviour)) and state name. All subsequent triggers which occur
    /// from the same callee and statename are ignored. On an exit, the state is reset, so later triggers can occur
    /// providing hte proper subsequent callee/state events occur;
    /// </summary>
    public void OnTriggerEnter(Collider otherCollider)
    {
        ToxicityChallengeMC mc = Sellaria_Collider.GetComponentFromCollider<ToxicityChallengeMC>(otherCollider);
        if (mc != null)
        {
            TC_TutorialManager.Instance.TriggerEnter(gameObject, StateName);
        }
    }
    /// <summary>
    /// The exit hides the window for this state even when another zone is now the one recorded.
    /// </summary>
    public void OnTriggerExit(Collider otherCollider)
    {
        ToxicityChallengeMC mc = Sellaria_Collider.GetComponentFromCollider<ToxicityChallengeMC>(otherCollider);
        if (mc != null)
        {
            TC_TutorialManager.Instance.TriggerExit(gameObject, StateName);
        }        
    }
}
