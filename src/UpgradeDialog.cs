using UnityEngine;

/// <summary>
/// Upgrades of the tools and boosters, one panel each, bought with coins.
/// </summary>
public class UpgradeDialog : Dialog
{
	public UIUpgradePanel[] Panels;

	private static UpgradeDialog _Instance;

	public static UpgradeDialog Instance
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

		for (int i = 0; i < Panels.Length; ++i)
		{
			Panels[i].Setup();
		}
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
