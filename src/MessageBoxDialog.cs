using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message box with a title, a message and an answer button, optionally a close button, a cancel
/// button and an icon. The callback gets true from the answer button and false from the close
/// button, the cancel button or the back key.
/// </summary>
public class MessageBoxDialog : Dialog
{
	public TextMeshProUGUI Title;
	public TextMeshProUGUI Message;
	public TextMeshProUGUI ButtonCaption;
	public GameObject Button;
	public GameObject VideoIcon;
	public GameObject CloseButton;
	public GameObject CancelButton;
	public TextMeshProUGUI CancelCaption;
	public Image Icon;

	#region Private Members

	private static MessageBoxDialog _Instance;

	private Action<bool> _Callback;
	private bool _KeepOpen;
	private float _MessageFontSize;

	#endregion

	#region Public Members

	public static MessageBoxDialog Instance
	{
		get { return _Instance; }
	}

	#endregion

	#region Unity Methods

	protected override void Awake()
	{
		base.Awake();
		_Instance = this;
		_MessageFontSize = Message.fontSize;

		Hide();
	}

	private void OnDestroy()
	{
		_Instance = null;
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// fontSize 0 keeps the message's own size; keepOpen leaves the box up after an answer, for a
	/// callback that hides it itself.
	/// </summary>
	public void Show(string title, string buttonText, string message, Action<bool> callback = null,
		bool showClose = false, Sprite icon = null, bool videoIcon = false, int fontSize = 0,
		bool hideButton = false, bool keepOpen = false, bool showCancel = false, string cancelText = null)
	{
		Show();

		Title.text = title;
		ButtonCaption.text = buttonText;
		Message.text = message;
		Message.fontSize = fontSize > 0 ? fontSize : _MessageFontSize;
		_Callback = callback;
		_KeepOpen = keepOpen;

		CloseButton.SetActive(showClose);
		Icon.gameObject.SetActive(icon != null);
		Icon.sprite = icon;
		VideoIcon.SetActive(videoIcon);
		Button.SetActive(!hideButton);
		CancelButton.SetActive(showCancel);
		CancelCaption.text = cancelText;
	}

	/// <summary>
	/// Tells the player that no rewarded video is available now.
	/// </summary>
	public void ShowNoVideo(Action<bool> callback = null)
	{
		Show(Localization.Get(StringName.Attention), Localization.Get(StringName.OK), Localization.Get(StringName.NoVideo), callback);
	}

	public void OnOK()
	{
		Answer(true);
	}

	public void OnCancel()
	{
		Answer(false);
	}

	#endregion

	#region Protected Methods

	protected override void CloseDialog()
	{
		Answer(false);
	}

	#endregion

	#region Private Methods

	private void Answer(bool result)
	{
		Sound.Play(SoundName.Click);

		// Taken before the callback runs, so a callback may open the next box.
		Action<bool> callback = _Callback;
		_Callback = null;
		if (_KeepOpen == false)
		{
			Hide();
		}

		if (callback != null)
		{
			callback(result);
		}
	}

	#endregion
}
