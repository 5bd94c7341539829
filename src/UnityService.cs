using UnityEngine;

/// <summary>
/// A service that is no MonoBehaviour: one instance of T for the game, created on first use and run
/// by the UnityServiceManager (Start, then Update every frame, and the pause and quit hooks).
/// </summary>
public abstract class UnityService<T> : IUnityService where T : UnityService<T>, new()
{
	private static T _instance;

	private bool _isPaused;

	public static T Instance
	{
		get
		{
			if ( _instance == null )
			{
				_instance = new T();
			}
			ManagerSingleton<UnityServiceManager>.Instance.Register( _instance );
			return _instance;
		}
	}

	public static void Instantiate()
	{
		T lo_Instance = Instance;
	}

	public bool IsPaused
	{
		get { return _isPaused; }
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnApplicationPauseOrQuit()
	{
		_isPaused = true;
	}

	public virtual void OnApplicationUnpause()
	{
		_isPaused = false;
	}
}
