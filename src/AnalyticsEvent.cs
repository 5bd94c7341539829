/*
 * Builds analytics events as ordered lists of name/value ELVOFENParams and hands each list
 * straight to ELVOFENAnalytics.Instance.LogEvent under an event name. Every Send method except
 * SendPaymentAction adds a player_id, which is the device's unique identifier, so players are
 * identified per device. Numbers become strings through ToString, and item fields are JSON text
 * built by concatenation. A static queue can hold events and flush them in order. showWebPage ties
 * a page-view event to opening the page through WebManager, and that page-view event also sets the
 * flag that CanSendFirstPlayerInfoLogEvent reads.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;

/// <summary>
/// Static helpers; each Send method builds a new parameter list and logs one event through
/// ELVOFENAnalytics.
/// </summary>
public class AnalyticsEvent : MonoBehaviour
{
    /// <summary>
    /// Set to true by SendPageViewLogEvent; nothing in this class sets it back to false, so once
    /// set, CanSendFirstPlayerInfoLogEvent returns false for the rest of the run.
    /// </summary>
    public static bool isPlayerInfoLogEventSent = false;

    public static bool CanSendFirstPlayerInfoLogEvent()
    {
        return !isPlayerInfoLogEventSent;
    }

    public static void DebugLog(string s)
    {
    }

    public static void SendGameAction(string context, string action, string type, string message, int level)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        
        //OBLIGATORY
        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));            
        elvofenParamsList.Add(new ELVOFENParams("context", context));
        elvofenParamsList.Add(new ELVOFENParams("action", action));
        elvofenParamsList.Add(new ELVOFENParams("type", type));
        elvofenParamsList.Add(new ELVOFENParams("message", message));
        elvofenParamsList.Add(new ELVOFENParams("level", level.ToString())); 

        ELVOFENAnalytics.Instance.LogEvent("game_action", elvofenParamsList);
    }

    public static void SendAdAction(string creative, string placement, string type)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        
        //OBLIGATORY
        elvofenParamsList.Add(new ELVOFENParams("method", "ad_action"));        
        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));            
        elvofenParamsList.Add(new ELVOFENParams("Creative", creative));
        elvofenParamsList.Add(new ELVOFENParams("placement", placement));
        elvofenParamsList.Add(new ELVOFENParams("type", type));

        ELVOFENAnalytics.Instance.LogEvent("ad_action", elvofenParamsList);
    }

    public static void SendNavigationOption(string button_pressed, string from_location, string to_location, string target_url)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        
        //OBLIGATORY
        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));            
        elvofenParamsList.Add(new ELVOFENParams("button_pressed", button_pressed));
        elvofenParamsList.Add(new ELVOFENParams("from_location", from_location));
        elvofenParamsList.Add(new ELVOFENParams("to_location", to_location));
        elvofenParamsList.Add(new ELVOFENParams("target_url", target_url));

        ELVOFENAnalytics.Instance.LogEvent("navigation_option", elvofenParamsList);
    }

    public static void SendTimingAction(string location, float elapsedTime)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        
        //OBLIGATORY
        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));            
        elvofenParamsList.Add(new ELVOFENParams("location", location));
        // float.ToString uses the current culture, so 1.5 seconds may be sent as "1.5" or "1,5"
        // depending on the device locale.
        elvofenParamsList.Add(new ELVOFENParams("elapsed_time", elapsedTime.ToString()));

        ELVOFENAnalytics.Instance.LogEvent("timing", elvofenParamsList);
    }

    public static void SendPaymentAction(float price, string itemId)
    {
        StoreItem itemInfo = ManagerSingleton<InAppPurchasesManager>.Instance.GetItemInfo(itemId);
        string currencyCode = (itemInfo != null) ? ((itemInfo.currencyCode != null) ? itemInfo.currencyCode : "NULL") : "NULL";
        currencyCode = SellariaLocalization.Instance.GetCurrencyCode();

        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        
        //OBLIGATORY
        elvofenParamsList.Add(new ELVOFENParams("method", "payment_action"));        
        // Locale is the language code and the country joined by an underscore, e.g. "en" and "US"
        // give "en_US".
        elvofenParamsList.Add(new ELVOFENParams("locale", SellariaLocalization.Instance.GetCurrentLanguageCode() + "_" + SellariaLocalization.Instance.GetLocaleCountry()));        
        // The price is negated, so a 0.99 purchase is logged with amount_paid "-0.99".
        elvofenParamsList.Add(new ELVOFENParams("amount_paid", (-price).ToString()));
        elvofenParamsList.Add(new ELVOFENParams("currency", currencyCode));             
        // The item field is JSON text with a fixed count of 1, e.g. itemId "coins_100" gives
        // {"item_id":"coins_100", "item_count":"1"}.
        elvofenParamsList.Add(new ELVOFENParams("item", "{\"item_id\":\"" + itemId + "\", \"item_count\":\"1\"}"));               
        elvofenParamsList.Add(new ELVOFENParams("type", "Pack of coins"));
        elvofenParamsList.Add(new ELVOFENParams("subtype", "Coins"));

        ELVOFENAnalytics.Instance.LogEvent("payment_action", elvofenParamsList);
    }

    public static void SendInAppCurrencyAction(int price, string type, string itemId, int itemCount, int balance, string context, int level)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        
        //OBLIGATORY
        elvofenParamsList.Add(new ELVOFENParams("method", "in_app_currency_action"));
        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));            
        // The int price is negated and then cast to float, so spending 50 coins logs amount "-50".
        elvofenParamsList.Add(new ELVOFENParams("amount", ((float)-price).ToString()));        
        elvofenParamsList.Add(new ELVOFENParams("type", type));

        elvofenParamsList.Add(new ELVOFENParams("subtype", "consumable"));        
        // Unlike the payment event, item_count here comes from itemCount, e.g. 3 gives
        // "item_count":"3".
        elvofenParamsList.Add(new ELVOFENParams("item", "{\"item_id\":\"" + itemId + "\", \"item_count\":\"" + itemCount + "\"}"));                             
        elvofenParamsList.Add(new ELVOFENParams("context", context));        
        elvofenParamsList.Add(new ELVOFENParams("balance", balance.ToString()));        
        elvofenParamsList.Add(new ELVOFENParams("level", level.ToString()));                             
        elvofenParamsList.Add(new ELVOFENParams("currency", "Coins"));                             

        ELVOFENAnalytics.Instance.LogEvent("in_app_currency_action", elvofenParamsList);
    }

    public static string GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Uses the same source as GetDeviceID, so the player id and the device id are equal in every
    /// event.
    /// </summary>
    public static string GetPlayerID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Pairs an event name with its parameter list so the event can be sent later; the list is kept
    /// by reference, so changes the caller makes after queuing are seen when it is sent.
    /// </summary>
    public class AccumulateLogEvent
    {
        public AccumulateLogEvent(string eventId, List<ELVOFENParams> elvofenParamsList)
        {
            mEventId = eventId;
            mELVOFENParamsList = elvofenParamsList;
        }

        public string EventId
        {
            get { return mEventId; }
        }

        private string mEventId;

        public List<ELVOFENParams> ELVOFENParamsList
        {
            get { return mELVOFENParamsList; }
        }

        private List<ELVOFENParams> mELVOFENParamsList;
    }

    /// <summary>
    /// Queue of pending events; the initial capacity of 50 matches MaxAccumulateLogEvent but does
    /// not cap how many events the list can hold.
    /// </summary>
    private static List<AccumulateLogEvent> EventList = new List<AccumulateLogEvent>(50);
    public static int MaxAccumulateLogEvent = 50;

    /// <summary>
    /// Sends every queued event in insertion order and then empties the queue; if LogEvent throws,
    /// Clear is not reached and the events stay queued.
    /// </summary>
    public static void ProcessToSendAccumulateLogEvent()
    {
        DebugLog("AnalyticsEvent - ProcessToSendAccumulateLogEvent count:" + EventList.Count);
        foreach (AccumulateLogEvent logEvent in EventList)
        {
            ELVOFENAnalytics.Instance.LogEvent(logEvent.EventId, logEvent.ELVOFENParamsList);
        }

        EventList.Clear();
    }

    public static void SendOrAccumulateLogEventForLater(string eventId, List<ELVOFENParams> elvofenParamsList)
    {
        bool IsOnline = true;

        if (EventList.Count < MaxAccumulateLogEvent || IsOnline)
        {
            EventList.Add(new AccumulateLogEvent(eventId, elvofenParamsList));
        }
        else
        {
            DebugLog("SendOrAccumulateLogEventForLater - Error");
        }

        if (IsOnline)
        {
            ProcessToSendAccumulateLogEvent();
            return;
        }
    }

    public static void SendPageViewLogEvent(string location, string pageUrl)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();

        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));
        elvofenParamsList.Add(new ELVOFENParams("location", location));
        elvofenParamsList.Add(new ELVOFENParams("page_url", pageUrl));

        ELVOFENAnalytics.Instance.LogEvent("page_view", elvofenParamsList);
        // The flag is set after logging, so CanSendFirstPlayerInfoLogEvent returns false from the
        // first page view onward.
        isPlayerInfoLogEventSent = true;
    }

    /// <summary>
    /// The page view is logged before WebManager is asked to open the URL, with the title passed as
    /// the location.
    /// </summary>
    public static void showWebPage(string title, string url)
    {
        SendPageViewLogEvent(title, url);
        ManagerSingleton<WebManager>.Instance.ShowWebpage(url);
    }
}
