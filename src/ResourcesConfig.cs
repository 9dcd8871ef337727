/*
 * Serializable resource definitions: a name paired with a count, and a shop entry giving ad
 * limits, first-slot prices and count, regular gem and coin costs, and a product ID.
 */
using System;
using UnityEngine;

[Serializable]
public class JourneyResourceNameConfig
{
    public JourneyResourceName Name;
    public int Count;
}

[Serializable]
public class JourneyResourceShopConfig
{
    public JourneyResourceName ResourceName;
    public bool AdEnabled;
    public int AdMaxPerGame;
    public int FirstSlotCoinsCost;
    public int FirstSlotGemCost;
    public int FirstSlotCount;
    public int CountGemsOrCoins;
    public int GemCost;
    public int CoinCost;
    public string ProductID;
}
