/*
 * Wraps one id string that JsonUtility converts to and from JSON; FromJson leaves oneSignalId null
 * when the key is missing.
 */
using UnityEngine;

public class OneSignalDTO {

    public string oneSignalId;

    public string ToJson()
    {
		return JsonUtility.ToJson(this);
	}

	public static OneSignalDTO FromJson(string json)
    {
		return JsonUtility.FromJson<OneSignalDTO>(json);
	}

}
