using UnityEngine;

/// <summary>
/// Feature names come as one comma-separated string; the lobby provider splits it.
/// </summary>
public class AvailableFeaturesResponse
{
    public string availableFeatures;

    public static AvailableFeaturesResponse FromJson(string json)
    {
        return JsonUtility.FromJson<AvailableFeaturesResponse>(json);
    }
}
