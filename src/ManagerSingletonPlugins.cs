using UnityEngine;

/// <summary>
/// Singleton of a native plug-in's wrapper: its object is named after the type, so the plug-in's
/// messages find it, and it is kept across scenes.
/// </summary>
public abstract class ManagerSingletonPlugins<T> : ManagerSingleton<T> where T : ManagerSingletonPlugins<T>
{
	protected override void Init()
	{
		base.Init();
		name = typeof( T ).Name;
		DontDestroyOnLoad( gameObject );
	}
}
