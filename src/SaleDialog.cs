using UnityEngine;

/// <summary>
/// The running sale's offer, opened from the lobby's sale button.
/// </summary>
public class SaleDialog : Dialog
{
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
