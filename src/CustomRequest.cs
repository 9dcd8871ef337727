/*
 * Request body for profile fields. JsonUtility writes every field, so unset fields go out at their
 * defaults instead of being left out.
 */
using UnityEngine;

public class CustomRequest
{
    public string nickname;
    public string image;
    public bool subscriptionVIP;
    public int level;
    public int avatarIndex;

    public string ToJson()
    {
		return JsonUtility.ToJson(this);
	}
}
