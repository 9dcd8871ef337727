/*
 * Serializable list of shop offers, each with an ID and a one-time flag. IsOneTimeShopOffer looks
 * an offer up by ID.
 */
using System;

[Serializable]
public class ShopOfferConfig
{
    public ShopOfferItemConfig[] Items;

    #region Public functions
    /// <summary>
    /// Returns true if any item with this ID is marked one-time. Unknown IDs and an empty Items
    /// array give false.
    /// </summary>
    public bool IsOneTimeShopOffer(string id)
    {
        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i].ID == id && Items[i].OneTimeOffer)
            {
                return true;
            }
        }
        return false;
    }

    #endregion
}

[Serializable]
public class ShopOfferItemConfig
{
    public string ID;

    public bool OneTimeOffer;
}
