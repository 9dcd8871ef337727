using UnityEngine;

/// <summary>
/// Game options, opened from the lobby menu.
/// </summary>
public class OptionsDialog : Dialog
{
	private static OptionsDialog _Instance;

	public static OptionsDialog Instance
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
