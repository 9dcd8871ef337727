using System;
using UnityEngine;

/// <summary>
/// The running sale's offer, opened from the lobby's sale button: a page for each sale of the offer,
/// each with its buy button.
/// </summary>
public class SaleDialog : Dialog
{
	public UISalePage[] Pages;

	private static SaleDialog _Instance;

	public static SaleDialog Instance
	{
		get { return _Instance; }
	}

	protected override void Awake()
	{
		base.Awake();
		_Instance = this;

		Hide();
	}

	private void OnDestroy()
	{
		_Instance = null;
	}

	public override void Show()
	{
		base.Show();

		MetagameConfig config = DataBase.MetagameConfig;
		SaleOfferConfig offer = Array.Find(config.SaleOffers, o => o.ID == Profile.SaleData.SaleID);
		for (int i = 0; i < Pages.Length; ++i)
		{
			// Pages beyond the offer's sales stay hidden.
			bool used = i < offer.SaleConfigIDs.Length;
			Pages[i].gameObject.SetActive(used);
			if (used)
			{
				Pages[i].Setup(Array.Find(config.Sales, s => s.ID == offer.SaleConfigIDs[i]));
			}
		}
	}

	/// <summary>
	/// Buys the product that the page sells; the store's and the shop service's answers decide what
	/// the player gets.
	/// </summary>
	public void OnBuy(int page)
	{
		Sound.Play(SoundName.Click);
		BillingManager.Instance.BuyProduct(Pages[page].InAppID);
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
}
