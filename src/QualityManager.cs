/*
 * Lazily created singleton that picks the Unity quality level for the device. Instance and
 * Instantiate load the Services/QualitySettings resource and clone it when no instance exists. The
 * clone's Awake stores itself in _instance and sets the quality level: the top preset when the
 * device model is listed in HighQualityAndroidDevices, otherwise 0. IsDisabledOnDevice lets other
 * code ask whether a named feature is off for this device generation.
 */
using UnityEngine;

public class QualityManager : MonoBehaviour
{
	protected static QualityManager _instance = null;
    public bool UseHighResShadow = true;
    public int MinimumQualityForTransparent = 1;

	// list of settings that we can control for each device, extend this as needed
	public QualitySetting[] Settings;

    public string[] HighQualityAndroidDevices;

    public bool DeactivateInsteadOfTransparent = false;
    public bool TestAllSettingsDisabled = false;

    [System.Serializable]
    public class QualitySetting
    {
        public string Setting;
        public BundleTags.iDeviceGeneration DisableOnLowerThan;
    }

	public static string SingletonName
	{
		get { return "QualityManagerSingleton"; }
	}

	public static bool IsValid()
	{
		return _instance != null;
	}

	public static QualityManager Instance
	{
		get 
		{ 
			Instantiate();
			return _instance; 
		}
	}	

	public static void Instantiate()
	{
		if (_instance == null)
		{
			Instantiate(Resources.Load("Services/QualitySettings"));	
		}

	}

	/// <summary>
	/// TestAllSettingsDisabled forces true for every setting. Otherwise the first entry with this
	/// name decides: true only on a known generation below its DisableOnLowerThan. Unlisted names
	/// and an unknown generation give false.
	/// </summary>
	public bool IsDisabledOnDevice(string setting)
	{

		if (TestAllSettingsDisabled)
		{
			return true;
		}
		
		foreach(QualitySetting qualitySetting in Settings)
		{
            // A listed setting is disabled on a known device generation below its threshold.
            if (qualitySetting.Setting == setting)
                return BundleConfig.Instance.CurrentiDeviceGeneration != iDeviceGeneration.None &&
                    BundleConfig.Instance.CurrentiDeviceGeneration < qualitySetting.DisableOnLowerThan;
            
		}

		return false;
	}

	protected void Awake()
	{
		_instance = this;

        QualitySettings.SetQualityLevel(GetQualityForCurrentDevice());
        
		// Set to true here whatever the inspector holds.
		UseHighResShadow = true;
	}

    /// <summary>
    /// Case-insensitive exact match of the device model against the list, without the trimming
    /// GetQualityForCurrentDevice applies.
    /// </summary>
    public bool StringListContains(ref string[] p_DeviceList)
    {
        foreach (string item in p_DeviceList)
        {
            if (SystemInfo.deviceModel.ToLower() == item.ToLower())
            {
                return true;
            }
        }

        return false;
    }

    public int GetQualityForCurrentDevice()
    {
                
        var deviceModel = SystemInfo.deviceModel.ToLower();        
        foreach (string device in HighQualityAndroidDevices)
        {
            var deviceInList = device.ToLower().Trim();
            if (deviceInList == deviceModel)
            {
                //We are on the best preset!
                return (QualitySettings.names.Length - 1);
            }
        }

        return 0;
    }
}
