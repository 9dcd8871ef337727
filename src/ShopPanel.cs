using UnityEngine;

/// <summary>
/// The shop panel of the TopDialog.
/// </summary>
public class ShopPanel : TopDialogPanel
{
	public RectTransform RT;

	private static ShopPanel _Instance;

	public static ShopPanel Instance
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
	/// Each product button of the panel passes its product's ID; the store's answer decides what the
	/// player gets.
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
