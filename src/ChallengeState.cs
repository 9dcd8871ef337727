/*
 * Orders challenge states from Locked at zero to Completed at three.
 */
using UnityEngine;

public enum ChallengeState
{
    Locked = 0,
    Unlocked,
    GiveReward,
    Completed
}
