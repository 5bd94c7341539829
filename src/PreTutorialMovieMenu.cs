/*
 * Plays the tutorial movie for the current minigame. When it ends, it either goes back to level
 * selection or starts the game at difficulty 0. Movie names come from a static table indexed by
 * the minigame value, and the base class plays whatever GetMovieName returns. The first playback
 * error retries once from the mp4 in the bundle directory. The audio manager's pause volume factor
 * is set to 0 while the menu exists and back to 1 when it is destroyed.
 */
using UnityEngine;

public class PreTutorialMovieMenu : GenericMovieMenu
{
    private static string[] _tutorialMovies = new string[] { "Video_Tutorial_CA", 
                                                             "Video_Tutorial_TC",
                                                             "Video_Tutorial_ATP", 
                                                             "Video_Tutorial_HAS", 
                                                             "Video_Tutorial_DSTT",
                                                             "Video_Tutorial_SS" }; 
    
    /// <summary>
    /// Read only in OnMovieFinished, to choose between returning to level selection and starting
    /// the game.
    /// </summary>
    public static bool ReturnToStageSelectAfterMovie;
    
    /// <summary>
    /// Counts bundle retries in the current enable cycle; OnEnable resets it to 0.
    /// </summary>
    private int _tryCount;
    
    protected override void Awake()
    {
        Debug.Log("PreTutorialMovieMenu.Awake()");
        base.Awake();
        ManagerSingleton<AudioManager>.Instance.VolumeFactorForPause = 0.0f;
    }
    
    public static bool TutorialMovieExists(GameManager.Minigame minigame)
    {
        // True when the local asset path manager reports a non-empty path for the movie name, or
        // when the mp4 exists in the bundle directory. With no bundle directory, the second test
        // checks an empty path, which File.Exists reports as false.
        return !string.IsNullOrEmpty(ManagerSingleton<LocalAssetPathManager>.Instance.GetLocalAssetPathInfo(GetTutorialMovieName(minigame)).FilePath) || System.IO.File.Exists(GetTutorialMovieFullpath(minigame));
    }

    public static string GetTutorialMovieName(GameManager.Minigame minigame)
    {
        // The assert bound, the minigame count, must match the array length above.
        DebugTools.Assert((int)minigame < (int)GameManager.Minigame.Count, string.Format("PreTutorialMovieMenu - GetTutorialMovie() Invalid GameManager.CurrentMinigame {0}\n", minigame));
        return _tutorialMovies[(int)minigame];
    }
    
    public static string GetTutorialMovieFullpath(GameManager.Minigame minigame)
    {
        System.IO.DirectoryInfo directory = BundleInfoPlugin.GetBundleDirectory();
        
        if ( directory != null )
        {
            // For minigame 0 this gives the bundle directory's full name, then '/', then
            // "Video_Tutorial_CA.mp4".
            return directory.FullName + System.IO.Path.AltDirectorySeparatorChar + GetTutorialMovieName(minigame) + ".mp4";
            
        }
        return string.Empty;
    }
    
    protected override string GetMovieName()
    {
        return GetTutorialMovieName(GameManager.CurrentMinigame);
    }
    
    protected override void OnDestroy()
    {
        Debug.Log("PreTutorialMovieMenu.OnDestroy()");
        base.OnDestroy();
        ManagerSingleton<AudioManager>.Instance.VolumeFactorForPause = 1f;
        
    }
    
    protected override void OnEnable()
    {
        _tryCount = 0;
        base.OnEnable();
    }
    
    protected override void OnMovieFinished()
    {
        Debug.Log("PreTutorialMovieMenu.OnMovieFinished()");
        base.OnMovieFinished();
        if (ReturnToStageSelectAfterMovie)
        {
            Debug.Log("PreTutorialMovieMenu.OnMovieFinished() - _returnToStageSelectAfterMovie==true");
            LevelSelect.AutoOpenInfoScreen = true;
            ManagerSingleton<GameManager>.Instance.ReturnToLevelSelection(false);
            
        }
        else
        {
            Debug.Log("PreTutorialMovieMenu.OnMovieFinished() - _returnToStageSelectAfterMovie==false");
            GameManager.SelectedDifficulty = 0;
            GameManager.StartGame();
        }
    }
    
    protected void StartVideoFromBundle()
    {
        Debug.Log("PreTutorialMovieMenu.StartVideoFromBundle()*");
        
        string path = "jar:" + GetTutorialMovieFullpath(GameManager.CurrentMinigame);
        
        Debug.Log("PreTutorialMovieMenu - amps Video not found, try local path:" + path);
        ++_tryCount;
        
        SellariaMoviePlayer.Instance.PlayMovie(path, ManagerSingleton<SettingsManager>.Instance.GameSettings.SFXVolume);
    }
    
    protected override void OnMovieError()
    {
	    Debug.Log("PreTutorialMovieMenu.OnMovieError()");
        // The first error calls StartVideoFromBundle, which raises _tryCount to 1. A second error
        // in the same enable cycle then goes to the base error handling instead of retrying again.
        if (_tryCount>=1)
        {
            Debug.LogError("PreTutorialMovieMenu - OnMovieError - 2 errors ???? Invalid file - error in amps system");
            base.OnMovieError();
            return;
        }
        
        StartVideoFromBundle();
    }
}
