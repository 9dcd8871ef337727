/*
 * Runs the in-level pause menu: sound and music toggles, resume and quit. Show and Hide each play
 * the open or close animation and block UIManager input until that play's end handler unblocks it.
 * The close-side base.Hide and ClosedEvent come only after the backward animation ends. Resume
 * raises BeforeClosedEvent before the close animation starts. Quit goes through a BlackDialog
 * callback that takes the deposited life and loads the lobby.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class PauseDialog : Dialog
{
    public static PauseDialog Instance;

    public SimpleAnimationComponent Anim;
    public VHToggleButton SoundToggle, MusicToggle;
    public TextMeshProUGUI Caption, SoundCaption, MusicCaption, ExitCaption, ResumeCaption;
    public GameObject CollectAllButton;

    public System.Action ClosedEvent;
    public System.Action BeforeClosedEvent;

    protected override void Awake()
    {
        base.Awake();

        Instance = this;

        // Captions are localized once, in Awake, and only when Localization exists; otherwise they
        // keep the texts they already have.
        if (Localization.Instance != null)
        {
            Caption.text = Localization.Get(StringName.HogPause);
            SoundCaption.text = Localization.Get(StringName.Sound);
            MusicCaption.text = Localization.Get(StringName.Music);
            ExitCaption.text = Localization.Get(StringName.HogExit);
            ResumeCaption.text = Localization.Get(StringName.HogResume);
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        // Hidden in Start, after Awake has set Instance and the captions.
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
        // Input stays blocked until ForwardEndedHandler runs. The handler is assigned rather than
        // added, so a non-null ForwardEndedEvent also marks that opening is still in progress,
        // which Hide checks.
        UIManager.Instance.Block(false);
        Anim.ForwardEndedEvent = ForwardEndedHandler;
        Anim.PlayForward(0.0f);

        if (Profile.Instance != null)
        {
            SoundToggle.IsChecked = Profile.Sound;
            MusicToggle.IsChecked = Profile.Music;
        }
    }

    private void ForwardEndedHandler()
    {
        UIManager.Instance.Unblock();
        // Clearing the event is what tells Hide that opening has finished.
        Anim.ForwardEndedEvent = null;
    }

    public override void Hide()
    {
        // Closed while still opening: the backward play replaces the forward one, whose end never
        // comes, so its block is released here.
        if (Anim.ForwardEndedEvent != null)
        {
            ForwardEndedHandler();
        }

        // BackwardEndedHandler sets the event to null, so the handler added here runs once and
        // must be added again by the next Hide.
        Anim.BackwardEndedEvent += BackwardEndedHandler;
        Anim.PlayBackward();
        // Released in BackwardEndedHandler when the close animation ends.
        UIManager.Instance.Block(false);
    }

    private void BackwardEndedHandler()
    {
        UIManager.Instance.Unblock();
        Anim.BackwardEndedEvent = null;

        base.Hide();

        if (ClosedEvent != null)
        {
            ClosedEvent.Invoke();
        }
    }

    public void OnResume()
    {
        ResumeHandler();
    }

    void ResumeHandler()
    {
        Sound.Play(SoundName.Click);

        if (BeforeClosedEvent != null)
        {
            BeforeClosedEvent.Invoke();
        }

        Hide();
    }

    protected override void CloseDialog()
    {
        ResumeHandler();
    }

    public void OnQuit()
    {
        Sound.Play(SoundName.Click);
        BlackDialog.Instance.Show(false, BlackDialogHandler);
    }

    private void BlackDialogHandler()
    {
        BlackDialog.Instance.Hide(false);
        // Quitting takes the life that was put on deposit, as the non-challenge replay path in
        // LooseDialog does.
        Profile.TakeLifeFromDeposite(false);
        CleanupLoader.LoadLobby(false, true);
    }

    /// <summary>
    /// Only runs the close animation, with no click sound and no BeforeClosedEvent.
    /// </summary>
    public void OnWin()
    {
        Hide();
    }

    public void OnMusic()
    {
        Sound.Play(SoundName.Click);
        // Each toggle flips the Profile setting and mirrors the new value onto its toggle.
        Profile.Music = !Profile.Music;
        MusicToggle.IsChecked = Profile.Music;
    }

    public void OnSound()
    {
        Sound.Play(SoundName.Click);
        Profile.Sound = !Profile.Sound;
        SoundToggle.IsChecked = Profile.Sound;
    }
}
