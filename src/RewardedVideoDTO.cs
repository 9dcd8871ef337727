/*
 * Holds rewarded-video settings parsed with JsonUtility: restore time, impression cap and gem and
 * coin rewards. Keys missing from the JSON leave their fields at 0.
 */
using UnityEngine;

public class RewardedVideoDTO
{
    public long restoreTime;
    public int impressionCap;
    public int rewardGems;
    public int rewardCoins;

    public override string ToString()
    {
        return JsonUtility.ToJson(this, prettyPrint: true);
    }

    public static RewardedVideoDTO FromJson(string json)
    {
        return JsonUtility.FromJson<RewardedVideoDTO>(json);
    }
}
