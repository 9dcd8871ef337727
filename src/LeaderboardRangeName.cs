/*
 * Gives leaderboard time ranges explicit values: DAY zero, WEEK one, MONTH two.
 */
using UnityEngine;

public enum LeaderboardRangeName
{
    DAY = 0,
    WEEK = 1,  
    MONTH = 2,
}
