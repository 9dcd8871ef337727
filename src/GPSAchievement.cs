/*
 * Holds an achievement's Id and secret flag; by default it is incremental, with steps of one.
 */
using UnityEngine;

public class GPSAchievement
{
    public string Id;
    public bool Secret;
    public bool Incremental = true;
    public int Increment = 1;

    public static GPSAchievement Convert(AchievementType type)
    {
        return null;
    }
}
