using TMPro;

/// <summary>
/// Shows the contents of a gift box that has already been given. Hiding it raises HidedEvent.
/// </summary>
public class LootboxPanel : Dialog
{
	public TextMeshProUGUI Award;

	protected override void Awake()
	{
		base.Awake();

		Hide();
	}

	/// <summary>
	/// silver: the silver box rather than the gold one.
	/// </summary>
	public void Show(JourneyAwardInstanceConfig award, bool silver)
	{
		Show();

		string text = (silver ? UITags.SilverGift : UITags.GoldGift) + "\n" + UITags.Gem + award.Gems;
		for (int i = 0; i < award.ResourceNames.Count; ++i)
		{
			text += " " + JourneyResourceNameLocalization.GetTitle(award.ResourceNames[i]);
		}
		Award.text = text;
	}

	public void OnClose()
	{
		CloseDialog();
	}

	protected override void CloseDialog()
	{
		Sound.Play(SoundName.Click);
		Hide();
	}

	public override void Hide()
	{
		base.Hide();

		if (HidedEvent != null)
		{
			HidedEvent();
		}
	}
}
