/// <summary>
/// Holds scene names as static strings. They are assignable fields rather than constants, so code
/// anywhere can change them.
/// </summary>
public static class SceneName
{
	public static string CleanupLoader = "CleanupLoader";
	public static string GameLoader = "GameLoader";
	public static string PrivacyPolicy = "PrivacyPolicy";
	public static string ProfileLoader = "ProfileLoader";
	public static string Lobby = "Lobby";
	public static string Hog = "Hog";
	public static string Challenge = "Challenge";
	public static string Fortune = "Fortune";
}
