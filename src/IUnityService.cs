using UnityEngine;

/// <summary>
/// Generic interface for a unity service (entry point for each game).
/// Provide update functions and entry points.
/// </summary>
public interface IUnityService
{
	/// <summary>
	/// Intended to mirror the Unity MonoBehaviour callbacks that a single entry point forwards to.
	/// </summary>
	bool IsPaused { get; }
	
	void Start();
	void Update();
	void OnApplicationPauseOrQuit();
	void OnApplicationUnpause();
}
