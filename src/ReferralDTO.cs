/*
 * Holds a referral key and an array of invited ids, read and written with JsonUtility. ToString
 * returns compact JSON, not a readable summary.
 */
using UnityEngine;

public class ReferralDTO
{
    public string referralKey;
    public string[] invited;

    public override string ToString()
    {
        return JsonUtility.ToJson(this);
    }

    public static ReferralDTO FromJson(string json)
    {
        return JsonUtility.FromJson<ReferralDTO>(json);
    }
}
