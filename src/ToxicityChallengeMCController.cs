using UnityEngine;

/// <summary>
/// Player input for the Toxicity Challenge runner, passed to its ToxicityChallengeMCControl: a
/// swipe left or right asks for the next lane on that side, a swipe up jumps and a swipe down
/// slides. Swipes are dropped while the game manager has input locked, and nothing is read while
/// the controller is disabled or the game paused.
/// </summary>
public class ToxicityChallengeMCController : MonoBehaviour
{
    /// <summary>
    /// The five lanes from left to right; ke_Lane3 is the middle one. Lane n follows the track
    /// spline eToxicityChallengeLane_0n.
    /// </summary>
    public enum eLanes
    {
        ke_Lane1 = 0,
        ke_Lane2,
        ke_Lane3,
        ke_Lane4,
        ke_Lane5,

        ke_Count,
    }

    /// <summary>
    /// Swipes within 40 degrees of horizontal change lane; the rest split into jump above and
    /// slide below.
    /// </summary>
    public const float kf_HorizontalAngleRange = 40.0f;

    private ToxicityChallengeMCControl mo_Control;                 ///< Interface to physics object.

    public ToxicityChallengeMCControl Control
    {
        get { return mo_Control; }
    }

    /// <summary>
    /// Parents this controller under the control; Control stays null until this is called.
    /// </summary>
    public virtual void AttachToControl(ToxicityChallengeMCControl ao_Control)
    {
        mo_Control = ao_Control;
        Tools.AttachObjectToTarget(transform, ao_Control.transform);
    }

    protected virtual void Update()
    {
        if (GameFlowManager.IsPaused() || Control == null || Control.ControlledObject == null)
        {
            return;
        }

        InputControl lo_Input = InputController.GetInstance();
        if (lo_Input == null || ManagerSingleton<GameManager>.Instance.IsLockedInput ||
            lo_Input.AssignedTouches == null || lo_Input.AssignedTouches.Count == 0)
        {
            return;
        }

        TouchInfo lo_InputState = lo_Input.AssignedTouches[0].GetTouchInfo();
        if (!lo_InputState.IsSwiped())
        {
            return;
        }

        float lf_AbsoluteAngle = VectorTools.GetAbsoluteAngle(lo_InputState.GetSwipeDirection());

        // For example 30 or 340 degrees go right, 90 jumps, 180 goes left and 270 slides.
        if (lf_AbsoluteAngle <= kf_HorizontalAngleRange || lf_AbsoluteAngle >= 360.0f - kf_HorizontalAngleRange)
        {
            Control.RequestLaneChange(1);
        }
        else if (lf_AbsoluteAngle < 180.0f - kf_HorizontalAngleRange)
        {
            Control.ControlledObject.EventReceiver.SendEvent<ToxicityChallengeMCEventList.eEvents>(ToxicityChallengeMCEventList.eEvents.ke_Jump);
        }
        else if (lf_AbsoluteAngle < 180.0f + kf_HorizontalAngleRange)
        {
            Control.RequestLaneChange(-1);
        }
        else
        {
            Control.ControlledObject.EventReceiver.SendEvent<ToxicityChallengeMCEventList.eEvents>(ToxicityChallengeMCEventList.eEvents.ke_Slide);
        }
    }
}
