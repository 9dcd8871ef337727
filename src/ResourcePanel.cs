using TMPro;

/// <summary>
/// Offers one resource for gems or coins. Without enough of them it opens the shop over itself.
/// </summary>
public class ResourcePanel : TopDialogPanel
{
	public TextMeshProUGUI Title;
	public TextMeshProUGUI Description;
	public TextMeshProUGUI Count;
	public TextMeshProUGUI Cost;

	private static ResourcePanel _Instance;

	private JourneyResourceName _Name;
	private bool _Select;

	public static ResourcePanel Instance
	{
		get { return _Instance; }
	}

	protected override void Awake()
	{
		_Instance = this;
		base.Awake();
	}

	private void OnDestroy()
	{
		_Instance = null;
	}

	/// <summary>
	/// select: a bought booster is also chosen for the coming level.
	/// </summary>
	public void Setup(JourneyResourceName name, bool select)
	{
		_Name = name;
		_Select = select;

		JourneyResourceShopConfig config = DataBase.MetagameConfig.GetResourceShopConfig(name);
		Title.text = JourneyResourceNameLocalization.GetTitle(name);
		Description.text = JourneyResourceNameLocalization.GetDescription(name);
		Count.text = config.CountGemsOrCoins.ToString();
		// Gems win when both costs are set, as in LocationAPI.ShowBuyResourcePanel.
		Cost.text = config.GemCost > 0 ? UITags.Gem + config.GemCost : UITags.Coin + config.CoinCost;
	}

	public void OnBuy()
	{
		Sound.Play(SoundName.Click);

		JourneyResourceShopConfig config = DataBase.MetagameConfig.GetResourceShopConfig(_Name);
		bool gems = config.GemCost > 0;
		if ((gems ? Profile.Gems : Profile.Coins) < (gems ? config.GemCost : config.CoinCost))
		{
			TopDialog.Instance.ShowPanel(TopDialog.PanelType.Shop, true);
			return;
		}

		Sound.Play(SoundName.AnyBuy);
		if (gems)
		{
			Profile.ChangeDiamonds(-config.GemCost, "resource", _Name.ToString());
		}
		else
		{
			Profile.ChangeCoins(-config.CoinCost, "resource", _Name.ToString());
		}
		// Chosen before it is given, so the booster's button redraws as chosen.
		if (_Select)
		{
			GameOptions.UsedResources[(int)_Name] = true;
		}

		Profile.GiveGameResource(_Name, config.CountGemsOrCoins, "resource");

		CloseDialog();
	}
}
