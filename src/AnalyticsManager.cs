/*
 * Turns game and store events into analytics reports. Once Initialize runs for a profile that
 * CustomAnalytics.IsCheat does not flag, Subscribe hooks handlers onto static events from the
 * Facebook wrapper, the profile, the custom logger and billing. Most handlers build a string-keyed
 * parameter dictionary and send the same event name to Facebook, Unity Analytics and AppMetrica. A
 * _Subscribed flag keeps a single set of handlers attached, and a resume that finds the cheat flag
 * detaches them all. The segment and first-purchase reports write flags into Profile.Data, so
 * later calls skip them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager Instance
    {
        get { return _Instance; }
    }

    bool _Subscribed;
    static AnalyticsManager _Instance;

    void Awake()
    {
        // Awake only records the instance; reporting starts when Initialize is called, not when
        // the component loads.
        _Instance = this;
    }

    public void Initialize()
    {
        // A profile flagged as cheating gets no subscription, so none of the handlers below report
        // while the flag holds.
        if (!CustomAnalytics.IsCheat())
        {
            Subscribe();
        }
    }
    
    void OnDestroy()
    {
        // The static events would otherwise keep references to this destroyed component and go on
        // invoking its handlers.
        Unsubscribe();
        _Instance = null;
    }

    void OnApplicationPause(bool pause)
    {
        // On resume with a loaded profile the cheat check runs again, so a profile flagged during
        // play stops reporting; nothing here subscribes again.
        if (!pause && Profile.Instance != null)
        {
            if (CustomAnalytics.IsCheat())
            {
                Unsubscribe();
            }
        }
    }

    void Subscribe()
    {
        // Without this guard a second Initialize would add every handler twice, and each event
        // would be reported twice.
        if (_Subscribed)
            return;

        _Subscribed = true;

        FacebookManager.OnInitialized += OnFacebookInitialized;
        FacebookManager.OnLogined += OnFacebookLogined;
        Profile.DiamondsChangedEvent += DiamondsChangedHandler;
        Profile.CoinsChangedEvent += CoinsChangedHandler;
        Profile.HintsChangedEvent += HintsChangedHandler;
        CustomAnalytics.LogEvent += LogHandler;

        BillingManager.BuyProductEvent += BuyProductHandler;
        BillingManager.Analytics_PurchaseCompletedEvent += PurchaseCompletedHandler;
        BillingManager.VerifiedPurchaseEvent += VerifiedPurchaseHandler;
    }

    void Unsubscribe()
    {
        // The flag makes Unsubscribe do nothing when no handlers are attached, so OnDestroy after
        // a cheat-triggered unsubscribe has no effect.
        if (!_Subscribed)
            return;

        _Subscribed = false;

        // This list must mirror Subscribe; a handler added there but not removed here stays
        // attached to a static event.
        FacebookManager.OnInitialized -= OnFacebookInitialized;
        FacebookManager.OnLogined -= OnFacebookLogined;
        Profile.DiamondsChangedEvent -= DiamondsChangedHandler;
        Profile.CoinsChangedEvent -= CoinsChangedHandler;
        Profile.HintsChangedEvent -= HintsChangedHandler;
        CustomAnalytics.LogEvent -= LogHandler;

        BillingManager.BuyProductEvent -= BuyProductHandler;
        BillingManager.Analytics_PurchaseCompletedEvent -= PurchaseCompletedHandler;
        BillingManager.VerifiedPurchaseEvent -= VerifiedPurchaseHandler;
    }

    void OnFacebookInitialized()
    {
        // Facebook initialization triggers both the session start report and the one-time segment
        // assignment, in that order.
        LogGameStartEvent();
        LogTestSegmentEvent();
    }

    void OnFacebookLogined(bool isLoggedIn)
    {
        if (isLoggedIn)
        {
            CompletedRegistration();
        }
    }

    void LogTestSegmentEvent()
    {
        // A stored segment means this profile was already assigned and reported, so the draw and
        // the user_property event happen once per profile as long as the saved segment persists.
        if (!string.IsNullOrEmpty(Profile.Data.Segment))
            return;

        // UnityEngine.Random.value lies in [0, 1], so a draw above 0.5 gives "A" and anything up
        // to and including 0.5 gives "B", close to an even split.
        Profile.Data.Segment = UnityEngine.Random.value > 0.5f ? "A" : "B";
        // Saving before the sends keeps the same segment on later launches even if reporting below
        // fails.
        Profile.Save(withTime: false);

        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "segment", Profile.Data.Segment },
        };

        FacebookManager.Instance.LogAppEvent("user_property", values: parameters);
        AnalyticsEvent.Custom("user_property", parameters);
        AppMetrica.Instance.ReportEvent("user_property", parameters);
    }

    void LogGameStartEvent()
    {
        // The coin and gem balances are captured as strings at the moment Facebook finishes
        // initializing.
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "coins", Profile.Coins.ToString() },
            { "gems", Profile.Gems.ToString() },
        };

        FacebookManager.Instance.LogAppEvent("game_start", values: parameters);
        AnalyticsEvent.GameStart(parameters);
        AppMetrica.Instance.ReportEvent("game_start", parameters);
    }

    void CompletedRegistration()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "fb_registration_method", "fb" }
        };

        FacebookManager.Instance.LogAppEvent("fb_mobile_complete_registration", values: parameters);
        Analytics.CustomEvent("fb_mobile_complete_registration", parameters);
        AppMetrica.Instance.ReportEvent("fb_mobile_complete_registration", parameters);
    }

    void LevelChangedHandler(int level, int energy)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // Only the level is reported; the energy argument is ignored.
        parameters["fb_level"] = level.ToString();

        FacebookManager.Instance.LogAppEvent("fb_mobile_level_achieved", values: parameters);
        Analytics.CustomEvent("fb_mobile_level_achieved", parameters);
        AppMetrica.Instance.ReportEvent("fb_mobile_level_achieved", parameters);
    }

    void DiamondsChangedHandler(int oldValue, int value, string contentType, string contentID)
    {
        // The delta is signed. An old value of 50 and a new value of 30 give -20, which sends
        // gems_spending with amount "20" and 20 as the Facebook value. An unchanged balance (delta
        // 0) counts as income.
        int delta = value - oldValue;

        Dictionary<string, object> parameters = new Dictionary<string, object>();

        // Content type and id are optional; a null leaves its key out of the dictionary rather
        // than sending a null value.
        if (contentType != null)
            parameters["fb_content_type"] = contentType;

        if (contentID != null)
            parameters["fb_content_id"] = contentID;

        parameters["fb_currency"] = "gems";
        parameters["amount"] = Mathf.Abs(delta).ToString();

        string eventName = delta >= 0 ? "gems_income" : "gems_spending";
        FacebookManager.Instance.LogAppEvent(eventName, Mathf.Abs(delta), parameters);
        Analytics.CustomEvent(eventName, parameters);
        AppMetrica.Instance.ReportEvent(eventName, parameters);
        
        // JustBought is consumed by the first spending after it was set, whether in gems or coins,
        // since both handlers share the flag. The extra event reuses the same parameters and
        // amount.
        if(delta < 0 && Profile.Data.JustBought)
        {
            Profile.Data.JustBought = false;
            eventName = "spend_after_purchase";
            FacebookManager.Instance.LogAppEvent(eventName, Mathf.Abs(delta), parameters);
            Analytics.CustomEvent(eventName, parameters);
            AppMetrica.Instance.ReportEvent(eventName, parameters);
        }
    }

    void CoinsChangedHandler(int oldValue, int value, string contentType, string contentID)
    {
        int delta = value - oldValue;

        Dictionary<string, object> parameters = new Dictionary<string, object>();

        if (contentType != null)
            parameters["fb_content_type"] = contentType;

        if (contentID != null)
            parameters["fb_content_id"] = contentID;

        parameters["fb_currency"] = "coins";
        parameters["amount"] = Mathf.Abs(delta).ToString();

        // Same rules as the gems handler, with coins as the currency and the coins_ event names.
        string eventName = delta >= 0 ? "coins_income" : "coins_spending";
        FacebookManager.Instance.LogAppEvent(eventName, Mathf.Abs(delta), parameters);
        Analytics.CustomEvent(eventName, parameters);
        AppMetrica.Instance.ReportEvent(eventName, parameters);
        
        if(delta < 0 && Profile.Data.JustBought)
        {
            Profile.Data.JustBought = false;
            eventName = "spend_after_purchase";
            FacebookManager.Instance.LogAppEvent(eventName, Mathf.Abs(delta), parameters);
            Analytics.CustomEvent(eventName, parameters);
            AppMetrica.Instance.ReportEvent(eventName, parameters);
        }
    }

    void EnergyChangedHandler(int oldValue, int value, string contentType)
    {
        // Changes without a source are dropped, and only the source is sent, not the amount.
        if (string.IsNullOrEmpty(contentType))
            return;

        Dictionary<string, object> parameters = new Dictionary<string, object>();

        parameters["Source"] = contentType;

        FacebookManager.Instance.LogAppEvent("energy_income", values: parameters);
        Analytics.CustomEvent("energy_income", parameters);
        AppMetrica.Instance.ReportEvent("energy_income", parameters);
    }

    void HintsChangedHandler(int old, int current)
    {
        // Only a drop or an unchanged count reports a hint. For example, 3 to 2 sends hint_used
        // with value 1, while 3 to 5 returns here.
        if(current > old)
            return;
        
        var parameters = new Dictionary<string, object>();
        parameters["play_location_type"] = GameOptions.PlayLocationType.ToString();

        FacebookManager.Instance.LogAppEvent("hint_used", 1f, parameters);
        Analytics.CustomEvent("hint_used", parameters);
        AppMetrica.Instance.ReportEvent("hint_used", parameters);
    }

    void LogHandler( string eventName, List<string> arguments)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        if (arguments != null)
        {
            // Arguments form a flat key, value, key, value list: ["a", "1", "b"] gives a = "1" and
            // b = "" because the trailing key has no partner. A repeated key keeps its last value,
            // and a null key makes the dictionary indexer throw.
            for (int i = 0; i < arguments.Count; i += 2)
            {
                string value = arguments.Count > i + 1 ? arguments[i + 1] : string.Empty;
                parameters[arguments[i]] = value;
            }
        }

        // Level is set after the pairs, so it overwrites any "Level" key passed in the arguments.
        parameters["Level"] = Profile.Data.Level.ToString();

        FacebookManager.Instance.LogAppEvent(eventName, values: parameters);
        Analytics.CustomEvent(eventName, parameters);
        AppMetrica.Instance.ReportEvent(eventName, parameters);
        // Logged custom events flush the AppMetrica buffer immediately instead of waiting for the
        // next batch send.
        AppMetrica.Instance.SendEventsBuffer();
    }

    void BuyProductHandler(string productID)
    {
        // Only Facebook receives the price, as the event value; the other two services get only
        // the id and currency.
        ProductConfig productConfig = DataBase.MetagameConfig.GetProductConfig(productID);
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        parameters["fb_content_id"] = productConfig.ID;
        parameters["fb_currency"] = productConfig.IsoCurrencyCode;

        Analytics.CustomEvent("fb_mobile_initiated_checkout", parameters);
        AppMetrica.Instance.ReportEvent("fb_mobile_initiated_checkout", parameters);
        FacebookManager.Instance.LogAppEvent("fb_mobile_initiated_checkout", productConfig.Price, parameters);
    }

    void PurchaseCompletedHandler(string productID, PurchaseState state)
    {
        // While a Reporter instance exists and its game object is active, purchase results are not
        // reported at all.
        if(Reporter.Instance != null && Reporter.Instance.gameObject.activeSelf)
            return;

        ProductConfig productConfig = DataBase.MetagameConfig.GetProductConfig(productID);

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["fb_content_id"] = productConfig.ID;
        parameters["fb_currency"] = productConfig.IsoCurrencyCode;
        // The price is formatted with two decimals in the current culture, so 0.99 becomes "0.99"
        // or "0,99" depending on the device locale.
        parameters["ItemPrice"] = productConfig.Price.ToString("f2");

        // A completed purchase goes to Facebook and, twice, to Unity Analytics, as a transaction
        // and as an IAPTransaction event; AppMetrica gets no event on this branch.
        if (state == PurchaseState.Purchased)
        {
            FacebookManager.Instance.LogAppEvent("fb_mobile_purchase", productConfig.Price, parameters);
            Analytics.Transaction(productConfig.ID, Convert.ToDecimal(productConfig.Price), productConfig.IsoCurrencyCode);
            AnalyticsEvent.IAPTransaction("store", productConfig.Price, productConfig.ID, null, null, null, parameters);
        }
        else
        {
			// Rejected maps to cheat_purchase; every other non-purchased state is reported as a
			// cancellation.
			string eventName = state == PurchaseState.Rejected ? "cheat_purchase" : "fb_mobile_purchase_cancelled";
            FacebookManager.Instance.LogAppEvent(eventName, productConfig.Price, parameters);
            Analytics.CustomEvent(eventName, parameters);
            AppMetrica.Instance.ReportEvent(eventName, parameters);
        }

        if (!Profile.Data.FirstPurchased && state == PurchaseState.Purchased)
        {
            // Subscriptions return before FirstPurchased is set, so the first non-subscription
            // purchase is still reported as first_purchase.
            if (productConfig.IAPProductType == ProductType.Subscription)
                return;
            
            Profile.Data.FirstPurchased = true;
            // Elapsed time is the global time minus the first-launch stamp, divided by 60, so a
            // difference of 5400 is sent as "90.00". The reused dictionary now carries Time
            // alongside id, currency and ItemPrice.
            float time = Globals.GetGlobalTime() - Profile.Data.FirstLaunch;
            parameters["Time"] = (time / 60).ToString("f2");
            
            FacebookManager.Instance.LogAppEvent("first_purchase", productConfig.Price, parameters);
            Analytics.CustomEvent("first_purchase", parameters);
            AppMetrica.Instance.ReportEvent("first_purchase", parameters);
            AppMetrica.Instance.SendEventsBuffer();
        }
    }
    
    void VerifiedPurchaseHandler(string productId)
    {
        if(Reporter.Instance != null && Reporter.Instance.gameObject.activeSelf)
            return;

        ProductConfig productConfig = DataBase.MetagameConfig.GetProductConfig(productId);
        // Subscriptions are left out of verified_purchase, and its keys (inapp_id, currency,
        // price) differ from the fb_ keys used in the other purchase events.
        if (productConfig.IAPProductType == ProductType.Subscription)
            return;
        
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("inapp_id", productConfig.ID);
        parameters.Add("currency", productConfig.IsoCurrencyCode);
        parameters.Add("price",  productConfig.Price.ToString("f2"));

        FacebookManager.Instance.LogAppEvent("verified_purchase", productConfig.Price, parameters);
        Analytics.CustomEvent("verified_purchase", parameters);
        AppMetrica.Instance.ReportEvent("verified_purchase", parameters);
    }
}
