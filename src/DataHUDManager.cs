using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the data a HUD shows; UpdateHUD, called by the data's setters, refreshes every window that
/// registered. Windows destroyed since are dropped.
/// </summary>
public abstract class DataHUDManager<T> : ManagerSingleton<T> where T : DataHUDManager<T>
{
	private List<UIWindow> _windows = new List<UIWindow>();

	public void Register( UIWindow ao_Window )
	{
		if ( !_windows.Contains( ao_Window ) )
		{
			_windows.Add( ao_Window );
		}
	}

	public void UpdateHUD()
	{
		_windows.RemoveAll( lo_Window => lo_Window == null );
		foreach ( UIWindow lo_Window in _windows.ToArray() )
		{
			lo_Window.UpdateHUD();
		}
	}
}
