/*
 * A window whose ReturnToMenu action calls GameManager.ReturnToMenu(false).
 */
using UnityEngine;

public class TempEndScreen : UIWindow
{
	public void ReturnToMenu()
	{
		ManagerSingleton<GameManager>.Instance.ReturnToMenu( false );
	}
}
