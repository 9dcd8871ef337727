/*
 * Request body with a single boolean; JsonUtility writes it as {"logEnabled":true} or
 * {"logEnabled":false}.
 */
using UnityEngine;

public class LoggingFlagRequest
{
    public bool logEnabled;

    public string ToJson()
    {
		return JsonUtility.ToJson(this);
	}
}
