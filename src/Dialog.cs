using System;
using UnityEngine;

/// <summary>
/// Base of every dialog: it shows by activating its GameObject and hides by deactivating it, so a
/// hidden dialog gets no Update. Each visible dialog hears the back key and answers it with
/// CloseDialog, which does nothing unless the dialog says what back does; an override that must
/// not act under another window checks for it itself.
/// </summary>
public class Dialog : MonoBehaviour
{
	#region Public Members

	/// <summary>
	/// A field rather than an event, because the dialogs that raise it do so themselves after
	/// hiding.
	/// </summary>
	public Action HidedEvent;

	public bool IsVisible
	{
		get { return gameObject.activeSelf; }
	}

	#endregion

	#region Unity Methods

	protected virtual void Awake()
	{
	}

	protected virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CloseDialog();
		}
	}

	#endregion

	#region Public Methods

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	#endregion

	#region Protected Methods

	/// <summary>
	/// What the back key does while the dialog is visible.
	/// </summary>
	protected virtual void CloseDialog()
	{
	}

	#endregion
}
