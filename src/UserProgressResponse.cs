/*
 * Reads only updatedAt from a JSON reply with JsonUtility, which ignores any other keys and leaves
 * updatedAt at 0 if it is missing.
 */
using UnityEngine;

public class UserProgressResponse {

    public long updatedAt;

    public static UserProgressResponse FromJson(string json)
    {
        return JsonUtility.FromJson<UserProgressResponse>(json);
    }
}
