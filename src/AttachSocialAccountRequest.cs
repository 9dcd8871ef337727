/*
 * Request body with a social sign-in token and its provider name; JsonUtility writes it using the
 * field names as keys.
 */
using UnityEngine;

public class AttachSocialAccountRequest
{
    public string token;
    public string provider;

    public string ToJson()
    {
		return JsonUtility.ToJson(this);
	}
}
