using System.Collections.Generic;

/// <summary>
/// The game buttons that controls pressed this frame; InputController resets them every frame.
/// </summary>
public class Buttons
{
	public enum eButtonID
	{
		ke_None = -1,
	}

	private HashSet<eButtonID> mo_DownButtons = new HashSet<eButtonID>();

	/// <summary>
	/// ke_None, the id of a control with no mapped button, is never down.
	/// </summary>
	public void ButtonDown( eButtonID ae_ButtonID )
	{
		if ( ae_ButtonID != eButtonID.ke_None )
		{
			mo_DownButtons.Add( ae_ButtonID );
		}
	}

	public bool IsButtonDown( eButtonID ae_ButtonID )
	{
		return mo_DownButtons.Contains( ae_ButtonID );
	}

	public void ResetButtons()
	{
		mo_DownButtons.Clear();
	}

	/// <summary>
	/// Buttons only go down through ButtonDown, so there is nothing to poll.
	/// </summary>
	public void Update()
	{
	}
}
