// State for animating Belnono when starting a race.
public class BelnonoState_Start : State
{
    private BelnonoControl mo_Control = null;
    private Belnono mo_ControlledObject = null;

    public BelnonoState_Start()
    {
    }

    // Init
    public void Start()
    {
        // Caches the control and its Belnono, which In and Execute use without null checks.
        mo_Control = GetComponent<BelnonoControl>();
        DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));

        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
    }

    public override bool In()
    {
        // Silences the run sound, which BelnonoState_Run.In starts again once the race begins.
        mo_ControlledObject.po_RunSample.Stop();
        return false;
    }

    public override bool Execute()
    {
        // Polled on every update; once ke_Started is set, the state machine switches to
        // BelnonoState_Run, whose In restarts the animation, the spline follower and the sound.
        if( mo_ControlledObject.StatusFlags.GetFlag( Belnono.eStatusFlags.ke_Started ) )
        {
            GetSM().ChangeState( typeof( BelnonoState_Run ) );
        }

        return true;
    }

    public override void FixedExecute()
    {

    }

    public override void Out()
    {

    }
}
