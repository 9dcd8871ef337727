/*
 * Shows the booster selection dialog for one level before play starts. Show records the zero-based
 * level, fills in the texts and stars, and refreshes every booster button. It also subscribes to
 * three profile booster events so the matching button redraws, and OnDisable removes those
 * subscriptions. Play stores the level in the game options, puts a life on deposit and starts the
 * overlay. When the overlay finishes, the scene is loaded through GameAPI.LoadHog. Closing
 * restores the top bar.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelDialog : DialogAnimated
{
	public TextMeshProUGUI Title;
	public TextMeshProUGUI PlayCaption;
	public TextMeshProUGUI Description;
	public Image[] Stars;
	public UIBoosterButton[] Buttons;

	#region Unity Inspector



	#endregion

	#region Private Members

	private static LevelDialog _Instance;

	private int _Index;

	#endregion

	#region Public Members

	public static LevelDialog Instance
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

	private void OnDestroy()
	{
		_Instance = null;
	}

	private void Start()
	{
		Hide();
	}

	#endregion

	

	#region Private Methods

	#endregion

	#region Public Methods

	public void Show(int level)
	{
		Show();

		TopDialog.Instance.Hide();

		// The used resources are reset on every show, before the booster buttons are redrawn.
		GameOptions.ResetUsedResources();

		_Index = level;

		// _Index is zero-based, so index 0 is displayed as level 1.
		Title.text         = string.Format(Localization.Get(StringName.Level), (_Index + 1).ToString());
		PlayCaption.text   = Localization.Get(StringName.PlayLocation);
		Description.text   = Localization.Get(StringName.SelectBoosters);

		LevelData levelData = Profile.Data.Levels[_Index];

		for (int i = 0; i < Stars.Length; ++i)
		{
			// Star image i is shown when the level has more than i stars. For example, 2 stars
			// shows images 0 and 1 and hides the rest.
			Stars[i].gameObject.SetActive(levelData.Stars > i);
		}

		Setup();

		// Each event redraws one button by position: 0 for resistor, 1 for max multiplier and 2
		// for start multiplier. The Buttons array order must follow this mapping.
		Profile.ResistorChangedEvent           += ResistorChangedHandler;
		Profile.MaxMultiplierChangedEvent      += MaxMultiplierChangedHandler;
		Profile.StartMultiplierChangedEvent    += StartMultiplierChangedHandler;
	}

	protected override void ForwardEndedHandler()
	{
		base.ForwardEndedHandler();

		ShowTutorial();
	}

	private void ShowTutorial()
	{
		TutorialName tutorial = Profile.Data.Tutorial;

		// This runs only after the open animation ends, and only when the profile is on level 4
		// and the pending tutorial is Booster.
		if (Profile.Data.Level == 4 && tutorial == TutorialName.Booster)
		{
			TutorialDialog.Instance.Show();
		}
	}

	private void OnDisable()
	{
		Profile.ResistorChangedEvent           -= ResistorChangedHandler;
		Profile.MaxMultiplierChangedEvent      -= MaxMultiplierChangedHandler;
		Profile.StartMultiplierChangedEvent    -= StartMultiplierChangedHandler;
	}

	private void ResistorChangedHandler(int oldValue, int newValue)
	{
		Buttons[0].Show();
	}

	private void MaxMultiplierChangedHandler(int oldValue, int newValue)
	{
		Buttons[1].Show();
	}

	private void StartMultiplierChangedHandler(int oldValue, int newValue)
	{
		Buttons[2].Show();
	}

	private void Setup()
	{
		for (int i = 0; i < Buttons.Length; ++i)
		{
			Buttons[i].Show();
		}
	}

	public void OnClose()
	{
		CloseDialog();
	}

	protected override void CloseDialog()
	{
		Sound.Play(SoundName.Click);

		TopDialog.Instance.Show();

		Close();
	}

	public void OnPlay()
	{
		GameOptions.SetupLevel(_Index);

		// The life is deposited immediately, while the scene load waits for BlackDialogHandler2
		// after the overlay transition.
		BlackDialog.Instance.Show(false, BlackDialogHandler2, 0);

		Profile.PutLifeOnDeposite();
	}

	private void BlackDialogHandler2()
	{
		BlackDialog.Instance.Hide(false);

		GameAPI.Instance.LoadHog();
	}

	public void OnInfo()
	{
		Sound.Play(SoundName.Click);

		AboutBoosterDialog.Instance.Show();
	}

	#endregion
}
