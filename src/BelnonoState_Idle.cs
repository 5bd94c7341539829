// State for animating Belnono when not moving.
public class BelnonoState_Idle : State
{
    private BelnonoControl mo_Control    = null;
    private Belnono mo_ControlledObject  = null;

    public BelnonoState_Idle()
    {
    }

    // Init
    public void Start()
    {
        // Caches the control and its Belnono; the asserts report a missing component together with
        // the object's hierarchy path and this state's name.
        mo_Control = GetComponent<BelnonoControl>();
        DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));

        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
    }

    public override bool In()
    {
        return false;
    }

    public override bool Execute()
    {
        // Tests every transition in the All mask and returns false once one has fired, true
        // otherwise, the same convention Run's Execute follows.
        bool stateChanged = GetSM().ExecuteTransitions((uint)BelnonoControl.eTransitions.All);

        return !stateChanged;
    }

    public override void FixedExecute()
    {

    }

    public override void Out()
    {

    }
}
