using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The entry point that runs every UnityService: Start before its first Update, Update once a
/// frame, and the application's pause and quit. Kept across scenes.
/// </summary>
public class UnityServiceManager : ManagerSingleton<UnityServiceManager>
{
	private List<IUnityService> _services = new List<IUnityService>();
	private List<IUnityService> _servicesToStart = new List<IUnityService>();

	protected override void Init()
	{
		base.Init();
		DontDestroyOnLoad( gameObject );
	}

	/// <summary>
	/// A service already registered stays as it is.
	/// </summary>
	public void Register( IUnityService service )
	{
		if ( !_services.Contains( service ) )
		{
			_services.Add( service );
			_servicesToStart.Add( service );
		}
	}

	void Update()
	{
		while ( _servicesToStart.Count > 0 )
		{
			IUnityService lo_Service = _servicesToStart[0];
			_servicesToStart.RemoveAt( 0 );
			lo_Service.Start();
		}

		foreach ( IUnityService lo_Service in _services.ToArray() )
		{
			lo_Service.Update();
		}
	}

	void OnApplicationPause( bool ab_Paused )
	{
		foreach ( IUnityService lo_Service in _services.ToArray() )
		{
			if ( ab_Paused )
			{
				lo_Service.OnApplicationPauseOrQuit();
			}
			else
			{
				lo_Service.OnApplicationUnpause();
			}
		}
	}

	void OnApplicationQuit()
	{
		foreach ( IUnityService lo_Service in _services.ToArray() )
		{
			lo_Service.OnApplicationPauseOrQuit();
		}
	}
}
