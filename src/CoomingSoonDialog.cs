/*
 * A singleton dialog that starts hidden and fills its three labels with localized text each time
 * it is shown. Its close handler plays a click before closing. Its info handler plays a click and
 * opens an external install page in the browser.
 */
using UnityEngine;

public class CoomingSoonDialog : DialogAnimated
{
    public TMPro.TextMeshProUGUI Title;

    public TMPro.TextMeshProUGUI Description;

    public TMPro.TextMeshProUGUI PlayCaption;

    private static CoomingSoonDialog _Instance;
    public static CoomingSoonDialog Instance
    {
        get { return _Instance; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Instance is null until this object wakes, and it is cleared again in OnDestroy.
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

    public override void Show()
    {
        base.Show();
        Title.text = Localization.Get(StringName.ComingSoonTitle);
        Description.text = Localization.Get(StringName.ComingSoonSubTitle);
        PlayCaption.text = Localization.Get(StringName.ComingSoonMoreGames);
    }

    public void OnClose()
    {
        CloseDialog();
    }
    protected override void CloseDialog()
    {
        Sound.Play(SoundName.Click);
        Close();
    }

    public void OnInfo()
    {
        Sound.Play(SoundName.Click);
        Application.OpenURL("http://games.example/ds/install.html");
    }
}
