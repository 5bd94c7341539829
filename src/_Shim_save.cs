// temporary, deleted at merge
using System.IO;
using UnityEngine;
public class MessagePopup : MonoBehaviour { public static MessagePopup Instance { get { return null; } } public bool IsClosed { get { return true; } } }
public class SellariaLocalization { public static SellariaLocalization Instance = new SellariaLocalization(); public string GetValue(string k) { return k; } public string GetValue(string k, out bool m) { m = false; return k; } public string GetCurrencyCode() { return ""; } public string GetCurrentLanguageCode() { return ""; } public string GetLocaleCountry() { return ""; } }
public class WebManager : ManagerSingleton<WebManager> { public void ShowWebpage(string u) {} }
