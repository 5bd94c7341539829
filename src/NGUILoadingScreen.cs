using UnityEngine;

/// <summary>
/// The loading screen GameFlowManager shows over a scene change. It stays until the new scene has
/// loaded and CallbackCheckIfLoadingComplete, when set, answers true; then it raises
/// CallbackLoadingScreenDissapear and goes away.
/// </summary>
public class NGUILoadingScreen : MonoBehaviour
{
	public delegate void LoadingScreenDissapearDelegate();
	public delegate bool CheckIfLoadingCompleteDelegate();

	public static LoadingScreenDissapearDelegate CallbackLoadingScreenDissapear;
	public static CheckIfLoadingCompleteDelegate CallbackCheckIfLoadingComplete;

	void Update()
	{
		if ( Application.isLoadingLevel || ( CallbackCheckIfLoadingComplete != null && !CallbackCheckIfLoadingComplete() ) )
		{
			return;
		}
		if ( CallbackLoadingScreenDissapear != null )
		{
			CallbackLoadingScreenDissapear();
		}
		Destroy( gameObject );
	}
}
