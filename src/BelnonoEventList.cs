using UnityEngine;

public class BelnonoEventList : Sellaria_EventList<BelnonoEventList.eEvents>
{
	/// <summary>
	/// Values are used as indices up to ke_Count, so new events go before ke_Count.
	/// </summary>
	public enum eEvents
	{
		ke_SpeedBoost = 0,	///< The runner bumped into Belnono: he bursts away.
		ke_RideStart,		///< The runner landed on him.
		ke_RideStop,		///< The runner got off.
		ke_Ride,			///< The runner rides him (each physics step).

		ke_Count,
	}
}
