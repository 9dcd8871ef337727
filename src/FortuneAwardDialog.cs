/*
 * Shows the reward won on the fortune wheel. Show turns on the award object matching the resource
 * and shows an amount label only for amounts above one. It then grants the resource to the profile
 * and restarts the wheel cooldown. Closing fades through BlackDialog, and BackwardEndedHandler
 * loads the lobby once that fade ends.
 */
using UnityEngine;

public class FortuneAwardDialog : DialogAnimated
{
    public GameObject[] Awards;

    public GameObject Diamond;

    public TMPro.TextMeshProUGUI Title;

    public TMPro.TextMeshProUGUI GetAward;

    public TMPro.TextMeshProUGUI Description;

    public TMPro.TextMeshProUGUI Amount_1;

    public TMPro.TextMeshProUGUI Amount_2;

    public TMPro.TextMeshProUGUI Amount_3;

    public RectTransform CenterRT;

    public float Center1x = -100f;

    public float CenterN = -125f;

    public static FortuneAwardDialog _Instance;

    public static FortuneAwardDialog Instance
    {
        get { return _Instance; }
    }

    protected override void Awake()
    {
        base.Awake();
        _Instance = this;
        // These labels do not depend on the arguments of Show, so they are set once here.
        Title.text = Localization.Get(StringName.FortuneWheelReward);
        GetAward.text = Localization.Get(StringName.FortuneWheelRewardClaim);
        Description.text = Localization.Get(StringName.FortuneWheelComeBackForSpin);
    }

    private void OnDestroy()
    {
        _Instance = null;
    }

    private void Start()
    {
        Hide();
    }

    public void Show(JourneyResourceName name, int amount)
    {
        base.Show();
        Sound.Play(SoundName.HogEnd);
        Description.gameObject.SetActive(false);
        Diamond.SetActive(false);

        // Awards is indexed by the integer value of JourneyResourceName, so its order must follow
        // the enum, and null slots are skipped. For example, a resource whose value is 2 activates
        // only Awards[2].
        for (int i = 0; i < Awards.Length; i++)
        {
            if (Awards[i] != null)
            {
                Awards[i].SetActive(i == (int)name);
            }
        }

        // For amount 3, all three labels read "3x". Amount_3 gets the resource colour, Amount_2
        // gets its shadow colour, and the centre moves to CenterN. For a single unit the label is
        // hidden and the centre sits at Center1x.
        if (amount > 1)
        {
            Amount_1.gameObject.SetActive(true);
            var txt = amount + "x";
            Amount_2.text = Amount_1.text = Amount_3.text = txt;
            Amount_3.color = UIOptions.GetColor(name);
            Amount_2.color = UIOptions.GetColorShadow(name);
            CenterRT.anchoredPosition = new Vector2(0f, CenterN);
        }
        else
        {
            Amount_1.gameObject.SetActive(false);
            CenterRT.anchoredPosition = new Vector2(0f, Center1x);
            // A single gem swaps the regular award object for the Diamond object.
            if (name == JourneyResourceName.Gem)
            {
                Awards[(int)name].SetActive(false);
                Diamond.SetActive(true);
            }
        }
        // The reward is granted inside Show, so every call to Show grants the resource again.
        Profile.GiveGameResource(name, amount, "fortune_wheel", null);
        // Resets the countdown to the next spin to the configured restore time.
        Profile.Data.NextFortuneTimer = DataBase.MetagameConfig.RestoreFortuneTime;
    }

    public void OnClose()
    {
        CloseDialog();
    }
    protected override void CloseDialog()
    {
        Sound.Play(SoundName.Click);
        BlackDialog.Instance.Show(false, BackwardEndedHandler);
    }

    protected override void BackwardEndedHandler()
    {
        CleanupLoader.LoadLobby();
    }
}
