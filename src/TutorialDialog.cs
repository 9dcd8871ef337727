using TMPro;
using UnityEngine;

/// <summary>
/// Shows the tutorial step the profile has reached: that step's panel and its text from the
/// tutorial table. Next moves the profile on to the following step.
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
	}

	public void OnNext()
	{
		Sound.Play(SoundName.Click);

		if (Profile.Data.Tutorial < TutorialName.Completed)
		{
			Profile.Data.Tutorial++;
		}

		Hide();
	}

	#endregion
}
