using UnityEngine;

/// <summary>
/// One-time hint over the lobby that the first challenge's safe can now be opened with stars.
/// </summary>
public class Tutorial_Safe : Dialog
{
	private static Tutorial_Safe _Instance;

	public static Tutorial_Safe Instance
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
	/// Opening the safe with stars, as the hint asks, closes the hint.
	/// </summary>
	public override void Show()
	{
		base.Show();
		LobbyDialog.Instance.ChallengeButtons[0].TutorialClickEvent = SafeOpenedHandler;
	}

	private void SafeOpenedHandler()
	{
		LobbyDialog.Instance.ChallengeButtons[0].TutorialClickEvent = null;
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
