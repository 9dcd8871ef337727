using TMPro;
using UnityEngine;

/// <summary>
/// Offers one resource for gems or coins, its first slot for gems or coins, a rewarded video once a
/// level load and a store product, each where its config sets it. Without enough gems or coins it
/// opens the shop over itself.
/// </summary>
public class ResourcePanel : TopDialogPanel
{
	public TextMeshProUGUI Title;
	public TextMeshProUGUI Description;
	public TextMeshProUGUI Count;
	public TextMeshProUGUI Cost;
	public TextMeshProUGUI FirstSlotCount;
	public TextMeshProUGUI FirstSlotCost;
	public GameObject FirstSlotButton;
	public GameObject VideoButton;
	public GameObject ProductButton;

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
		Cost.text = GetCost(config.GemCost, config.CoinCost);
		FirstSlotCount.text = config.FirstSlotCount.ToString();
		FirstSlotCost.text = GetCost(config.FirstSlotGemCost, config.FirstSlotCoinsCost);
		FirstSlotButton.SetActive(config.FirstSlotCount > 0);
		VideoButton.SetActive(config.AdEnabled && !GameOptions.IsVideoResourceUsed(name));
		ProductButton.SetActive(!string.IsNullOrEmpty(config.ProductID));
	}

	/// <summary>
	/// Gems win when both costs are set, as in LocationAPI.ShowBuyResourcePanel.
	/// </summary>
	private static string GetCost(int gemCost, int coinCost)
	{
		return gemCost > 0 ? UITags.Gem + gemCost : UITags.Coin + coinCost;
	}

	public void OnBuy()
	{
		JourneyResourceShopConfig config = DataBase.MetagameConfig.GetResourceShopConfig(_Name);
		Buy(config.GemCost, config.CoinCost, config.CountGemsOrCoins);
	}

	public void OnBuyFirstSlot()
	{
		JourneyResourceShopConfig config = DataBase.MetagameConfig.GetResourceShopConfig(_Name);
		Buy(config.FirstSlotGemCost, config.FirstSlotCoinsCost, config.FirstSlotCount);
	}

	private void Buy(int gemCost, int coinCost, int count)
	{
		Sound.Play(SoundName.Click);

		bool gems = gemCost > 0;
		if ((gems ? Profile.Gems : Profile.Coins) < (gems ? gemCost : coinCost))
		{
			TopDialog.Instance.ShowPanel(TopDialog.PanelType.Shop, true);
			return;
		}

		Sound.Play(SoundName.AnyBuy);
		if (gems)
		{
			Profile.ChangeDiamonds(-gemCost, "resource", _Name.ToString());
		}
		else
		{
			Profile.ChangeCoins(-coinCost, "resource", _Name.ToString());
		}
		Give(count, "resource");
	}

	private void Give(int count, string contentType)
	{
		// Chosen before it is given, so the booster's button redraws as chosen.
		if (_Select)
		{
			GameOptions.UsedResources[(int)_Name] = true;
		}

		Profile.GiveGameResource(_Name, count, contentType);

		CloseDialog();
	}

	/// <summary>
	/// A watched video gives the first slot's count and is not offered again until the next level
	/// load; one not watched gives nothing.
	/// </summary>
	public void OnVideo()
	{
		Sound.Play(SoundName.Click);
		AdsManager.Instance.ShowRewardedVideo(VideoCallback);
	}

	private void VideoCallback(bool result)
	{
		if (result)
		{
			GameOptions.SetVideoResourceUsed(_Name);
			Give(DataBase.MetagameConfig.GetResourceShopConfig(_Name).FirstSlotCount, "rewarded_video");
		}
	}

	/// <summary>
	/// The store's and the shop service's answers decide what the player gets.
	/// </summary>
	public void OnProduct()
	{
		Sound.Play(SoundName.Click);
		BillingManager.Instance.BuyProduct(DataBase.MetagameConfig.GetResourceShopConfig(_Name).ProductID);
	}
}
