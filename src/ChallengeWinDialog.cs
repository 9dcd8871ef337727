/*
 * Shown when a challenge is won. Showing it calls Profile.TakeLifeFromDeposite with true and marks
 * the current challenge as GiveReward. OK plays a click and fades to the lobby through the black
 * dialog. Instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class ChallengeWinDialog : DialogAnimated
{
  public TextMeshProUGUI Title;
  public TextMeshProUGUI Description;
  public TextMeshProUGUI OkCaption;

  private static ChallengeWinDialog _Instance;

  public static ChallengeWinDialog Instance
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
    Title.text = Localization.Get(StringName.Congratulations);
    Description.text = Localization.Get(StringName.ChallengeCompleted);
    OkCaption.text = Localization.Get(StringName.OK);
  }

  void Start()
  {
    Hide();
  }

  public override void Show()
  {
    base.Show();
    
    Profile.TakeLifeFromDeposite(true);
    // GameOptions.ChallengeIndex must point at a valid entry of Profile.Data.Challenges when the
    // dialog is shown.
    Profile.Data.Challenges[GameOptions.ChallengeIndex].State = ChallengeState.GiveReward;
  }

  public void OnClose()
  {
    CloseDialog();
  }

  protected override void CloseDialog()
  {
    base.CloseDialog();
    Sound.Play(SoundName.Click);
    BlackDialog.Instance.Show(action: BlackDialogHandler);
  }

  private void BlackDialogHandler()
  {
    CleanupLoader.LoadLobby(true);
  }
}
