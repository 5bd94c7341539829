/*
 * Lazily created singleton that maps each ad zone enum value to a zone id string read from
 * BuildConfig_Data, alongside the publisher id. Zone ids are stored in an array indexed by the
 * enum's integer value, so the enum must keep consecutive values starting at 0. GetAdType
 * classifies the three game-phase zones as interstitials and every other value as a banner.
 */
using System;

public class BurstlyIds
{
    public enum ZoneIdTypes
    {
        PreGame = 0,
        MidGame,
        PostGame,
        MainMenuBanner,
        PauseMenuBanner,
        EndLevelMenuBanner
    }

    private string[] _zoneIds;
    private string _publisherId;

    private static BurstlyIds _instance = null;

    public BurstlyIds()
    {
        // The array is sized from the number of enum names, so an enum member added without an
        // assignment below leaves its slot null.
        _zoneIds = new string[Enum.GetNames(typeof(ZoneIdTypes)).Length];
        _publisherId = BuildConfig_Data.Instance.BurstlyPublisherId;
        _zoneIds[(int)ZoneIdTypes.PreGame] = BuildConfig_Data.Instance.BurstlyPreGameInterstitialId;
        _zoneIds[(int)ZoneIdTypes.MidGame] = BuildConfig_Data.Instance.BurstlyMidGameInterstitialId;
        _zoneIds[(int)ZoneIdTypes.PostGame] = BuildConfig_Data.Instance.BurstlyPostGameInterstitialId;

        _zoneIds[(int)ZoneIdTypes.MainMenuBanner] = BuildConfig_Data.Instance.BurstlyMainMenuBannerId;
        _zoneIds[(int)ZoneIdTypes.PauseMenuBanner] = BuildConfig_Data.Instance.BurstlyPauseMenuBannerId;
        _zoneIds[(int)ZoneIdTypes.EndLevelMenuBanner] = BuildConfig_Data.Instance.BurstlyEndLevelMenuBannerId;
    }

    public static BurstlyIds Instance
    {
        get
        {
            if(_instance == null)
            {
                // The config is read once, on first access; later changes to BuildConfig_Data are
                // not picked up by the cached instance.
                _instance = new BurstlyIds();
            }

            return _instance;
        }
    }

    public string PublisherId
    {
        get { return _publisherId; }
    }

    public string GetZoneIdString(ZoneIdTypes zoneIdType)
    {
        return _zoneIds[(int)zoneIdType];
    }

    public BurstlyPlugin.AdType GetAdType(ZoneIdTypes p_ZoneId)
    {
        switch (p_ZoneId)
        {
            case ZoneIdTypes.PreGame:
            case ZoneIdTypes.MidGame:
            case ZoneIdTypes.PostGame:
                {
                    return BurstlyPlugin.AdType.Interstitial;
                }
            case ZoneIdTypes.MainMenuBanner:
            case ZoneIdTypes.PauseMenuBanner:
            case ZoneIdTypes.EndLevelMenuBanner:
     
            default:
                {
                    return BurstlyPlugin.AdType.Banner;
                }
        }
    }
}
