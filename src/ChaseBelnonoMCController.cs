using UnityEngine;

/// <summary>
/// Abstract Class for ChaseBelnonoMC Controllers.
/// The different ChaseBelnonoMCController classes define where the input comes from.
/// There can be a Controller for Player Input, Custom Animation Input, Artificial Intelligence Input, etc.
/// </summary>
public class ChaseBelnonoMCController : MonoBehaviour
{
    /// <summary>
    /// Assigned from outside at runtime; nothing in this class sets it.
    /// </summary>
    public Sellaria_GameObject mo_FollowTarget;                     ///< ManagerSingleton FollowGameObject that gets selected at runtime based on camera/character state.

    private ChaseBelnonoMCControl mo_Control;                    ///< Interface to physics object.

    public Sellaria_GameObject FollowTarget
    {
        get { return mo_FollowTarget; }
        set { mo_FollowTarget = value; }
    }

    public ChaseBelnonoMCControl Control
    {
        get { return mo_Control; }
    }

    /// <summary>
    /// Initialization that has to occur before the first update gets called.
    /// </summary> 
    protected virtual void Awake()
    {

    }

    /// <summary>
    /// Initialization that occurs before the first Update Call.
    /// </summary> 
    protected virtual void Start()
    {

    }

    /// <summary>
    /// Clean Up when destroyed.
    /// </summary>
    protected virtual void OnDestroy()
    {

    }

    /// <summary>
    /// Function that attaches this object.
    /// </summary>    
    /// <param name="ao_Control"> instance to attach to. </param>    
    public virtual void AttachToControl(ChaseBelnonoMCControl ao_Control)
    {
        mo_Control = ao_Control;
        // Parents this controller under the control so it moves with it; Control stays null until
        // this is called.
        Tools.AttachObjectToTarget(transform, ao_Control.transform);
    }

    /// <summary>
    /// Input update.
    /// </summary>    
    protected virtual void Update()
    {
        // Base input step does nothing but stop while paused; subclasses run this first and then
        // check the pause again themselves.
        if (GameFlowManager.IsPaused())
        {
            return;
        }
    }

    /// <summary>
    /// Executes based on the physics time step.
    /// </summary>    
    protected virtual void FixedUpdate()
    {
        if (GameFlowManager.IsPaused())
        {
            return;
        }

    }
}
