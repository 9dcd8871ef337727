/*
 * Keeps AppMetrica user profile attributes in step with game state and reports store revenue.
 * Start subscribes to profile, logger, account-binding and verified-purchase events when the cheat
 * check passes. Each handler maps its event to one or more ProfileAttribute keys and passes them
 * to a ReportUserProfileUpdate overload. Every overload, and ReportRevenue, returns without
 * sending in the editor or while the cheat flag is set, and a resume that finds the flag detaches
 * the handlers.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System.Linq;

public class AppMetricaManager : MonoBehaviour
{
    public static AppMetricaManager Instance { get; private set; }

    private bool _Subscribed;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Subscription starts automatically on Start, with no external call needed; the
        // _Subscribed guard keeps it to one set of handlers.
        if (!CustomAnalytics.IsCheat())
            Subscribe();
    }

    private void OnDestroy()
    {
        Unsubscribe();
    }

    private void OnApplicationPause(bool pause)
    {
        if (!pause && Profile.Instance != null)
        {
            if (CustomAnalytics.IsCheat())
            {
                Unsubscribe();
            }
        }
    }

    private void Subscribe()
    {
        // The guard stops handlers being attached twice; Unsubscribe below must remove exactly the
        // same list.
        if(_Subscribed)
            return;
        
        _Subscribed = true;
        Profile.DiamondsChangedEvent += DiamondsChangedHandler;
        Profile.CoinsChangedEvent += CoinsChangedHandler;
        CustomAnalytics.LogEvent += LogHandler;

        ProfileManager.BindFacebookEvent += OnFacebookBound;
        ProfileManager.BindGoogleEvent += OnGoogleBound;
        
        BillingManager.VerifiedPurchaseEvent += OnVerifiedPurchase;
    }

    private void Unsubscribe()
    {
        if(!_Subscribed)
            return;
        
        _Subscribed = false;
        Profile.DiamondsChangedEvent -= DiamondsChangedHandler;
        Profile.CoinsChangedEvent -= CoinsChangedHandler;
        CustomAnalytics.LogEvent -= LogHandler;

        ProfileManager.BindFacebookEvent -= OnFacebookBound;
        ProfileManager.BindGoogleEvent -= OnGoogleBound;
        
        BillingManager.VerifiedPurchaseEvent -= OnVerifiedPurchase;
    }

    private void LogHandler(string eventName, List<string> arguments)
    {
        // Only the second entry, which is the value of the first key/value pair, is read; with
        // fewer than two entries the value stays empty.
        string value = string.Empty;
        if (arguments != null && arguments.Count > 1)
        {
            value = arguments[1];
        }
        
        switch (eventName)
        {
            case "episode_started":
                // This literal matches ProfileAttribute.CurrentEpisode, so the two must change
                // together.
                ReportUserProfileUpdate("current_episode", value);
                break;
            case "subscription":
                // bool.Parse throws if the first pair's value is missing or is not "True" or "False".
                bool isEnergySubs = bool.Parse(value);
                // A true value stamps the subscribe date and a false value the unsubscribe date,
                // using local DateTime.Now formatted in the current culture.
                ReportUserProfileUpdate(isEnergySubs ? ProfileAttribute.EnergySubsDate : ProfileAttribute.EnergyUnsubsDate, System.DateTime.Now.ToString());
                break;
            case "subscription_vip":
                bool isVipSubs = bool.Parse(value);
                ReportUserProfileUpdate(isVipSubs ? ProfileAttribute.VipSubsDate : ProfileAttribute.VipUnsubsDate, System.DateTime.Now.ToString());
                break;
        }
    }

    private void LevelChangedHandler(int level, int energy)
    {
        // Int arguments reach the double overload through implicit conversion, so level, coins and
        // gems are stored as number attributes.
        ReportUserProfileUpdate(ProfileAttribute.Level, level);
    }

    private void CoinsChangedHandler(int oldValue, int value, string contentType, string contentID)
    {
        // The new balance is sent, not the change; oldValue and the content info are ignored.
        ReportUserProfileUpdate(ProfileAttribute.Coins, value);
    }

    private void DiamondsChangedHandler(int oldValue, int value, string contentType, string contentID)
    {
        ReportUserProfileUpdate(ProfileAttribute.Gems, value);
    }

    private void OnFacebookBound(string error, UserDTO user)
    {
        // A failed bind sends nothing. A successful one sets the id, the region and "FB" as the
        // social value in a single profile update.
        if(!string.IsNullOrEmpty(error))
            return;
        
        Instance.ReportUserProfileUpdate(new Dictionary<string, object>
        {
            { ProfileAttribute.ProfileId, user.id },
            { ProfileAttribute.Region, user.region },
            { ProfileAttribute.Social, "FB" }
        });
    }

    private void OnGoogleBound(string error, UserDTO user)
    {
        if(!string.IsNullOrEmpty(error))
            return;
        
        // Same as the Facebook bind, with "GP" as the social value.
        Instance.ReportUserProfileUpdate(new Dictionary<string, object>
        {
            { ProfileAttribute.ProfileId, user.id },
            { ProfileAttribute.Region, user.region },
            { ProfileAttribute.Social, "GP" }
        });
    }
    
    private void OnVerifiedPurchase(string productId)
    {
        // Each verified purchase appends to the stored list, so buying a then b leaves "a, b, "
        // and the whole string is sent each time.
        Profile.Data.PurchasesString += productId + ", ";
        Instance.ReportUserProfileUpdate(ProfileAttribute.PurchasesString, Profile.Data.PurchasesString);
        
        // MapCustomAttributes types PaidTotal at run time, so its boxed numeric type decides
        // whether it becomes a number or a string attribute.
        Instance.ReportUserProfileUpdate(new Dictionary<string, object>
        {
            { ProfileAttribute.PaidTotal, Profile.Data.PaidTotal },
            { "currency", Profile.Data.Currency },
        });
    }

    public void ReportRevenue(Product product)
    {
        if(Application.isEditor || CustomAnalytics.IsCheat())
            return;
        
        // As with the purchase events, an active Reporter suppresses revenue reporting.
        if(Reporter.Instance != null && Reporter.Instance.gameObject.activeSelf)
            return;
        
        // The store metadata holds localizedPrice as a decimal, and it is converted to double for
        // the revenue object.
        var currency = product.metadata.isoCurrencyCode;
        var price = decimal.ToDouble(product.metadata.localizedPrice);
        var revenue= new YandexAppMetricaRevenue(price, currency);
        
        // The receipt is nested JSON: the outer Receipt carries Payload as a string, which is
        // parsed again into json and signature, the shape Unity IAP uses for Google Play receipts.
        // Without a receipt, revenue is sent with price and currency only and no product id.
        if(product.receipt != null)
        {
            var receipt = new YandexAppMetricaReceipt();
            Receipt receiptObject = JsonUtility.FromJson<Receipt>(product.receipt);
            PayloadAndroid payloadAndroid = JsonUtility.FromJson<PayloadAndroid>(receiptObject.Payload);
            receipt.Signature = payloadAndroid.signature;
            receipt.Data = payloadAndroid.json;
            
            revenue.ProductID = product.definition.id;
            revenue.Receipt = receipt;
        }
        
        AppMetrica.Instance.ReportRevenue(revenue);
    }

    public void ReportUserProfileUpdate(string key, string value)
    {
        if(Application.isEditor || CustomAnalytics.IsCheat())
            return;
        
        // Each call builds a fresh profile update holding one attribute and sends it immediately.
        var userProfile = new YandexAppMetricaUserProfile().Apply(new YandexAppMetricaStringAttribute(key).WithValue(value));
        AppMetrica.Instance.ReportUserProfile(userProfile);
    }

    public void ReportUserProfileUpdate(string key, double value)
    {
        if(Application.isEditor || CustomAnalytics.IsCheat())
            return;
        
        var userProfile = new YandexAppMetricaUserProfile().Apply(new YandexAppMetricaNumberAttribute(key).WithValue(value));
        AppMetrica.Instance.ReportUserProfile(userProfile);
    }

    public void ReportUserProfileUpdate(string key, bool value)
    {
        if(Application.isEditor || CustomAnalytics.IsCheat())
            return;
        
        var userProfile = new YandexAppMetricaUserProfile().Apply(new YandexAppMetricaBooleanAttribute(key).WithValue(value));
        AppMetrica.Instance.ReportUserProfile(userProfile);
    }
    
    public void ReportUserProfileUpdate(Dictionary<string, object> dictionary)
    {
        if(Application.isEditor || CustomAnalytics.IsCheat())
            return;
        
        // All pairs go out in one update, and MapCustomAttributes types each value.
        var userProfile = new YandexAppMetricaUserProfile().ApplyFromArray(dictionary.Select(MapCustomAttributes).ToList());
        AppMetrica.Instance.ReportUserProfile(userProfile);
    }

    private YandexAppMetricaUserProfileUpdate MapCustomAttributes(KeyValuePair<string, object> kvp)
    {
        // The checks use the boxed runtime type, so only bool, int, float, double and decimal
        // become typed attributes. A boxed long 5 falls through and is sent as the string "5", and
        // null becomes an empty string.
        if (kvp.Value is bool)
            return new YandexAppMetricaBooleanAttribute(kvp.Key).WithValue((bool)kvp.Value);
        
        if (kvp.Value is int)
            return new YandexAppMetricaNumberAttribute(kvp.Key).WithValue((int)kvp.Value);
        
        if (kvp.Value is float)
            return new YandexAppMetricaNumberAttribute(kvp.Key).WithValue((float)kvp.Value);
        
        if (kvp.Value is double)
            return new YandexAppMetricaNumberAttribute(kvp.Key).WithValue((double)kvp.Value);
        
        // A decimal is narrowed to double, which can drop digits beyond double precision.
        if (kvp.Value is decimal)
            return new YandexAppMetricaNumberAttribute(kvp.Key).WithValue((double)(decimal)kvp.Value);
        
        return new YandexAppMetricaStringAttribute(kvp.Key).WithValue(kvp.Value == null ? string.Empty : kvp.Value.ToString());
    }
    
    /// <summary>
    /// JsonUtility fills fields by exact name, so json and signature must match the payload's keys.
    /// </summary>
    [System.Serializable]
    public struct PayloadAndroid
    {
        public string json;
        public string signature;
    }

    /// <summary>
    /// These are the attribute keys used by the report calls; the string values are what gets sent,
    /// so changing one splits data across two keys.
    /// </summary>
    public static class ProfileAttribute
    {
        // profile attributes
        public const string Level = "level";
        public const string Gems = "gems";
        public const string Coins = "coins";
        public const string CurrentEpisode = "current_episode";
        public const string PaidTotal = "paid_total";

        // verification attributes
        public const string ProfileId = "profile_id";
        public const string Region = "region";
        public const string Social = "social";
        
        // achievement
        public const string Badges = "badges";
        
        public const string EnergySubsDate = "energy_subs_date";
        public const string EnergyUnsubsDate = "energy_unsubs_date";
        public const string VipSubsDate = "vip_subs_date";
        public const string VipUnsubsDate = "vip_unsubs_date";

        public const string Segment = "segment";
        /// <summary>
        /// This key holds the comma-separated product id list built in OnVerifiedPurchase.
        /// </summary>
        public const string PurchasesString = "iaps";
    }

    /// <summary>
    /// Outer shape of a Unity IAP receipt; Payload holds the store's own JSON as a string.
    /// </summary>
    [System.Serializable]
    public struct Receipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
