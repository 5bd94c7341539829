using System.Collections;
using UnityEngine;

/// <summary>
/// Wrapper of the device's full-screen movie player. The game waits while a movie plays; once the
/// movie has ended or the player has skipped it, OnMovieDidFinished is raised.
/// </summary>
public class SellariaMoviePlayer : ManagerSingletonPlugins<SellariaMoviePlayer>
{
	public delegate void MovieDidFinishedDelegate();
	public event MovieDidFinishedDelegate OnMovieDidFinished;

	/// <summary>
	/// The engine's player has no volume of its own: the movie plays at the device's volume.
	/// </summary>
	public void PlayMovie(string path, float volume)
	{
		StartCoroutine(PlayMovieRoutine(path));
	}

	private IEnumerator PlayMovieRoutine(string path)
	{
		Handheld.PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.CancelOnInput);
		// The game resumes on the frame after the movie.
		yield return null;

		if (OnMovieDidFinished != null)
		{
			OnMovieDidFinished();
		}
	}
}
