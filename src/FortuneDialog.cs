/*
 * Runs a prize wheel that is spun by watching a rewarded video. Show brings up the black overlay,
 * lays out each wheel item from the fortune config entry with the same index, and starts the arrow
 * prompt. A rotate press asks for a rewarded video, and only a successful result locks both
 * buttons, hides the arrow and spins the wheel. When the wheel reports where it stopped, that
 * config entry's name and amount go to the award dialog. Closing fades the overlay and then loads
 * the lobby.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FortuneDialog : Dialog
{
	public Button RotateButton;
	public Button CloseButton;
	public Wheel Wheel;
	public SimpleAnimationComponent ArrowAnim;
	public TextMeshProUGUI ArrowCaption;
	public CanvasGroup ArrowCanvasGroup;

	public UIDailyRewardItem[] Items;
	public SimpleAnimationComponent TopPanel;
	/// <summary>
	/// Item i is placed at StartAngle + i * AngleStep on a circle of Radius. With the defaults,
	/// item 0 sits at -18, item 1 at -54 and item 2 at -90 degrees.
	/// </summary>
	public float StartAngle = -18.0f;
	public float AngleStep  = -36.0f;
	public float Radius     = 218.0f;
	public Sprite AdVideo;
	public Sprite[] ResourceSprite;

	private static FortuneDialog _Instance;

	#region Unity Inspector



	#endregion

	#region Private Members

	#endregion

	#region Public Members

	public static FortuneDialog Instance
	{
		get { return _Instance; }
	}

	#endregion

	#region Unity Methods

	protected override void Awake()
	{
		base.Awake();
		_Instance = this;
	}
	
	private void OnDisable()
	{
		// Clearing the instance on disable means Instance is null whenever this object is
		// inactive, not only after it is destroyed.
		_Instance = null;
	}
	
	private void Start()
	{
		Show();
	}

	#endregion

	#region Protected Methods

	#endregion

	#region Private Methods

	#endregion

	#region Public Methods

	public override void Show()
	{
		base.Show();

		BlackDialog.Instance.Show(true, BlackDialogHandler, 0);

		// Items and fortune config entries share indices, so a config entry must exist for every
		// item. Even slots are white and odd slots take the blue tint.
		for (int i = 0; i < Items.Length; ++i)
		{
			Color color = i % 2 == 0 ? Color.white : UIOptions.WheelBlue;
			FortuneItemConfig config = DataBase.MetagameConfig.GetFortuneConfigItem(i);
			// Only this overload takes the angle and radius, so this is where items are
			// positioned. Later Setup calls only change content and colour.
			Items[i].Setup(StartAngle + i * AngleStep, Radius, config, color);
		}

		ArrowCaption.text = Localization.Get(StringName.FortuneWheelSpinForFree);
		ArrowAnim.Anim.Play();
	
		SetupGold();

		TopPanel.PlayForward();
	}

	private void BlackDialogHandler()
	{
		BlackDialog.Instance.Hide();
	}

	private void ShowGold()
	{
		PlayGoldArrowAnim();

		// Force block
		UIManager.Instance.Block(false);

		// The handler unsubscribes itself when it fires, so each forward play triggers it once.
		// Input stays blocked until the backward play ends and ShowGoldBackwardEndHadler unblocks
		// it.
		Wheel.Anim.ForwardEndedEvent += ShowGoldForwardEndHadler;
		Wheel.Anim.PlayForward();
	}

	private void ShowGoldForwardEndHadler()
	{
		Wheel.Anim.ForwardEndedEvent -= ShowGoldForwardEndHadler;

		SetupGold();

		Wheel.Anim.BackwardEndedEvent += ShowGoldBackwardEndHadler;
		Wheel.Anim.PlayBackward();
	}

	private void SetupGold()
	{

		for (int i = 0; i < Items.Length; ++i)
		{
			// The gold layout tints odd slots brown instead of blue.
			Color color = i % 2 == 0 ? Color.white : UIOptions.WheelBrown;
			FortuneItemConfig config = DataBase.MetagameConfig.GetFortuneConfigItem(i);
			Items[i].Setup(config, color);
		}

		Wheel.SetupGold();

		PlayGoldArrowAnim();
	}

	private void PlayGoldArrowAnim()
	{
		RotateButton.interactable = true;
		CloseButton.interactable = true;

		ArrowAnim.gameObject.SetActive(true);

		ArrowCanvasGroup.alpha = 1;
		ArrowCaption.text = Localization.Get(StringName.FortuneWheelSpinForFree);

		ArrowAnim.Anim.Stop();
		ArrowAnim.SetAnimation("fortune_wheel_arrow");
		ArrowAnim.Anim.Play();
	}

	private void ShowGoldBackwardEndHadler()
	{
		Wheel.Anim.BackwardEndedEvent -= ShowGoldBackwardEndHadler;

		// Force block
		UIManager.Instance.Unblock();
	}

	private void ShowSilverForwardEndHadler()
	{
		Wheel.Anim.ForwardEndedEvent -= ShowSilverForwardEndHadler;

		for (int i = 0; i < Items.Length; ++i)
		{
			Color color = i % 2 == 0 ? Color.white : UIOptions.WheelBlue;
			FortuneItemConfig config = DataBase.MetagameConfig.GetFortuneConfigItem(i);
			Items[i].Setup(config, color);
		}

		Wheel.SetupSilver();

		RotateButton.interactable = true;
		CloseButton.interactable = true;

		ArrowAnim.gameObject.SetActive(false);

		Wheel.Anim.BackwardEndedEvent += ShowSilverBackwardEndHadler;
		Wheel.Anim.PlayBackward();
	}

	private void ShowSilverBackwardEndHadler()
	{
		Wheel.Anim.BackwardEndedEvent -= ShowSilverBackwardEndHadler;

		// Force block
		UIManager.Instance.Unblock();

		Rotate();
	}

	public void OnClose()
	{
		CloseDialog();
	}

	protected override void CloseDialog()
	{
		// A close request is ignored while the close button's object is inactive in the hierarchy.
		if (CloseButton.gameObject.activeInHierarchy == false)
		{
			return;
		}

		Sound.Play(SoundName.Click);

		// BlackDialogHandler2 runs once the overlay transition finishes and loads the lobby.
		BlackDialog.Instance.Show(false, BlackDialogHandler2, 0);
	}

	private void VideoCallback(bool result)
	{
		// Only a successful video spins the wheel. A failed or skipped video leaves the buttons
		// and arrow as they were.
		if (result == true)
		{
			Rotate();
		}
	}

	private void NoAwardCallback(bool result)
	{
		if (AdsManager.Instance.IsRewardedVideoReady() == false)
		{
			BlackDialog.Instance.Show(false, BlackDialogHandler2, 0);
		}
	}

	private void BlackDialogHandler2()
	{
		CleanupLoader.LoadLobby(true, false);
	}

	public void OnRotate()
	{
		Sound.Play(SoundName.Click);

		AdsManager.Instance.ShowRewardedVideo(VideoCallback);
	}

	private void Rotate()
	{
		// Both buttons stay disabled while the wheel turns. Within this class only
		// PlayGoldArrowAnim and ShowSilverForwardEndHadler enable them again.
		RotateButton.interactable = false;
		CloseButton.interactable = false;

		ArrowAnim.Anim.Stop();
		ArrowAnim.SetAnimation("fortune_wheel_arrow_hide");
		ArrowAnim.Anim.Play();

		// The handler is attached before the spin starts so the end event cannot be missed. It
		// detaches itself, so each spin reports one result.
		Wheel.RotationEndedEvent += RotationEndedHandler;
		Wheel.Rotate();
	}

	private void RotationEndedHandler(int index)
	{
		Wheel.RotationEndedEvent -= RotationEndedHandler;

		// The stopped index uses the same numbering as Items, so it selects the config entry shown
		// in that slot.
		FortuneItemConfig config = DataBase.MetagameConfig.GetFortuneConfigItem(index);

		FortuneAwardDialog.Instance.Show(config.Name, config.Amount);
	}

	#endregion
}
