/*
 * Holds a user profile parsed with JsonUtility. Keys missing from the JSON leave strings null,
 * flags false and numbers 0. ToString writes indented JSON.
 */
using UnityEngine;
using System;

[Serializable]
public class UserDTO
{
    public string id;
    public string name;
    public string gender;
    public string region;
    public string image;
    public string nickname;
    public bool test;
    public bool logEnabled;
    public bool subscriptionVIP;
    public bool subscriptionEnergy;
    public bool purchaser;
    public bool disableLeaderboard;
    public int level;
    public int avatarIndex;

    public static UserDTO FromJson(string json)
    {
        return JsonUtility.FromJson<UserDTO>(json);
    }

    public override string ToString()
    {
        return JsonUtility.ToJson(this, prettyPrint: true);
    }

    /// <summary>
    /// Uses nickname if it is non-empty, then name, then "guest". With nickname "" and name "abc"
    /// it returns "abc". JsonUtility never writes this property, because it serializes only fields.
    /// </summary>
    public string Name
    {
        get
        {
            if (!string.IsNullOrEmpty(nickname))
                return nickname;
            if (!string.IsNullOrEmpty(name))
                return name;
            return "guest";
        }
    }

}
