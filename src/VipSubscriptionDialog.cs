using UnityEngine;

/// <summary>
/// Offers the VIP subscription to a player who has none.
/// </summary>
public class VipSubscriptionDialog : Dialog
{
	private static VipSubscriptionDialog _Instance;

	public static VipSubscriptionDialog Instance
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

	/// <summary>
	/// The buy button passes the subscription product's ID; VIP starts only when the store is paid
	/// and the shop service accepts the receipt.
	/// </summary>
	public void OnBuy(string productID)
	{
		Sound.Play(SoundName.Click);
		BillingManager.Instance.BuyProduct(productID);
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
