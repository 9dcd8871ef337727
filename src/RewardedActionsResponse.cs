/*
 * Parses a JSON object whose "rewardedActions" array lists action definitions, turning each
 * element into a DTO with RewardedActionDTO.FromHash.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.MiniJSON;

[Serializable]
public class RewardedActionsResponse {
    public RewardedActionDTO[] rewardedActions;

    public static RewardedActionsResponse FromJson(string json)
    {
        var hash = Json.Deserialize(json) as Dictionary<string, object>;

        return new RewardedActionsResponse
        {
            rewardedActions = hash.GetEnumerable("rewardedActions").Select(RewardedActionDTO.FromHash).ToArray()
        };
    }
}
