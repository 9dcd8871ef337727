using UnityEngine;

/// <summary>
/// Body for changing the nickname.
/// </summary>
public class UserNicknameRequest
{
    public string nickname;

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }
}
