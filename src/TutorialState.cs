/// <summary>
/// The steps after which each tool of the game screen unlocks.
/// </summary>
public static class TutorialState
{
	public const TutorialName HintExample1 = TutorialName.FirstPlayHint;
	public const TutorialName CompassExample = TutorialName.Compass;
	public const TutorialName Decoder4 = TutorialName.Anagram;
	public const TutorialName Flashlight4 = TutorialName.Light;
}
