/*
 * Parses the reply to using a rewarded action from a JSON object with MiniJSON: a success flag,
 * the action definition and its used count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.MiniJSON;

[Serializable]
public class UseRewardedActionResult {
    public bool success;
    public RewardedActionDTO rewardedAction;
    public long usedCount;

    public override string ToString()
    {
        // Uses JsonUtility, which skips the object-typed meta inside rewardedAction.
        return JsonUtility.ToJson(this, prettyPrint: true);
    }

    public static UseRewardedActionResult FromJson(string json)
    {
        var hash = Json.Deserialize(json) as Dictionary<string, object>;

        return new UseRewardedActionResult
        {
            success = hash.GetNullableBool("success"),
            rewardedAction = RewardedActionDTO.FromHash(hash.GetHash("rewardedAction")),
            usedCount = hash.GetNullableLong("usedCount")
        };
    }
}
