using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the tutorial step the profile has reached: that step's panel and its text from the
/// tutorial table. Next, or the action that the step asks for (the button or helper that it
/// hooks), moves the profile on to the following step, which shows at once while it belongs to
/// the same screen.
/// </summary>
public class TutorialDialog : Dialog
{
	/// <summary>
	/// One panel per TutorialName, in its order; null for a step with no panel of its own.
	/// </summary>
	public GameObject[] Tutorials;
	public TextMeshProUGUI Message;

	#region Private Members

	private static TutorialDialog _Instance;

	/// <summary>
	/// The steps that end their screen's run of steps: the next one shows elsewhere.
	/// </summary>
	private static readonly TutorialName[] LastOnScreen =
	{
		TutorialName.Start, TutorialName.FirstPlayHint, TutorialName.Booster, TutorialName.Upgrade,
		TutorialName.CompassAbout, TutorialName.Anagram, TutorialName.Light, TutorialName.Completed
	};

	#endregion

	#region Public Members

	public static TutorialDialog Instance
	{
		get { return _Instance; }
	}

	#endregion

	#region Unity Methods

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

	#endregion

	#region Public Methods

	/// <summary>
	/// Tutorials can be switched off for work in the editor.
	/// </summary>
	public static bool CanShowTutorial()
	{
		return !(Application.isEditor && Globals.NoEditorTutorial);
	}

	public override void Show()
	{
		base.Show();

		TutorialName step = Profile.Data.Tutorial;
		for (int i = 0; i < Tutorials.Length; ++i)
		{
			if (Tutorials[i] != null)
			{
				Tutorials[i].SetActive(i == (int)step);
			}
		}

		Message.text = Localization.GetTutorial(step.ToString());

		Hook(step);
	}

	public override void Hide()
	{
		Hook(TutorialName.None);

		base.Hide();
	}

	public void OnNext()
	{
		Sound.Play(SoundName.Click);

		MoveOn();
	}

	private void MoveOn()
	{
		TutorialName step = Profile.Data.Tutorial;
		if (step < TutorialName.Completed)
		{
			Profile.Data.Tutorial++;
		}

		if (Array.IndexOf(LastOnScreen, step) < 0)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	/// <summary>
	/// Hooks the action that the step asks for, and drops the other hooks. The helper that a step
	/// teaches is unlocked for it.
	/// </summary>
	private void Hook(TutorialName step)
	{
		LobbyDialog lobby = LobbyDialog.Instance;
		if (lobby != null)
		{
			lobby.LevelButtons[0].TutorialClickEvent = step == TutorialName.Start ? new Action(LevelClickHandler) : null;
			lobby.UpgradeButton.TutorialClickEvent = step == TutorialName.Upgrade ? new Action(UpgradeClickHandler) : null;
		}

		GameDialog game = LocationAPI.Instance != null ? LocationAPI.Instance.GameDialog : null;
		if (game != null)
		{
			game.TutorialHintEvent = step == TutorialState.HintExample1 ? new Action(MoveOn) : null;
			game.TutorialCompassEvent = step == TutorialState.CompassExample ? Unlock(game.CommonLayout.CompassButton) : null;
			game.TutorialDecoderEvent = step == TutorialState.Decoder4 ? Unlock(game.CommonLayout.DecoderButton) : null;
			game.TutorialLightEvent = step == TutorialState.Flashlight4 ? Unlock(game.CommonLayout.LightButton) : null;
		}
	}

	private Action Unlock(UICooldownButton helper)
	{
		helper.SetupTutorial();
		return MoveOn;
	}

	private void LevelClickHandler()
	{
		MoveOn();
		LobbyDialog.Instance.LevelButtons[0].Play();
	}

	private void UpgradeClickHandler()
	{
		MoveOn();
		UpgradeDialog.Instance.Show();
	}

	#endregion
}
