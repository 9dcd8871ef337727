/*
 * A daily bonus dialog that fills a shuffled row of reward panels and hands out rewards through a
 * callback set by SubscribeToFullscreen. Show fills the panels, resets the claim state and hides
 * the fullscreen button until a callback is subscribed. The first fullscreen press marks the free
 * reward, switches the panels to their ad look, and runs and clears the callback. A second press,
 * after another subscription, runs the new callback and closes the dialog after 0.6 seconds.
 * Closing after either claim restarts NextBonusTimer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BonusDialog : DialogAnimated
{
    //==============================
    // Static
    //------------------------------
    private static BonusDialog _Instance;
    public static BonusDialog Instance { get { return _Instance; } }
    //==============================
    // Public
    //------------------------------
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Description;
    public UIBonusGiftPanel[] Panels;
    public Sprite[] ResourceSprite;
    public GameObject FullscreenButton;

    //==============================
    // Private
    //------------------------------
    private Action _Callback;
    /// <summary>
    /// Tracks claims within one showing: None, then FreeGiven after the first fullscreen press,
    /// then AdGiven after the second.
    /// </summary>
    enum State
    {
        None,
        FreeGiven,
        AdGiven,
    }
    State _State;

    protected override void Awake()
    {
        base.Awake();

        _Instance = this;

        Title.text = Localization.Get(StringName.DailyBonusTitle);
        Description.text = Localization.Get(StringName.DailyBonusDescription);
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

        Setup();

        _State = State.None;
        FullscreenButton.SetActive(false);
    }

    public void OnClose()
    {
        CloseDialog();
    }

    protected override void CloseDialog()
    {
        Sound.Play(SoundName.Click);
        TopDialog.Instance.Show();
        if (_State != State.None)
        {
            // The restore timer is set only when something was claimed, so closing without a claim
            // leaves the bonus available.
            Profile.Data.NextBonusTimer = DataBase.MetagameConfig.RestoreBonusTime;
        }

        Close();
    }

    private void Setup()
    {
        var bonuses = DataBase.MetagameConfig.BonusConfig;

        var items = new List<JourneyResourceName>();
        for (int i = 0; i < bonuses.Items.Length; ++i)
        {
            var item = bonuses.Items[i];
            var name = item.Name;

            // Players at level 5 or below only get Gem or Hint. Any other configured item becomes
            // one of the two with even odds.
            if (Profile.Data.Level <= 5)
            {
                if (name != JourneyResourceName.Gem && name != JourneyResourceName.Hint)
                {
                    if (UnityEngine.Random.Range(0.0f, 1.0f) >= 0.5f)
                    {
                        name = JourneyResourceName.Gem;
                    }
                    else
                    {
                        name = JourneyResourceName.Hint;
                    }
                }
            }

            items.Add(name);
        }

        //Shuffle
        for (int i = 0; i < 30; ++i)
        {
            // Runs thirty random pair swaps. Draws that pick the same index are skipped, so fewer
            // than thirty swaps may actually happen.
            int index0 = UnityEngine.Random.Range(0, items.Count);
            int index1 = UnityEngine.Random.Range(0, items.Count);
            if (index0 == index1)
                continue;

            var temp0 = items[index0];
            items[index0] = items[index1];
            items[index1] = temp0;
        }

        for (int i = 0; i < Panels.Length; ++i)
        {
            var name = items[i];
            // The sprite is picked by the enum's integer value, so ResourceSprite must follow the
            // order of JourneyResourceName.
            Panels[i].Show(items[i], ResourceSprite[(int)name]);
        }
    }

    public void OnFullscreen()
    {
        if (_State == State.None)
        {
            _State = State.FreeGiven;

            for (int i = 0; i < Panels.Length; ++i)
            {
                Panels[i].ShowAd();
            }

            //Give resources
            _Callback();
            // Clearing the callback means the next press needs a fresh SubscribeToFullscreen,
            // which also turns the button back on.
            _Callback = null;

            FullscreenButton.SetActive(false);
        }
        else if (_State == State.FreeGiven)
        {
            _State = State.AdGiven;

            //Give resources
            _Callback();
            _Callback = null;

            // Input is blocked for the 0.6 second delay and released by the coroutine just before
            // the dialog closes.
            UIManager.Instance.Block(false);
            StartCoroutine(CloseDialog(0.6f));
        }
    }

    IEnumerator CloseDialog(float delay)
    {
        yield return new WaitForSeconds(delay);
        UIManager.Instance.Unblock();
        CloseDialog();
    }

    public void SubscribeToFullscreen(Action callback)
    {
        _Callback = callback;
        FullscreenButton.SetActive(true);
    }
}
