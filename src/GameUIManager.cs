using UnityEngine;

/// <summary>
/// The window manager of a minigame's scene: the HUD, the pause menu and the end-of-game screens.
/// </summary>
public class GameUIManager : UIManager
{
	/// <summary>
	/// The scene's window manager, when it is a game one.
	/// </summary>
	public static new GameUIManager Instance
	{
		get { return ManagerSingleton<UIManager>.Instance as GameUIManager; }
	}

	public void ShowTallyScreen()
	{
		ShowWindow( "TallyScreen" );
	}

	/// <summary>
	/// Pauses the game behind the pause menu, and tells the game manager.
	/// </summary>
	public void Pause()
	{
		GameFlowManager.SetPause( true );
		ManagerSingleton<GameManager>.Instance.OnGamePause( true );
		ShowWindow( "PauseMenu" );
	}

	/// <summary>
	/// Back to the game from the pause menu, or from the end screens when the level restarts: the
	/// HUD shows again.
	/// </summary>
	public void Resume()
	{
		HideWindow( "PauseMenu" );
		ShowWindow( "HUD" );
		GameFlowManager.SetPause( false );
		ManagerSingleton<GameManager>.Instance.OnGamePause( false );
	}
}
