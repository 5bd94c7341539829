using UnityEngine;

/// <summary>
/// Level info (serializable)
/// </summary>
[System.Serializable]
public class LevelInfo
{
    /// <summary>
    /// Name of the level
    /// </summary>
    [SerializeField]
    private string                   mo_Name;
    /// <summary>
    /// Unity serialises the private field; this property only wraps it.
    /// </summary>
    public string                    Name
    {
        get { return mo_Name; }
        set { mo_Name = value; }
    }

    /// <summary>
    /// Name of the localization string
    /// </summary>
    [SerializeField]
    private string                   mo_String;
    /// <summary>
    /// This holds the localization key, not the displayed text.
    /// </summary>
    public string                    String
    {
        get { return mo_String; }
        set { mo_String = value; }
    }

    /// <summary>
    /// Name of the loading screen name
    /// </summary>
    [SerializeField]
    private string                   mo_LoadingScreen;
    /// <summary>
    /// This holds the name of the loading screen scene to use for this level.
    /// </summary>
    public string                    LoadingScreen
    {
        get { return mo_LoadingScreen; }
        set { mo_LoadingScreen = value; }
    }
}
