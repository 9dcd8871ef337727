/// <summary>
/// Holds the texts and animation that GameCardsDialog fills and plays for each layout.
/// </summary>
public class GameCardsLayout : GameCommonLayout
{
	public SimpleAnimationComponent Anim;
	public TMPro.TextMeshProUGUI Description;
	public TMPro.TextMeshProUGUI RemainingCaption;
	public TMPro.TextMeshProUGUI Remaining;
}
