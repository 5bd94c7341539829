// The host's part: builds the download scene ("DownloadScene"): a UI root with the window manager, and
// under it the download screen with a blank child for each label, slider and object it refers to.
using UnityEngine;

public static class DownloadScenes
{
	public static void Register()
	{
		Host.Scenes["DownloadScene"] = () =>
		{
			GameObject lo_Root = new GameObject( "UIRoot" );
			lo_Root.AddComponent<UIManager>();
			DownloadingScreen lo_Screen = new GameObject( "DownloadingScreen" ).AddComponent<DownloadingScreen>();
			lo_Screen.transform.parent = lo_Root.transform;
			UIPrefabs.FillReferences( lo_Screen );
		};
	}
}
