/*
 * Switches a Button's sprite and sprite state between the unchecked look captured in Awake and the
 * Checked assets, and shows the Check image while the toggle is checked. Setting IsChecked applies
 * the new look straight away.
 */
using UnityEngine;
using UnityEngine.UI;

public class VHToggleButton : MonoBehaviour
{
	public Sprite Checked;

	public SpriteState CheckedSpriteState;

	public Button Button;

	public Image Check;

	private bool _IsChecked;

	private Sprite _NotChecked;

	private SpriteState _NotCheckedSpriteState;

	private bool _Initialized;

	public bool IsChecked
	{
		get
		{
			return this._IsChecked;
		}
		set
		{
			this._IsChecked = value;
			this.Setup();
		}
	}

	/// <summary>
	/// Button must be assigned here, because Button.image is read without a null check.
	/// </summary>
	private void Awake()
	{
		this._NotCheckedSpriteState = this.Button.spriteState;
		this._NotChecked = this.Button.image.sprite;
		this._Initialized = true;
		this.Setup();
	}

	private void Setup()
	{
		// Before Awake the authored look is not saved yet, so the button keeps it until then.
		if (this.Button != null && this._Initialized)
		{
			this.Button.image.sprite = ((!this._IsChecked) ? this._NotChecked : this.Checked);
			this.Button.spriteState = ((!this._IsChecked) ? this._NotCheckedSpriteState : this.CheckedSpriteState);
		}
		// Check is shown or hidden even before Awake, unlike the button sprites.
		if (this.Check != null)
		{
			this.Check.gameObject.SetActive(this._IsChecked);
		}
	}
}
