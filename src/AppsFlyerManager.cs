/*
 * Sends purchase and level milestones to AppsFlyer. Awake initializes the SDK with the app
 * identifier. Subsribe must be called separately, and it attaches the level and verified-purchase
 * handlers only on device and when the cheat check passes.
 */
using UnityEngine;

public class AppsFlyerManager : MonoBehaviour
{
    public static AppsFlyerManager Instance = null;
    private bool _Subscribed;
    
    private void Awake()
    {
        Instance = this;
        Initialize();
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
    
    public void Subsribe()
    {
        // In the editor the flag never becomes true, so Unsubscribe below does nothing there
        // either.
        if(!Application.isEditor && !_Subscribed && !CustomAnalytics.IsCheat())
        {
            Profile.LevelChangedEvent += LevelChangedHandler;
            BillingManager.VerifiedPurchaseEvent += VerifiedPurchaseHandler;
            _Subscribed = true;
        }
    }

    private void Unsubscribe()
    {
        if(!Application.isEditor && _Subscribed)
        {
            Profile.LevelChangedEvent -= LevelChangedHandler;
            BillingManager.VerifiedPurchaseEvent -= VerifiedPurchaseHandler;
            _Subscribed = false;
        }
    }

    private void OnDestroy()
    {
        Unsubscribe();
        Instance = null;
    }
    
    private void VerifiedPurchaseHandler(string id)
    {
        ProductConfig productConfig = DataBase.MetagameConfig.GetProductConfig(id);
        TrackPurchased(id, productConfig.IsoCurrencyCode, productConfig.Price);
    }

    private void TrackPurchased(string id, string currency, float price)
    {
        // Skipped while a Reporter instance is active, as in the other purchase reports.
        if(Reporter.Instance != null && Reporter.Instance.gameObject.activeSelf)
            return;
        
        var dictionary = new System.Collections.Generic.Dictionary<string, string>();
        dictionary.Add("af_content_id", id);
        dictionary.Add("af_currency", currency);
        // Invariant culture keeps a dot separator, so 1.99 is sent as "1.99" on any device locale.
        dictionary.Add("af_revenue", price.ToString(System.Globalization.CultureInfo.InvariantCulture));
        // Each verified purchase counts as a single item.
        dictionary.Add("af_quantity", "1");
        AppsFlyer.trackRichEvent("af_purchase", dictionary);
    }
    
    private void LevelChangedHandler(int level)
    {
        // Only reaching level 4 is reported; other levels return without an event.
        if (level == 4)
        {
            TrackLevel(level);
        }
    }
    
    private void TrackLevel(int level)
    {
        var dictionary = new System.Collections.Generic.Dictionary<string, string>();
        dictionary.Add("af_level", level.ToString());
        AppsFlyer.trackRichEvent("af_level_achieved", dictionary);
    }

    private void Initialize()
    {
        AppsFlyer.setAppID(Application.identifier);
        AppsFlyer.init("APPSFLYER_DEV_KEY");
    }
}
