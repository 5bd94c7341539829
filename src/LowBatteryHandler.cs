using UnityEngine;

/// <summary>
/// Hears the device's low battery warning, which the platform sends by name to this object
/// ("LowBatteryHandler") as OnLowBattery, and hands it to the method set by its owner.
/// </summary>
public class LowBatteryHandler : MonoBehaviour
{
	public delegate void LowBatteryDelegate();
	public LowBatteryDelegate mo_OnLowBatteryMethod;

	/// <summary>
	/// Called from the platform with a string argument that is not used here.
	/// </summary>
	void OnLowBattery(string asz_Empty)
	{
		if(mo_OnLowBatteryMethod != null)
		{	mo_OnLowBatteryMethod();	}
	}
}
