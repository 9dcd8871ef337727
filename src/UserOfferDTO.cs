/*
 * Turns a JSON array of per-user offers into pairs of id and expiry with MiniJSON; there is no
 * metadata.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.MiniJSON;

public class UserOfferDTO
{
    public string id;
    public long expires;

    public static UserOfferDTO[] FromJsonArray(string json)
    {
        var list = Json.Deserialize(json) as List<object>;
        // Input that isn't an array gives an empty array. An element that isn't a JSON object
        // makes Cast throw InvalidCastException during ToArray.
        if (list == null) return new UserOfferDTO[0];
        return list.Cast<Dictionary<string, object>>().Select(FromHash).ToArray();
    }

    private static UserOfferDTO FromHash(Dictionary<string, object> hash)
    {
        return new UserOfferDTO
        {
            id = hash.GetNullableString("id"),
            expires = hash.GetNullableLong("expires")
        };
    }
}
