/*
 * Request body with a leaderboard id, player, region and a long score; JsonUtility writes it using
 * the same field names.
 */
using UnityEngine;

public class UpdateLeaderboardRequest
{
    public string id;
    public string playerId;
    public string region;
    public long score;

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }
}
