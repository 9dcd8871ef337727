/// <summary>
/// Holds the leaderboard and achievement identifier strings as compile-time constants.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_best_player = "LEADERBOARD_ID_PLACEHOLDER";
    public const string achievement_test = "ACHIEVEMENT_ID_PLACEHOLDER";
}
