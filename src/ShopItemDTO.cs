/*
 * Turns a JSON array of shop items into DTOs with MiniJSON. Each DTO carries the granted resource
 * and amounts, prices in gems, coins and USD, display text and metadata converted to strings.
 * FromHash maps each element, reading every field from the JSON key of the same name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.MiniJSON;

public class ShopItemDTO
{
    public string id;
    public string resource;
    public int amount;
    public int bonusAmount;
    public int priceGems;
    public int priceCoins;
    /// <summary>
    /// Stored as a float, so a price like 0.99 is kept only approximately; comparisons and sums
    /// must allow for rounding.
    /// </summary>
    public float priceUsd;
    /// <summary>
    /// A bool here, while OfferDTO keeps its consumable flag as an int.
    /// </summary>
    public bool consumable;
    public string title;
    public string description;
    public Dictionary<string, string> meta;

    // for tiny json list parser
    public static ShopItemDTO[] FromJsonArray(string json)
    {
        var list = Json.Deserialize(json) as List<object>;
        // Input that isn't an array gives an empty array; an element that isn't an object makes
        // Cast throw during ToArray.
        if (list == null) return new ShopItemDTO[0];
        return list.Cast<Dictionary<string, object>>().Select(FromHash).ToArray();
    }

    private static ShopItemDTO FromHash(Dictionary<string, object> hash)
    {
        // If GetHash returns null, meta is empty. Values become strings, so {"badge":true} gives
        // "True".
        var meta = hash.GetHash("meta") ?? new Dictionary<string, object>();

        return new ShopItemDTO
        {
            id = hash.GetNullableString("id"),
            resource = hash.GetNullableString("resource"),
            amount = hash.GetNullableInt("amount"),
            bonusAmount = hash.GetNullableInt("bonusAmount"),
            priceGems = hash.GetNullableInt("priceGems"),
            priceCoins = hash.GetNullableInt("priceCoins"),
            priceUsd = hash.GetNullableFloat("priceUsd"),
            consumable = hash.GetNullableBool("consumable"),
            title = hash.GetNullableString("title"),
            description = hash.GetNullableString("description"),
            meta = meta.ToDictionary(m => m.Key, m => m.Value != null ? m.Value.ToString() : null)
        };
    }
}
