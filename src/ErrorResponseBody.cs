using UnityEngine;

/// <summary>
/// Error reply of the services: {"message": "..."}.
/// </summary>
public class ErrorResponseBody
{
    public string message;

    public static ErrorResponseBody FromJson(string json)
    {
        return JsonUtility.FromJson<ErrorResponseBody>(json);
    }
}
