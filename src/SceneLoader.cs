using UnityEngine;

/// <summary>
/// Loads the next scene, set on the component, behind its loading screen.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	public string NextSceneName;
	public string LoadingScreenPrefabName;

	private bool _isSceneRequested;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if ( !_isSceneRequested )
		{
			_isSceneRequested = true;
			GameFlowManager.LoadScene( NextSceneName, LoadingScreenPrefabName );
		}
	}
}
