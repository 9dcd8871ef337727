using UnityEngine;

/// <summary>
/// A panel of the TopDialog. Closing it closes every open panel, and the dialog too when it was
/// shown for the panel, unless OnlyHidePanelOnClose keeps the panels under it open.
/// </summary>
public class TopDialogPanel : Dialog
{
	public bool OnlyHidePanelOnClose;

	[HideInInspector]
	public bool HideDialogOnClose;

	protected override void Awake()
	{
		base.Awake();

		Hide();
	}

	public void OnClose()
	{
		CloseDialog();
	}

	protected override void CloseDialog()
	{
		Sound.Play(SoundName.Click);

		if (OnlyHidePanelOnClose)
		{
			Hide();
		}
		else if (HideDialogOnClose)
		{
			TopDialog.Instance.Hide();
		}
		else
		{
			TopDialog.Instance.HidePanels();
		}
	}
}
