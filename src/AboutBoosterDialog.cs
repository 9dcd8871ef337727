/*
 * A singleton dialog that lists boosters. Awake registers the instance and sets the localized
 * title, and Start hides the dialog. Each Show calls Show on every panel in Panels, and closing
 * plays a click sound before Close. OnDestroy clears the static instance, so Instance is null once
 * the object is gone.
 */
using TMPro;
using UnityEngine;

public class AboutBoosterDialog : DialogAnimated
{
    //==============================
    // Static
    //------------------------------
    private static AboutBoosterDialog _Instance;
    public static AboutBoosterDialog Instance { get { return _Instance; } }
    //==============================
    // Public
    //------------------------------
    public TextMeshProUGUI Title;
    public UIBoosterPanel[] Panels;

    //==============================
    // Private
    //------------------------------
    protected override void Awake()
    {
        base.Awake();

        _Instance = this;

        Title.text = Localization.Get(StringName.Boosters);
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
        // Setup runs after base.Show, so the panels are refreshed every time the dialog opens and
        // not only once at startup.
        Setup();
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

    private void Setup()
    {
        for (int i = 0; i < Panels.Length; ++i)
        {
            Panels[i].Show();
        }
    }
}
