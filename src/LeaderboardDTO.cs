using UnityEngine;

/// <summary>
/// Top entries of one leaderboard, and the requesting player's place (0-based, -1 when absent) and
/// score.
/// </summary>
public class LeaderboardDTO
{
    public LeaderboardEntryDTO[] top;
    public int currentUserPlace;
    public long currentUserScore;

    public static LeaderboardDTO FromJson(string json)
    {
        return JsonUtility.FromJson<LeaderboardDTO>(json);
    }
}
