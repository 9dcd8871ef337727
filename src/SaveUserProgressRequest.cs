/*
 * Request body that pairs a progress string with an int version; JsonUtility escapes progress and
 * writes it as a JSON string value.
 */
using UnityEngine;

public class SaveUserProgressRequest {
    public string progress;
    public int version;

    public string ToJson()
    {
		return JsonUtility.ToJson(this);
	}
}
