/*
 * Lists the runner's events; ke_Count, placed last, equals their number, seven.
 */
using UnityEngine;

public class ChaseBelnonoMCEventList : Sellaria_EventList<ChaseBelnonoMCEventList.eEvents> 
{
    public enum eEvents
    {
        ke_CollisionWithBelnono = 0,
        ke_Hit,
        ke_InDodgeZone,
        ke_StrafeRight,
        ke_StrafeLeft,
        ke_Jump,
        ke_Slide,
		
        ke_Count,
    }
}
