/*
 * Offers a replay of the failed level, or a return to the lobby. Show fills the level texts and
 * shows every booster button. Replay needs a life; with none it opens the top dialog's life panel.
 * Otherwise it deposits a life, resets the rules and the level options, and reloads through the
 * GameLoader scene inside a BlackDialog callback. Close loads the lobby through the same kind of
 * callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class ReplayDialog : DialogAnimated
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI LevelFailed;
    public TextMeshProUGUI ChooseBoosters;
    public TextMeshProUGUI PlayCaption;
    public UIBoosterButton[] Buttons;

    private static ReplayDialog _Instance;

    public static ReplayDialog Instance
    {
        get { return _Instance; }
    }

    protected override void Awake()
    {
        base.Awake();
        _Instance = this;
        // Starts hidden; Instance is available before Show.
        base.Hide();
    }

    void OnDestroy()
    {
        _Instance = null;
    }

    public override void Show()
    {
        base.Show();
        float progress = LocationAPI.Instance.GameDialog.Progress;
        Localize();
        Setup();
    }

    private void Setup()
    {
        // Every booster button's Show is called each time the dialog opens.
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].Show();
        }
    }

    public void OnReplay()
    {
        Sound.Play(SoundName.Click);

        // With zero lives the life panel opens and this dialog stays up.
        if (Profile.Lives == 0)
        {
            TopDialog.Instance.Show();
            TopDialog.Instance.ShowPanel(TopDialog.PanelType.Life, false, false);
            return;
        }

        // The deposited life is consumed by TakeLifeFromDeposite if this attempt is lost or quit.
        Profile.PutLifeOnDeposite();

        HogRules.Initialize();
        GameOptions.RestartLevel();
        // State is reset before the BlackDialog shows; the scene loads only in its callback,
        // BlackDialogHandler2.
        BlackDialog.Instance.Show(false, BlackDialogHandler2);
    }

    private void BlackDialogHandler2()
    {
        BlackDialog.Instance.Hide(false);
        SceneManager.LoadScene(SceneName.GameLoader);
    }

    public void OnClose()
    {
        CloseDialog();
    }

    protected override void CloseDialog()
    {
        Sound.Play(SoundName.Click);
        BlackDialog.Instance.Show(false, BlackDialogHandler);
    }

    private void BlackDialogHandler()
    {
        BlackDialog.Instance.Hide(false);
        CleanupLoader.LoadLobby(false, false);
    }

    private void Localize()
    {
        // The Level format gets the 1-based number, so index 0 shows as "1".
        Title.text = string.Format(Localization.Get(StringName.Level), (GameOptions.LevelIndex + 1).ToString());
        LevelFailed.text = Localization.Get(StringName.LevelFailed);
        ChooseBoosters.text = Localization.Get(StringName.SelectBoosters);
        PlayCaption.text = Localization.Get(StringName.Replay);
    }

    public void OnInfo()
    {
        Sound.Play(SoundName.Click);
        AboutBoosterDialog.Instance.Show();
    }
}
