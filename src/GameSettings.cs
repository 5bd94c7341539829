//-----------------------------------------------------------------------------
//  CLASS : GameSettings
//-----------------------------------------------------------------------------

[System.Serializable]
public class GameSettings : System.ICloneable
{
    // Members.
    public bool UseAccelerometer;
    public float AccelerometerSensitivity;
    public bool EnableSubtitles;
    public float MusicVolume;
    public float SFXVolume;

    // Functions.
    public GameSettings()
    {
        // Every new instance, including one XmlSerializer creates before reading a file, starts
        // from these defaults, so fields missing from the file keep them.
        FactoryReset();
    }

    public void FactoryReset()
    {
        UseAccelerometer			= false;
        AccelerometerSensitivity    = 0.5f;
        EnableSubtitles				= false;		
        MusicVolume					= 1f;
        SFXVolume					= 1f;
    }

    #region ICloneable Members

    public object Clone()
    {
        // Copies all five fields into a new instance; they are value types, so the copy shares
        // nothing with the original.
        return new GameSettings { UseAccelerometer = this.UseAccelerometer,
            AccelerometerSensitivity = this.AccelerometerSensitivity,
            EnableSubtitles = this.EnableSubtitles,            
            MusicVolume = this.MusicVolume,
            SFXVolume = this.SFXVolume,
        };
    }
    #endregion
}   // End GameSettings.
