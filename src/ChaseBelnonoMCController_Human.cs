/*
 * Turns touch, swipe, accelerometer and keyboard input into events on the controlled runner each
 * frame, so that the control's state machine can act on them. Start reads the accelerometer choice
 * from the game settings. The pb_UseAccelerometer setter copies that choice to the control's
 * analog ride mode once a control is attached. Update needs AttachToControl to have run first,
 * because it reads Control.po_Belnono before any null check on Control.
 */
using UnityEngine;

///  <summary>
/// /// This class receives human controller events and passes them along to ChaseBelnonoMCControl.
///  </summary>
public class ChaseBelnonoMCController_Human : ChaseBelnonoMCController
{
    /// <summary>
    /// Swipes within this many degrees of horizontal count as strafes. The rest of the circle is
    /// split between jump and slide.
    /// </summary>
    public const float kf_HorizontalAngleRange = 40.0f;  ///< Range from horizontal that are valid for strafing.

    private bool mb_UseAccelerometer = true;            ///< Whether or not to use the accelerometer.

    /// <summary>
    /// Initialization that has to occur before the first update gets called.
    /// </summary> 
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Initialization that occurs before the first Update Call.
    /// </summary> 
    protected override void Start()
    {
        base.Start();

        // Assigned through the property, so the attached control's ride mode follows the setting
        // too.
        pb_UseAccelerometer = ManagerSingleton<SettingsManager>.Instance.GameSettings.UseAccelerometer;
    }

    /// <summary>
    /// Clean Up when destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Attach this controller to the desired ChaseBelnonoMCControl and its members.
    /// </summary>
    /// <param name="ao_Control">ChaseBelnonoMCControl to attach to. </param>
    public override void AttachToControl(ChaseBelnonoMCControl ao_Control)
    {
        base.AttachToControl(ao_Control);

        // Reassigns the stored value through the property so that the newly attached control
        // receives it. The setter skips the control while it is still null.
        pb_UseAccelerometer = mb_UseAccelerometer;
    }

    public InputControl GetInputControl()
    {
        return InputController.GetInstance();
    }

    public bool pb_UseAccelerometer
    {
        get { return mb_UseAccelerometer; }
        set 
        {
            mb_UseAccelerometer = value;
            if (Control != null)
            {
                Control.pb_RideModeAnalog = value;
            }
        }
    }


    /// <summary>
    /// Input update.
    /// </summary>    
    protected override void Update()
    {
        base.Update();

        if (GameFlowManager.IsPaused())
        {
            return;
        }


        // A tap on Belnono's own tap zone is handled apart from the general touch input, and only
        // the first touch assigned to that zone is checked.
        if (Control.po_Belnono != null)
        {
            InputControl lo_InputControlBelnono = Control.po_Belnono.po_TapZone;
            if (lo_InputControlBelnono.AssignedTouches != null && lo_InputControlBelnono.AssignedTouches.Count > 0)
            {
                InputController.sAssignedTouch lo_AssignedTouch = lo_InputControlBelnono.AssignedTouches[0];
                TouchInfo lo_InputState = lo_AssignedTouch.GetTouchInfo();

                // A tap counts only if the touch ends without being swiped, so a swipe that starts
                // on Belnono is not taken as a pounce.
                if (lo_InputState.IsReleased() && !lo_InputState.IsSwiped() && !lo_InputState.WasSwiped())
                {
                    Control.ControlledObject.SendEvent(ChaseBelnonoMC.eEvents.ke_BelnonoTapped);
                }
            }
        }

        if (Control != null && InputController.GetInstance() != null)
        {
            // Update accelerometer data.
            if (pb_UseAccelerometer)
            {
                // With the accelerometer off, this value is not written, so the control keeps the
                // last reading it was given.
                Control.pf_AccelerometerXPercent = InputController.GetInstance().GetAccelerometerForceX();
            }

            //////////////Keyboard Controllers////////////////////////////////
            if (Input.GetKeyDown(KeyCode.H))
            {
                // The H key sends the hit event straight to the runner, with no touch involved.
                Control.ControlledObject.po_EventReceiver.SendEvent(ChaseBelnonoMCEventList.eEvents.ke_Hit);
            }
            
            if (GetInputControl().AssignedTouches != null && GetInputControl().AssignedTouches.Count > 0)
            {
                InputController.sAssignedTouch lo_AssignedTouch = GetInputControl().AssignedTouches[0];
                TouchInfo lo_InputState = lo_AssignedTouch.GetTouchInfo();
                
                if (lo_InputState.IsPressed())
                {
                    Control.ControlledObject.SendEvent(ChaseBelnonoMC.eEvents.ke_ScreenTapped);

                    // A single press can send up to three events: the general tap, left or right
                    // by the screen's half-width, and an upper-third event when y is above 0.666
                    // of the height.
                    if (lo_InputState.GetPosition().x > Screen.width * 0.5f)
                    {
                        Control.ControlledObject.SendEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedRight);
                    }
                    else
                    {
                        Control.ControlledObject.SendEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedLeft);
                    }

                    if (lo_InputState.GetPosition().y > Screen.height * 0.666f)
                    {
                        Control.ControlledObject.SendEvent(ChaseBelnonoMC.eEvents.ke_UpperThirdOfScreenTapped);
                    }
                }
            }

            // Only swipes are blocked while the runner's input is locked; the taps above still go
            // through.
            if (InputController.GetInstance() != null &&
                !Control.ControlledObject.IsLockedInput &&
                InputController.GetInstance().AssignedTouches != null && InputController.GetInstance().AssignedTouches.Count > 0)
            {
                InputController.sAssignedTouch lo_AssignedTouch = InputController.GetInstance().AssignedTouches[0];
                TouchInfo lo_InputState = lo_AssignedTouch.GetTouchInfo();

                if (lo_InputState.IsSwiped())
                {
                    Vector2 lo_SwipeDirection = lo_InputState.GetSwipeDirection();
                    float lf_AbsoluteAngle = VectorTools.GetAbsoluteAngle(lo_SwipeDirection);

                    // The swipe angle picks one of four sectors: 0–40 or 320–360 strafes right,
                    // 40–140 jumps, 140–220 strafes left and 220–320 slides. For example, 150
                    // strafes left and 300 slides.
                    if (lf_AbsoluteAngle <= kf_HorizontalAngleRange || lf_AbsoluteAngle >= 360.0f - kf_HorizontalAngleRange)
                    {
                        Control.ControlledObject.po_EventReceiver.SendEvent(ChaseBelnonoMCEventList.eEvents.ke_StrafeRight);                    
                    }
                    else if(lf_AbsoluteAngle < 180.0f - kf_HorizontalAngleRange )
                    {
                        Control.ControlledObject.po_EventReceiver.SendEvent(ChaseBelnonoMCEventList.eEvents.ke_Jump);   
                    }
                    else if(lf_AbsoluteAngle < 180.0f + kf_HorizontalAngleRange)
                    {
                        Control.ControlledObject.po_EventReceiver.SendEvent(ChaseBelnonoMCEventList.eEvents.ke_StrafeLeft);
                    }
                    else
                    {
                        Control.ControlledObject.po_EventReceiver.SendEvent(ChaseBelnonoMCEventList.eEvents.ke_Slide);
                    }    
                }
            }
        }
    }

    /// <summary>
    /// Executes based on the physics time step.
    /// </summary>    
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Nothing runs on the physics step beyond this pause check.
        if (GameFlowManager.IsPaused())
        {
            return;
        }
    }
}
