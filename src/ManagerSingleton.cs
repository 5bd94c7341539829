using UnityEngine;

/// <summary>
/// One manager of type T (or of a subclass of T) for the whole game. Instance returns the registered
/// manager, else one found in the scene, else a new object that holds a new T.
/// </summary>
public abstract class ManagerSingleton<T> : MonoBehaviour where T : ManagerSingleton<T>
{
	protected static T _instance;

	private bool _isTheSingleton = true;

	public static T Instance
	{
		get
		{
			if ( _instance == null )
			{
				foreach ( T lo_Manager in FindObjectsOfType( typeof( T ) ) )
				{
					if ( lo_Manager._isTheSingleton )
					{
						_instance = lo_Manager;
						break;
					}
				}
			}
			if ( _instance == null )
			{
				// Awake registers the new manager.
				new GameObject( typeof( T ).Name ).AddComponent<T>();
			}
			return _instance;
		}
	}

	public static void Instantiate()
	{
		T lo_Instance = Instance;
	}

	public static bool IsValid()
	{
		return _instance != null;
	}

	/// <summary>
	/// False keeps this object from ever being the manager that Instance returns, even if Awake had
	/// already registered it.
	/// </summary>
	public bool IsTheSingleton
	{
		get { return _instance == this; }
		set
		{
			_isTheSingleton = value;
			if ( value )
			{
				_instance = (T)this;
			}
			else if ( _instance == this )
			{
				_instance = null;
			}
		}
	}

	protected virtual void Awake()
	{
		if ( _instance == null && _isTheSingleton )
		{
			_instance = (T)this;
		}
		Init();
	}

	protected virtual void Init()
	{
	}
}
