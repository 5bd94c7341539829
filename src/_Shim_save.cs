// temporary, deleted at merge
using System.IO;
using UnityEngine;
public class AudioManager : ManagerSingleton<AudioManager> { public void StopAllMusic() {} public void StopAllSounds() {} public bool IsSoundPlaying() { return false; } public float VolumeFactorForPause { get; set; } public float MusicVolumeFactorForSettings { get; set; } public float SFXVolumeFactorForSettings { get; set; } }
public class BundleInfo { public delegate void OnBundleLoadSucceededDelegate(BundleInfo b, object c); public delegate void OnBundleLoadFailedDelegate(BundleInfo b, ErrorCode e, string s, object c); public enum ErrorCode { None } public void UnloadBundle(bool b = false) {} }
public class BundleDownloadManager : UnityService<BundleDownloadManager> { public void LoadBundle(string n, bool u, BundleInfo.OnBundleLoadSucceededDelegate ok, BundleInfo.OnBundleLoadFailedDelegate f, object d = null) { f(null, BundleInfo.ErrorCode.None, "", d); } }
public static class BundleInfoPlugin { public static DirectoryInfo GetBundleDirectory() { return null; } }
public static class BundleTags { public enum iDeviceGeneration { None } }
public class MessagePopup : MonoBehaviour { public static MessagePopup Instance { get { return null; } } public bool IsClosed { get { return true; } } }
public class SellariaLocalization { public static SellariaLocalization Instance = new SellariaLocalization(); public string GetValue(string k) { return k; } public string GetValue(string k, out bool m) { m = false; return k; } public string GetCurrencyCode() { return ""; } public string GetCurrentLanguageCode() { return ""; } public string GetLocaleCountry() { return ""; } }
public class WebManager : ManagerSingleton<WebManager> { public void ShowWebpage(string u) {} }
