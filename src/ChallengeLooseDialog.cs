/*
 * Shown when a challenge is failed. Showing it calls Profile.TakeLifeFromDeposite with false.
 * Replay opens the TopDialog life panel when no lives are left; otherwise it deposits a life again
 * and restarts the challenge behind the black dialog. Closing fades to the lobby through the same
 * black dialog. Instance is set in Awake and cleared in OnDestroy, and Start hides the dialog.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChallengeLooseDialog : DialogAnimated
{
  public TextMeshProUGUI Title;
  public TextMeshProUGUI ReplayCaption;

  private static ChallengeLooseDialog _Instance;

  public static ChallengeLooseDialog Instance
  {
    get { return _Instance; }
  }

  protected override void Awake()
  {
    base.Awake();
    _Instance = this;

    Localize();
  }

  private void OnDestroy()
  {
    _Instance = null;
  }

  private void Localize()
  {
    Title.text = Localization.Get(StringName.ChallengeFailed);
    ReplayCaption.text = Localization.Get(StringName.Replay);
  }

  void Start()
  {
    Hide();
  }

  public override void Show()
  {
    base.Show();
    Profile.TakeLifeFromDeposite(false);
  }

  public void OnClose()
  {
    CloseDialog();
  }

  private void BlackDialogHandler()
  {
    CleanupLoader.LoadLobby(true);
  }


  public void OnReplay()
  {
    Sound.Play(SoundName.Click);

    // With zero lives the restart never begins; the player is sent to the life panel instead.
    if (Profile.Lives == 0)
    {
      TopDialog.Instance.Show();
      TopDialog.Instance.ShowPanel(TopDialog.PanelType.Life);
    }
    else
    {
      Profile.PutLifeOnDeposite();
      GameOptions.RestartLevel();
      // The scene reload waits for the black dialog's callback, so it runs only once the screen is
      // covered.
      BlackDialog.Instance.Show(action: BlackDialogHandler2);
    }
  }

  private void BlackDialogHandler2()
  {
    // The black dialog is hidden before LoadScene so the new challenge scene does not open
    // covered.
    BlackDialog.Instance.Hide();
    GameOptions.RestartChallenge();
    SceneManager.LoadScene(SceneName.Challenge);
  }

  protected override void CloseDialog()
  {
    base.CloseDialog();
    Sound.Play(SoundName.Click);
    BlackDialog.Instance.Show(action: BlackDialogHandler);
  }
}
