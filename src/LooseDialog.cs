/*
 * Gives the player a choice between spending one ExtraTime resource to add time to the running
 * game and giving up. Show fills the texts and subscribes to Profile.ExtraTimeChangedEvent so the
 * stock count stays current. OnUse and CloseDialog each record a close action and then start
 * base.Close. The follow-up runs only in BackwardEndedHandler, once the close animation has ended:
 * the subscription is dropped there and the game either continues or the loss is handled. Awake
 * and OnDestroy keep the static Instance pointing at the live dialog.
 */
using UnityEngine;
using TMPro;

public class LooseDialog : DialogAnimated
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Description;
    public TextMeshProUGUI Additional;
    public TextMeshProUGUI Count;
    public TextMeshProUGUI UseCaption;

    private static LooseDialog _Instance;

    /// <summary>
    /// Set right before each base.Close call so that BackwardEndedHandler knows which follow-up to
    /// run.
    /// </summary>
    private CloseActionName _CloseActionName;

    public static LooseDialog Instance
    {
        get { return _Instance; }
    }

    protected override void Awake()
    {
        base.Awake();
        _Instance = this;
        // Registered first and hidden at once, so Instance is usable before anyone calls Show.
        base.Hide();
    }

    void OnDestroy()
    {
        _Instance = null;
    }

    private void Localize()
    {
        Title.text = Localization.Get(StringName.LooseCaption);
        Description.text = Localization.Get(StringName.LooseNewDescription);
        UseCaption.text = Localization.Get(StringName.Use);
        Count.text = Profile.Data.GetResourceAmount(JourneyResourceName.ExtraTime).ToString();

        // The bonus comes from the upgrade config at the player's upgrade level, which is the same
        // lookup OnUse makes, so the label matches the time actually added.
        int level = Profile.Data.GetResourceUpgrade(JourneyResourceName.ExtraTime);
        float extraTime = DataBase.MetagameConfig.GetUpgradeConfig(JourneyResourceName.ExtraTime).GetValue(level);
        Additional.text = "+" + extraTime.ToString() + " " + Utils.Sec;
    }

    public override void Show()
    {
        base.Show();

        Localize();

        // Removed again in BackwardEndedHandler; while the dialog is open it refreshes Count
        // whenever the ExtraTime amount changes.
        Profile.ExtraTimeChangedEvent += ExtraTimeChangedHadler;
    }

    public void OnClose()
    {
        CloseDialog();
    }

    protected override void CloseDialog()
    {
        Sound.Play(SoundName.Click);
        _CloseActionName = CloseActionName.ReplayGame;
        base.Close();
    }

    public void OnUse()
    {
        Sound.Play(SoundName.Click);
        int amount = Profile.Data.GetResourceAmount(JourneyResourceName.ExtraTime);
        if (amount > 0)
        {
            Profile.Data.ChangeResourceAmount(JourneyResourceName.ExtraTime, -1);
            // Count is written from the amount read before spending minus one, so a stock of 3
            // shows 2.
            Count.text = (amount - 1).ToString();
        }
        else
        {
            // With no stock the buy panel opens and the dialog stays open; after a purchase, the
            // subscribed handler updates Count.
            LocationAPI.Instance.ShowBuyResourcePanel(JourneyResourceName.ExtraTime);
            return;
        }

        int level = Profile.Data.GetResourceUpgrade(JourneyResourceName.ExtraTime);
        float extraTime = DataBase.MetagameConfig.GetUpgradeConfig(JourneyResourceName.ExtraTime).GetValue(level);
        LocationAPI.Instance.GameDialog.AddTime(extraTime);
        _CloseActionName = CloseActionName.ContinueGame;
        base.Close();
    }

    protected override void BackwardEndedHandler()
    {
        base.BackwardEndedHandler();
        Profile.ExtraTimeChangedEvent -= ExtraTimeChangedHadler;
        // ContinueGame resumes play. ReplayGame shows ChallengeLooseDialog in challenge mode;
        // otherwise it takes the deposited life, shows ReplayDialog and logs the 1-based level, so
        // LevelIndex 4 is logged as "5".
        if (_CloseActionName == CloseActionName.ContinueGame)
        {
            LocationAPI.Instance.GameDialog.ContinueGame();
        }
        else if (_CloseActionName == CloseActionName.ReplayGame)
        {
            if (GameOptions.IsChallenge)
            {
                ChallengeLooseDialog.Instance.Show();
            }
            else
            {
                Profile.TakeLifeFromDeposite(false);
                ReplayDialog.Instance.Show();
                CustomAnalytics.Log("level_failed", "lvl", (GameOptions.LevelIndex + 1).ToString());
            }
        }
    }

    private void ExtraTimeChangedHadler(int oldValue, int newValue)
    {
        Count.text = Profile.Data.GetResourceAmount(JourneyResourceName.ExtraTime).ToString();
    }

    private enum CloseActionName
    {
        ContinueGame,
        ReplayGame
    }
}
