using UnityEngine;

/// <summary>
/// The in-game pause menu, shown by GameUIManager.Pause over the paused game: back to the game, the
/// level again from its start, the in-game settings (whose Back comes back here), or back to the
/// main menu.
/// </summary>
public class PauseMenu : UIWindow
{
	private void OnResumeClicked()
	{
		GameUIManager.Instance.Resume();
	}

	private void OnRestartClicked()
	{
		GameUIManager.Instance.Resume();
		ManagerSingleton<GameManager>.Instance.RestartLevel();
	}

	private void OnSettingsClicked()
	{
		Close();
		GameUIManager.Instance.ShowWindow("SettingsMenu");
	}

	private void OnQuitClicked()
	{
		ManagerSingleton<GameManager>.Instance.ReturnToMenu();
	}
}
