using System;

/// <summary>
/// One leaderboard row; [Serializable] so JsonUtility fills it inside LeaderboardDTO.top.
/// </summary>
[Serializable]
public class LeaderboardEntryDTO
{
    public UserDTO user;
    public long score;
}
