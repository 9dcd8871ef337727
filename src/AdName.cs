/*
 * Names ad placements with explicit values, zero through five.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public enum AdName
{
    RewardedCoffee = 0,
    DoubleReward = 1,
    FreeSpin = 2,
    SkipResearch = 3,
    FreeHint = 4,
    VideoSkippableLobby = 5
}
