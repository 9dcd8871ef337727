/*
 * Request body naming a leaderboard, a player and a region; JsonUtility writes it using the field
 * names as keys.
 */
using UnityEngine;

public class RemoveUserLeaderboardRequest
{
    public string id;
    public string playerId;
    public string region;

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }
}
