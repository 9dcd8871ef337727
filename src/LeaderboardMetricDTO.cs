/*
 * Turns a JSON array of leaderboard metric objects into DTOs with MiniJSON, keeping each id and
 * converting meta values to strings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.MiniJSON;

public class LeaderboardMetricDTO
{
    public string id;
    public Dictionary<string, string> meta;

    // for tiny json list parser
    public static LeaderboardMetricDTO[] FromJsonArray(string json)
    {
        var list = Json.Deserialize(json) as List<object>;
        // A top-level value that isn't a JSON array gives an empty array. An element that isn't a
        // JSON object makes Cast throw InvalidCastException during ToArray.
        if (list == null) return new LeaderboardMetricDTO[0];
        return list.Cast<Dictionary<string, object>>().Select(FromHash).ToArray();
    }

    private static LeaderboardMetricDTO FromHash(Dictionary<string, object> hash)
    {
        // If GetHash returns null, meta ends up empty. Values become strings: the number 3 becomes
        // "3", true becomes "True", and a JSON null stays null.
        var meta = hash.GetHash("meta") ?? new Dictionary<string, object>();

        return new LeaderboardMetricDTO
        {
            id = hash.GetNullableString("id"),
            meta = meta.ToDictionary(m => m.Key, m => m.Value != null ? m.Value.ToString() : null)
        };
    }
}
