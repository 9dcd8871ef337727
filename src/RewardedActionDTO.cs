/*
 * Turns one parsed JSON object into a rewarded action definition. RewardedActionState,
 * RewardedActionsResponse and UseRewardedActionResult all build their nested actions through
 * FromHash.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.MiniJSON;

[Serializable]
public class RewardedActionDTO
{
    public string id;
    public int gems;
    public int coins;
    public string productType;
    /// <summary>
    /// Read as a string, unlike the gem, coin and maxRepeat values, which are read as ints.
    /// </summary>
    public string productAmount;
    public int maxRepeat;
    /// <summary>
    /// Declared as object, but FromHash always sets it to a Dictionary&lt;string, string&gt;.
    /// JsonUtility doesn't serialize object-typed fields, so meta never shows up in the wrappers'
    /// ToString output.
    /// </summary>
    public object meta;

    public static RewardedActionDTO FromHash(Dictionary<string, object> hash)
    {
        // A null hash returns null, so a wrapper whose nested rewardedAction hash is null gets a
        // null rewardedAction.
        if (hash == null) return null;
        var meta = hash.GetHash("meta") ?? new Dictionary<string, object>();

        return new RewardedActionDTO
        {
            id = hash.GetNullableString("id"),
            gems = hash.GetNullableInt("gems"),
            coins = hash.GetNullableInt("coins"),
            productType = hash.GetNullableString("productType"),
            productAmount = hash.GetNullableString("productAmount"),
            maxRepeat = hash.GetNullableInt("maxRepeat"),
            meta = meta.ToDictionary(m => m.Key, m => m.Value != null ? m.Value.ToString() : null)
        };
    }
}
