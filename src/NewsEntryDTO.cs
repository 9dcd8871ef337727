/*
 * Holds one news entry with its gem, coin and hint rewards and its metadata. FromJson reads a
 * single JSON object and FromJsonArray reads a JSON array; both parse with MiniJSON and share the
 * FromHash mapping. ToString goes the other way, writing indented JSON with JsonUtility.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing.MiniJSON;

public class NewsEntryDTO
{
    public string id;
    public string title;
    public string message;
    public int gems;
    public int coins;
    public int hint;
    public Dictionary<string, string> meta;

    /// <summary>
    /// Set by FromHash from the JSON "displayed" key, the same way as the other fields.
    /// </summary>
    public bool displayed;

    public override string ToString()
    {
        // JsonUtility does not serialize Dictionary fields, so meta is missing from this text.
        return JsonUtility.ToJson(this, prettyPrint: true);
    }

    public static NewsEntryDTO FromJson(string json)
    {
        // Null or empty input returns null without parsing. Any other text that isn't a JSON
        // object reaches FromHash as a null hash.
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        var hash = Json.Deserialize(json) as Dictionary<string, object>;
        return FromHash(hash);
    }

    // for tiny json list parser
    public static NewsEntryDTO[] FromJsonArray(string json)
    {
        var list = Json.Deserialize(json) as List<object>;
        // Input that isn't an array gives an empty array. An element that isn't an object makes
        // Cast throw when ToArray enumerates it.
        if (list == null) return new NewsEntryDTO[0];
        return list.Cast<Dictionary<string, object>>().Select(FromHash).ToArray();
    }

    private static NewsEntryDTO FromHash(Dictionary<string, object> hash)
    {
        // If GetHash returns null, meta is empty. A nested object or array inside meta becomes its
        // .NET type name, not JSON text; for example {"n":5} inside meta gives "Dictionary`2"
        // style text, while a plain 5 gives "5".
        var meta = hash.GetHash("meta") ?? new Dictionary<string, object>();

        return new NewsEntryDTO
        {
            id = hash.GetNullableString("id"),
            title = hash.GetNullableString("title"),
            message = hash.GetNullableString("message"),
            gems = hash.GetNullableInt("gems"),
            coins = hash.GetNullableInt("coins"),
            hint = hash.GetNullableInt("hint"),
            displayed = hash.GetNullableBool("displayed"),
            meta = meta.ToDictionary(m => m.Key, m => m.Value != null ? m.Value.ToString() : null)
        };
    }
}
