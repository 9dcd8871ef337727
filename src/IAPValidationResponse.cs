using UnityEngine;

/// <summary>
/// Receipt validation verdict: status is true only for a receipt the server accepted.
/// </summary>
public class IAPValidationResponse
{
    public bool status;

    public static IAPValidationResponse FromJson(string json)
    {
        return JsonUtility.FromJson<IAPValidationResponse>(json);
    }
}
