/*
 * Parses the state of one rewarded action from a JSON object with MiniJSON: its definition plus
 * the number of times it has been used. ToString writes it back as indented JSON with JsonUtility.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.MiniJSON;

[Serializable]
public class RewardedActionState {
    public RewardedActionDTO rewardedAction;
    public long usedCount;

    public override string ToString()
    {
        // JsonUtility writes rewardedAction's plain fields here but skips its object-typed meta.
        return JsonUtility.ToJson(this, prettyPrint: true);
    }

    public static RewardedActionState FromJson(string json)
    {
        // The top-level value must be a JSON object; anything else leaves hash null before the
        // extension lookups run.
        var hash = Json.Deserialize(json) as Dictionary<string, object>;

        return new RewardedActionState
        {
            rewardedAction = RewardedActionDTO.FromHash(hash.GetHash("rewardedAction")),
            usedCount = hash.GetNullableLong("usedCount")
        };
    }
}
