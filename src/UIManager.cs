using UnityEngine;

/// <summary>
/// The scene's window manager: the windows are its children (popups are parented to it too) and are
/// shown and hidden by their object's name. StartWindow opens when the manager starts.
/// </summary>
public class UIManager : ManagerSingleton<UIManager>
{
	public UIWindow StartWindow;

	protected virtual void Start()
	{
		if ( StartWindow != null )
		{
			ShowWindowInternal( StartWindow, false );
		}
	}

	/// <summary>
	/// Opens the named window; the others stay as they are.
	/// </summary>
	public void ShowWindow( string az_WindowName )
	{
		UIWindow lo_Window = FindWindow( az_WindowName );
		if ( lo_Window != null )
		{
			ShowWindowInternal( lo_Window, false );
		}
	}

	public void HideWindow( string az_WindowName )
	{
		UIWindow lo_Window = FindWindow( az_WindowName );
		if ( lo_Window != null )
		{
			lo_Window.Close();
		}
	}

	/// <summary>
	/// Opens the window, and first closes every other window of the manager when ab_CloseOthers.
	/// </summary>
	protected void ShowWindowInternal( UIWindow ao_Window, bool ab_CloseOthers )
	{
		if ( ab_CloseOthers )
		{
			foreach ( UIWindow lo_Other in GetComponentsInChildren<UIWindow>( true ) )
			{
				if ( lo_Other != ao_Window )
				{
					lo_Other.Close();
				}
			}
		}
		ao_Window.Open();
	}

	private UIWindow FindWindow( string az_WindowName )
	{
		foreach ( UIWindow lo_Window in GetComponentsInChildren<UIWindow>( true ) )
		{
			if ( lo_Window.name == az_WindowName )
			{
				return lo_Window;
			}
		}
		Debug.LogError( "UIManager - no window named " + az_WindowName + " under " + name );
		return null;
	}
}
