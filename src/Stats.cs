/// <summary>
/// Kinds of the game's resources that fly between parts of the screen.
/// </summary>
public static class Stats
{
	public enum s_EnumGameResource
	{
		star
	}
}
