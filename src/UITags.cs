/// <summary>
/// Maps resource types to the sprite tags that rich text uses to show their icons. Light and
/// ExtraTime share one tag, and the two gift tags have no case in Get. Any resource without a case
/// returns a placeholder string instead of failing.
/// </summary>
public static class UITags
{
	public const string Coin = "<sprite=3>";
	public const string Gem = "<sprite=4>";
	public const string UnlimitedLife = "<sprite=8>";
	public const string Hint = "<sprite=6>";
	public const string Light = "<sprite=0>";
	public const string Decoder = "<sprite=7>";
	public const string Compass = "<sprite=5>";
	public const string ExtraTime = "<sprite=0>";
	public const string GoldGift = "<sprite=1>";
	public const string SilverGift = "<sprite=2>";

	public static string Get (JourneyResourceName name)
	{
		switch (name) {
			case JourneyResourceName.Coin:
				return UITags.Coin;
			case JourneyResourceName.Gem:
				return UITags.Gem;
			case JourneyResourceName.InfiniteLife:
				return UITags.UnlimitedLife;
			case JourneyResourceName.Hint:
				return UITags.Hint;
			case JourneyResourceName.Light:
				return UITags.Light;
			case JourneyResourceName.Decoder:
				return UITags.Decoder;
			case JourneyResourceName.Compass:
				return UITags.Compass;
			case JourneyResourceName.ExtraTime:
				return UITags.ExtraTime;
		}
		return "<not found>";
	}
}
