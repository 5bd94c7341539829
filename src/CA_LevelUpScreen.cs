using UnityEngine;

/// <summary>
/// Level up screen that is displayed at the end of a level when the player has enough XP to level up.
/// </summary>
public class CA_LevelUpScreen : UIWindow
{
    [SerializeField]
    UILabel _labelLevel = null;

    /// <summary>
    /// -1 is never a shown level, so the first assignment always writes the label.
    /// </summary>
    int _levelShownValue = -1;   // Value of level shown last frame. Used to check if level label needs to be updated

    public UILabel LabelLevel
    {
        get
        {
            return _labelLevel;
        }
    }

    public int Level
    {
        set
        {
            //Check if level changed
            if (_levelShownValue != value)
            {
                _levelShownValue = value;
                _labelLevel.text = _levelShownValue.ToString();
            }
        }
    }

    public override void Open()
    {
        base.Open();

        // Stored levels count from 0 and the screen shows them from 1, so stored level 4 displays
        // as 5.
        Level = GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1; // User wants 1 base level
    }

    public void Next()
    {  
    }
}
