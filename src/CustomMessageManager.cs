using System.Collections.Generic;

/// <summary>
/// Clears its custom messages on each Update, so a message set during a frame is read until then.
/// </summary>
public class CustomMessageManager
{
	private List<System.Action> mo_Clears = new List<System.Action>();

	public void Register( System.Action ao_Clear )
	{
		mo_Clears.Add( ao_Clear );
	}

	public void Update()
	{
		foreach ( System.Action lo_Clear in mo_Clears )
		{
			lo_Clear();
		}
	}
}
