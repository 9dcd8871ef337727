using UnityEngine;

/// <summary>
/// Admin service reply listing the client versions the servers still support.
/// </summary>
public class ClientVersionsResponse
{
    public string[] supportedClientVersions;

    public static ClientVersionsResponse FromJson(string json)
    {
        return JsonUtility.FromJson<ClientVersionsResponse>(json);
    }
}
