/*
 * Request body that names one news entry by id; JsonUtility writes it under the key "newsId".
 */
using UnityEngine;

public class ClaimNewsRewardRequest
{
    public string newsId;

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
	}
}
