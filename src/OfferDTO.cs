/*
 * Turns a JSON array of offers into DTOs with MiniJSON. Each DTO carries a product id, gem and
 * coin amounts, an optional extra product and power-up, and a start and end time. Every element
 * goes through FromHash, which reads each field from the JSON key of the same name and converts
 * meta values to strings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.MiniJSON;

public class OfferDTO
{
    public string id;
    public string productId;
    public int gems;
    public int coins;
    public string extraProductType;
    /// <summary>
    /// startTime and endTime keep the raw JSON strings; nothing here parses them as dates, so
    /// callers must interpret the format.
    /// </summary>
    public string startTime;
    public string endTime;
    public int extraProductAmount;
    public string extraPowerUpType;
    public int extraPowerUpAmount;
    /// <summary>
    /// Stored as an int, unlike ShopItemDTO.consumable, which is a bool; whatever integer the JSON
    /// gives is kept as is.
    /// </summary>
    public int consumable;
    public Dictionary<string, string> meta;

    // for tiny json list parser
    public static OfferDTO[] FromJsonArray(string json)
    {
        var list = Json.Deserialize(json) as List<object>;
        // Input that isn't an array gives an empty array; an element that isn't an object makes
        // Cast throw during ToArray.
        if (list == null) return new OfferDTO[0];
        return list.Cast<Dictionary<string, object>>().Select(FromHash).ToArray();
    }

    private static OfferDTO FromHash(Dictionary<string, object> hash)
    {
        // If GetHash returns null, meta is empty. Otherwise {"tag":"sale","rank":2} becomes "sale"
        // and "2".
        var meta = hash.GetHash("meta") ?? new Dictionary<string, object>();

        return new OfferDTO
        {
            id = hash.GetNullableString("id"),
            productId = hash.GetNullableString("productId"),
            gems = hash.GetNullableInt("gems"),
            coins = hash.GetNullableInt("coins"),
            extraProductType = hash.GetNullableString("extraProductType"),
            startTime = hash.GetNullableString("startTime"),
            endTime = hash.GetNullableString("endTime"),
            extraProductAmount = hash.GetNullableInt("extraProductAmount"),
            extraPowerUpType = hash.GetNullableString("extraPowerUpType"),
            extraPowerUpAmount = hash.GetNullableInt("extraPowerUpAmount"),
            consumable = hash.GetNullableInt("consumable"),
            meta = meta.ToDictionary(m => m.Key, m => m.Value != null ? m.Value.ToString() : null)
        };
    }
}
