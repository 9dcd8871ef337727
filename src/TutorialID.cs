/// <summary>
/// The step of the first level's tutorial that points at an item to find.
/// </summary>
public static class TutorialID
{
	public const TutorialName Item2 = TutorialName.FirstItem;
}
