using UnityEngine;

/// <summary>
/// The shop panel of the TopDialog.
/// </summary>
public class ShopPanel : TopDialogPanel
{
	public RectTransform RT;

	// The buy buttons, one for each item of the config's shop offer, in its order.
	public GameObject[] Offers;

	private static ShopPanel _Instance;

	public static ShopPanel Instance
	{
		get { return _Instance; }
	}

	protected override void Awake()
	{
		_Instance = this;
		BillingManager.VerifiedPurchaseEvent += VerifiedPurchaseHandler;
		base.Awake();
	}

	private void OnDestroy()
	{
		_Instance = null;
		BillingManager.VerifiedPurchaseEvent -= VerifiedPurchaseHandler;
	}

	public override void Show()
	{
		base.Show();
		ShowOffers();
	}

	private void VerifiedPurchaseHandler(string productID)
	{
		ShowOffers();
	}

	/// <summary>
	/// A one-time offer that the player has bought is offered no more.
	/// </summary>
	private void ShowOffers()
	{
		ShopOfferItemConfig[] items = DataBase.MetagameConfig.ShopOffer.Items;
		for (int i = 0; i < Offers.Length; ++i)
		{
			Offers[i].SetActive(!Profile.Data.BoughtShopOffers.Contains(items[i].ID));
		}
	}

	/// <summary>
	/// Each product button of the panel passes its product's ID; the store's and the shop service's
	/// answers decide what the player gets.
	/// </summary>
	public void OnBuy(string productID)
	{
		Sound.Play(SoundName.Click);
		BillingManager.Instance.BuyProduct(productID);
	}

	/// <summary>
	/// Centres the panel on the screen, for screens where the bar above it is cut down.
	/// </summary>
	public void MakeCenterAligned()
	{
		RT.anchorMin = RT.anchorMax = RT.pivot = new Vector2(0.5f, 0.5f);
		RT.anchoredPosition = Vector2.zero;
	}
}
