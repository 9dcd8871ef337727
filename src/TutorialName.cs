/// <summary>
/// The tutorial steps in the order the player meets them, so a step compares below every later
/// one. None is the value of a profile that holds no step; a new profile starts at Start.
/// </summary>
public enum TutorialName
{
	None = 0,
	Start,
	// Level 0.
	FirstPlay,
	FirstItem,
	FirstPlayHint,
	// Level dialog of level 4, then the lobby at level 5.
	Booster,
	Upgrade,
	// Level 5 (Globals.CompassLevel).
	Compass,
	CompassAbout,
	// Level 30 (Globals.DecoderLevel).
	AnagramAbout,
	Anagram,
	// Level 58 (Globals.LightLevel).
	LightAbout,
	Light,
	Completed
}
