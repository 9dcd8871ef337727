/*
 * Holds one saved progress record: id, progress string, update time and version, parsed and
 * printed with JsonUtility. progress stays an opaque string; nothing in this class parses it.
 */
using UnityEngine;
using UnityEngine.Purchasing.MiniJSON;

public class UserProgressDTO
{
    public string id;
    public string progress;
    public long updatedAt;
    public int version;

    public override string ToString()
    {
        return JsonUtility.ToJson(this, prettyPrint: true);
    }

    public static UserProgressDTO FromJson(string json)
    {
        return JsonUtility.FromJson<UserProgressDTO>(json);
    }
}
