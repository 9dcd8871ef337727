/*
 * Both toggle handlers flip a Profile flag and then redraw both toggles from Profile. Show redraws
 * them as well, so the dialog always shows the stored values, including any changed elsewhere
 * while it was hidden.
 */
using UnityEngine;

/// <summary>
/// Game options, opened from the lobby menu: music and sound on or off.
/// </summary>
public class OptionsDialog : Dialog
{
	public VHToggleButton SoundToggle, MusicToggle;

	private static OptionsDialog _Instance;

	public static OptionsDialog Instance
	{
		get { return _Instance; }
	}

	protected override void Awake()
	{
		base.Awake();
		// Set before hiding, so other code can reach the dialog while it starts out closed.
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
		Setup();
	}

	public void OnMusic()
	{
		Sound.Play(SoundName.Click);
		Profile.Music = !Profile.Music;
		Setup();
	}

	public void OnSound()
	{
		Sound.Play(SoundName.Click);
		Profile.Sound = !Profile.Sound;
		Setup();
	}

	private void Setup()
	{
		SoundToggle.IsChecked = Profile.Sound;
		MusicToggle.IsChecked = Profile.Music;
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
