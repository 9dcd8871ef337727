/// <summary>
/// Compile-time service settings, kept as constants so providers can use them in const fields.
/// </summary>
public static class GameAppSettings
{
    public const string ADMIN_SERVICE_API_URL = "https://admin.api.example/prod";
    public const string ADMIN_SERVICE_API_KEY = "YOUR_ADMIN_API_KEY";
}
