using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the game from scene to scene behind a loading screen, and holds the game's pause.
/// </summary>
public static class GameFlowManager
{
	private static GameObject _loadingScreen;
	private static bool _isPaused;

	/// <summary>
	/// Shows the loading screen prefab found under Resources (it stays across the load and goes away
	/// by itself) and loads the scene, which starts unpaused. Once it is loaded, the bundles of its
	/// CDN assets and atlases are loaded into them.
	/// </summary>
	public static void LoadScene( string scene, string loadingScreenPrefab )
	{
		GameObject lo_Prefab = Resources.Load( loadingScreenPrefab ) as GameObject;
		if ( lo_Prefab != null )
		{
			_loadingScreen = Object.Instantiate( lo_Prefab ) as GameObject;
			Object.DontDestroyOnLoad( _loadingScreen );
		}
		_isPaused = false;
		Application.LoadLevel( scene );
		ManagerSingleton<CDNBundleManager>.Instance.StartCoroutine( ReloadBundlesWhenLoaded() );
	}

	private static IEnumerator ReloadBundlesWhenLoaded()
	{
		while ( Application.isLoadingLevel )
		{
			yield return null;
		}
		ManagerSingleton<CDNBundleManager>.Instance.ReloadBundles();
	}

	/// <summary>
	/// True from LoadScene until the scene is loaded and the loading screen has gone.
	/// </summary>
	public static bool IsLoading()
	{
		return Application.isLoadingLevel || _loadingScreen != null;
	}

	public static bool IsPaused()
	{
		return _isPaused;
	}

	public static void SetPause( bool ab_Pause )
	{
		_isPaused = ab_Pause;
	}
}
