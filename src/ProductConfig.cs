/*
 * Serializable in-app product definitions. ProductConfig builds the store product ID from a
 * platform prefix, formats a price, falling back to a dollar string when no localized price is
 * set, and finds bundled resources by name. SubscriptionConfig adds free trial days, and
 * SaleConfig adds fixed and bonus reward amounts. SaleOfferConfig groups sales by their IDs.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class ProductConfig
{
    #region Private fields

    /// <summary>
    /// Both prefixes hold the same text, so GetPlatformID returns the same ID on every platform.
    /// </summary>
    private const string AndroidInAppPrefix = "com.valvavan.hidden.";
    private const string iOSInAppPrefix = "com.valvavan.hidden.";

    /// <summary>
    /// Suffixes stripped by GetPrice so that whole prices lose their zero decimals under either
    /// decimal separator.
    /// </summary>
    public const string Zero1 = ".00";
    public const string Zero2 = ",00";

    #endregion
    #region Public fields

    [Tooltip("Только для аналитики")]
    public string ID;

    [Tooltip("Только для аналитики")]
    public ProductType IAPProductType;

    [Tooltip("Цена по умолчанию в US долларах (показывается если нет интернета)")]
    public float Price;

    /// <summary>
    /// Not serialized, so it starts empty on every load; GetPrice uses it only when it is
    /// non-empty.
    /// </summary>
    [NonSerialized, HideInInspector]
    public string LocalizedPrice;

    [NonSerialized, HideInInspector]
    public string IsoCurrencyCode;

    [Tooltip("Цена без скидки берется из этого продукта")]
    public string FullPriceProductID;

    [Tooltip("Скида без локализации (+300%)")]
    public string Title;

    public JourneyResourceNameConfig[] Resources;

    #endregion

    #region Public functions

    /// <summary>
    /// Only Android gets the Android prefix; every other platform, the editor included, gets the
    /// iOS one.
    /// </summary>
    public string GetPlatformID()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return AndroidInAppPrefix + ID;
        }
        return iOSInAppPrefix + ID;
    }

    public string GetPrice()
    {
        if (!string.IsNullOrEmpty(LocalizedPrice))
        {
            return LocalizedPrice;
        }

        // "f2" formats with the current culture, which may use a comma as the separator, hence the
        // two suffix checks. A Price of 4 gives "$4.00" and then "$4", while 4.99 stays "$4.99".
        string str = "$" + Price.ToString("f2");
        if (str.Contains(Zero1))
        {
            str = str.Replace(Zero1, string.Empty);
        }
        else if (str.Contains(Zero2))
        {
            str = str.Replace(Zero2, string.Empty);
        }

        return str;
    }

    /// <summary>
    /// Returns the first entry with that name, or null when the product bundles no such resource.
    /// </summary>
    public JourneyResourceNameConfig GetResource(JourneyResourceName name)
    {
        for (int i = 0; i < Resources.Length; i++)
        {
            if (Resources[i].Name == name)
            {
                return Resources[i];
            }
        }
        return null;
    }

    #endregion
}

[Serializable]
public class SubscriptionConfig : ProductConfig
{
    /// <summary>
    /// Defaults to three free days unless set in the config.
    /// </summary>
    public int FreeDays = 3;
}

[Serializable]
public class SaleConfig : ProductConfig
{
    public int DiamondCount;
    public int CoinCount;

    public string FoodID;
	public int FoodCount;

    public int HintCount;
	
	public int BonusHintCount;
	public string BonusFoodID;
	public int BonusFoodCount;

    public string DiscountMsg;

    public string Motto;
}

[Serializable]
public class SaleOfferConfig
{
    public string ID;

    /// <summary>
    /// Each entry must match the ID of a SaleConfig.
    /// </summary>
    [Tooltip("Список SaleConfig:ID")]
    public string[] SaleConfigIDs;

    public float Time;

    public bool DidNotBoughtGemsOrCoins;

    public bool DidNotBoughtAnything;
}
