using UnityEngine;

/// <summary>
/// Hears the device's shutdown menu opening, which the platform sends by name to this object
/// ("ShutdownHandler") as OnShutdownMenu, and hands it to the method set by its owner.
/// </summary>
public class ShutdownMenuHandler : MonoBehaviour
{
	public delegate void ShutdownMenuDelegate();
	public ShutdownMenuDelegate mo_OnShutdownMenuMethod;

	/// <summary>
	/// Called from the platform with a string argument that is not used here.
	/// </summary>
	void OnShutdownMenu(string asz_Empty)
	{
		if(mo_OnShutdownMenuMethod != null)
		{	mo_OnShutdownMenuMethod();	}
	}
}
