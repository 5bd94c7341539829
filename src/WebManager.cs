using UnityEngine;

/// <summary>
/// Shows web pages, outside the game (Application.OpenURL). A page counts as showing until the
/// player comes back from it: with the back key, or when the game returns to the foreground.
/// Kept across scenes.
/// </summary>
public class WebManager : ManagerSingleton<WebManager>
{
	public delegate void ShowWebPageDelegate( bool ab_Show );

	/// <summary>
	/// Raised with true when a page shows and with false when it goes.
	/// </summary>
	public event ShowWebPageDelegate OnShowWebPage;

	private bool _isActive;
	private bool _isLoadingScene;

	/// <summary>
	/// Set before a scene change; no page opens until the new scene has loaded.
	/// </summary>
	public bool IsLoadingScene
	{
		set { _isLoadingScene = value; }
	}

	protected override void Init()
	{
		DontDestroyOnLoad( gameObject );
	}

	public bool IsActive()
	{
		return _isActive;
	}

	public void ShowWebpage( string az_Url )
	{
		if ( _isLoadingScene )
		{
			return;
		}
		SetActive( true );
		Application.OpenURL( az_Url );
	}

	void Update()
	{
		if ( _isLoadingScene && !GameFlowManager.IsLoading() )
		{
			_isLoadingScene = false;
		}
	}

	/// <summary>
	/// In LateUpdate, so the windows, which ignore the back key while a page shows, have already
	/// seen it.
	/// </summary>
	void LateUpdate()
	{
		if ( _isActive && Input.GetKeyUp( KeyCode.Escape ) )
		{
			SetActive( false );
		}
	}

	void OnApplicationPause( bool ab_Pause )
	{
		if ( _isActive && !ab_Pause )
		{
			SetActive( false );
		}
	}

	private void SetActive( bool ab_Active )
	{
		_isActive = ab_Active;
		if ( OnShowWebPage != null )
		{
			OnShowWebPage( ab_Active );
		}
	}
}
