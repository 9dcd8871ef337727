using UnityEngine;

/// <summary>
/// The VIP case, ready when its countdown has reached zero: taking it grants the VIP resources and
/// restarts the countdown.
/// </summary>
public class VipDetectiveCaseDialog : Dialog
{
	private static VipDetectiveCaseDialog _Instance;

	public static VipDetectiveCaseDialog Instance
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
	/// The grants are indexed by JourneyResourceName, like the other per-resource arrays.
	/// </summary>
	public void OnTake()
	{
		Sound.Play(SoundName.CaseUnlock);

		GameResourceConfig[] grants = DataBase.MetagameConfig.VipConfig.GameResourceConfigs;
		for (int i = 0; i < grants.Length; ++i)
		{
			Profile.GiveGameResource((JourneyResourceName)i, grants[i].Count, "vip_case");
		}
		Profile.TakeVipCase();

		Hide();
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
