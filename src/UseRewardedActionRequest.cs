/*
 * Request body that names a user and an action by id; JsonUtility writes it with the keys "userId"
 * and "actionId".
 */
using UnityEngine;

public class UseRewardedActionRequest
{
    public string userId;
    public string actionId;

    public string ToJson()
    {
		return JsonUtility.ToJson(this);
	}
}
