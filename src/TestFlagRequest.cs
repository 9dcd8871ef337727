/*
 * Request body with one boolean; JsonUtility writes it as {"test":true} or {"test":false}.
 */
using UnityEngine;

public class TestFlagRequest
{
    public bool test;

    public string ToJson()
    {
		return JsonUtility.ToJson(this);
	}
}
