using UnityEngine;

/// <summary>
/// Resources a new player starts with, as the lobby service sets them.
/// </summary>
public class InitialUserValuesDTO
{
    public int coins;
    public int gems;
    public int hint;

    public override string ToString()
    {
        return JsonUtility.ToJson(this, prettyPrint: true);
    }

    public static InitialUserValuesDTO FromJson(string json)
    {
        return JsonUtility.FromJson<InitialUserValuesDTO>(json);
    }
}
