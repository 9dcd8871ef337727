/*
 * The ready screen before a game. Show shows the game dialog and a play button, then fades in from
 * BlackDialog. Pressing play hides the button, calls PrePlay and plays the forward animation. Only
 * when that animation ends does the dialog hide and call Play, so the game starts after the
 * transition.
 */
using UnityEngine;

public class StartDialog : Dialog
{
    private static StartDialog _Instance;
    public static StartDialog Instance { get { return _Instance; } }

    //-------------------------
    // UI
    //-------------------------
    public TMPro.TextMeshProUGUI Caption;
    public TMPro.TextMeshProUGUI Message;
    public GameObject Button;
    public SimpleAnimationComponent Anim;
    //-------------------------
    // Functions - Public
    //-------------------------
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
    void Start()
    {
        Show();
    }
    public override void Show()
    {
        base.Show();

        LocationAPI.Instance.GameDialog.Show();
        Button.SetActive(true);

        //Next
        BlackDialog.Instance.Show(true, BackwardEndedHandler);
    }

    /// <summary>
    /// The callback passed to BlackDialog.Show in Show; it hides the black overlay.
    /// </summary>
    private void BackwardEndedHandler()
    {
        BlackDialog.Instance.Hide(true);
    }

    public void OnPlay()
    {
        Button.SetActive(false);

        Anim.ForwardEndedEvent = ForwardEndedHanlder;
        Anim.PlayForward(0.0f);

        LocationAPI.Instance.GameDialog.PrePlay();
    }

    private void ForwardEndedHanlder()
    {
        // The handler is cleared so that later forward plays of Anim do not start the game again.
        Anim.ForwardEndedEvent = null;
        base.Hide();

        //Start play
        LocationAPI.Instance.GameDialog.Play();

    }

    //-------------------------
    // Functions - Private
    //-------------------------
    private void Localize()
    {
        Caption.text = Localization.Get(StringName.Ready);
        Message.text = Localization.Get(StringName.PressAnywhere);
    }
}
