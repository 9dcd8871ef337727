/// <summary>
/// HTTP status codes that the providers compare with UnityWebRequest.responseCode.
/// </summary>
public static class ResponseCodes
{
    public const long HTTP200 = 200;
    public const long HTTP404 = 404;
}
