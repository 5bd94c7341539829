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
	/// Pauses the game behind the pause menu.
	/// </summary>
	public void Pause()
	{
		GameFlowManager.SetPause( true );
		ShowWindow( "PauseMenu" );
	}

	public void Resume()
	{
		HideWindow( "PauseMenu" );
		GameFlowManager.SetPause( false );
	}
}
