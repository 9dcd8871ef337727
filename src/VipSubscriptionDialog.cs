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
