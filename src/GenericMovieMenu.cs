using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using gameshow.util;

public abstract class GenericMovieMenu : MonoBehaviour
{
	#region Class members
	private string _lastFileName;
	#endregion

	#region Abstract and virtual methods
	/// <summary>
	/// Should return the name of the movie file to load.
	/// </summary>
	/// <returns>
	/// The movie name.
	/// </returns>
	protected abstract string GetMovieName();

	protected virtual void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so the menu follows the player's finish
		// event for its whole life.
		SellariaMoviePlayer.Instance.OnMovieDidFinished += OnMovieFinished;
	}

	protected virtual void OnDestroy()
	{
		// Unsubscribe in case the LocalAssetPathManager is still looking for the movie asset path.
		if (_lastFileName != null)
		{
			ManagerSingleton<LocalAssetPathManager>.Instance.CancelRequest(_lastFileName, PlayMovie);
			_lastFileName = null;
		}
		// The player singleton may be gone already during teardown, so it is only touched if still
		// valid.
		if (SellariaMoviePlayer.IsValid())
		{
			SellariaMoviePlayer.Instance.OnMovieDidFinished -= OnMovieFinished;
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected virtual void OnEnable()
	{
		Debug.Log("GenericMovieMenu - Start");

		// Without a valid AmpsGameManager the movie is skipped on a later frame instead of being
		// requested.
		if (!ManagerSingleton<AmpsGameManager>.IsValid())
		{
			StartCoroutine(SkipDelayed());
			return;
		}

		StartRequestForLoad(GetMovieName());
	}

	/// <summary>
	/// Called when the movie has finished playing. (ClickButton was pressed or the movie just finished)
	/// </summary>
	protected virtual void OnMovieFinished()
	{
		// Unsubscribe in case the LocalAssetPathManager is still looking for the movie asset path.
		if (_lastFileName != null)
		{
			ManagerSingleton<LocalAssetPathManager>.Instance.CancelRequest(_lastFileName, PlayMovie);
			_lastFileName = null;
		}
	}
	#endregion

	#region Protected and private methods
	protected void StartRequestForLoad(string fileName)
	{
		// Unsubscribe in case the LocalAssetPathManager is may already present a file path.
		if (_lastFileName != null)
		{
			// Only one load request is pending at a time; the previous one is cancelled before a
			// new file is requested.
			ManagerSingleton<LocalAssetPathManager>.Instance.CancelRequest(_lastFileName, PlayMovie);
		}

		_lastFileName = fileName;
		Debug.Log(string.Format("Start RequestForLoad {0}", fileName));
		ManagerSingleton<LocalAssetPathManager>.Instance.RequestForLoad(fileName, PlayMovie);
	}

	/// <summary>
	/// Called when the data manager has downloaded the movie file.
	/// </summary>
	/// <param name="fileName">
	/// The file name.
	/// </param>
	/// <param name="filePath">
	/// The file path, or null if it has failed
	/// </param>
	private void PlayMovie(string fileName, string filePath)
	{
		// Unsubscribe from the movie loading as soon as we have the file path, in case we get cancelled.
		//  We shouldn't get a double call to OnMovieLoaded, so we don't set _lastFilePath to null.
		ManagerSingleton<LocalAssetPathManager>.Instance.CancelRequest(_lastFileName, PlayMovie);

		Debug.LogError(string.Format("GenericMovieMenu - PlayMovie {0} - {1}", fileName, filePath));

		// A null or empty path means the asset could not be found, so the menu skips instead of
		// playing.
		if (string.IsNullOrEmpty(filePath))
		{
			OnMovieError();
			return;
		}

		// Movie volume follows the SFX setting.
		SellariaMoviePlayer.Instance.PlayMovie(filePath, ManagerSingleton<SettingsManager>.Instance.GameSettings.SFXVolume);
	}

	protected virtual void OnMovieError()
	{
		StartCoroutine(SkipDelayed());
	}

	protected IEnumerator SkipDelayed()
	{
		// Waiting one frame while a scene is loading stops a second movie play from starting
		// before the transition.
		if(Application.isLoadingLevel || GameFlowManager.IsLoading())
		{
			// give the app time to start loading the next level! Otherwise you double-play the videos
			yield return null;
		}

		Skip();
	}
	#endregion

	#region Public methods
	public void Skip()
	{
		OnMovieFinished();
	}

	#endregion
}
