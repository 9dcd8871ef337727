/*
 * The level-complete dialog. Show grants coins and newly earned stars, unlocks the next level on a
 * first clear, decides whether a rate prompt is due and logs analytics. It then plays an intro
 * animation with input blocked. When that ends, a timed state machine in Update reveals time, item
 * score, time bonus, total, each new star and coins in turn, and Skip jumps to the end. OK, or a
 * finished rewarded video, closes the dialog either through a gold gift lootbox or straight into a
 * BlackDialog fade that loads the lobby.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;


public class ResultDialog : Dialog
{
    //==============================
    // Static
    //------------------------------
    private static ResultDialog _Instance;
    public static ResultDialog Instance { get { return _Instance; } }
    //==============================
    // Public
    //------------------------------

    public SimpleAnimationComponent Anim;

    public TextMeshProUGUI Title;

    public Animation[] StarsAnim;

    public TextMeshProUGUI ScoreCaption;
    public Animation ScorePanel;
    public TextMeshProUGUI ScoreValue;

    public TextMeshProUGUI CoinsCaption;
    public Animation CoinsPanel;
    public TextMeshProUGUI CoinsValue;

    public Button SkipButton;

    public Button OkButton;
    public TextMeshProUGUI OkCaption;

    public Button AdButton;
    public TextMeshProUGUI AdMultiplier;

    //==============================
    // Private
    //------------------------------
    private GameDialog _GameDialog;
    private List<int> _Stars;
    private int _Coins;
    private Boolean _GiveGoldGift;

    public GameObject UIAwardPrefab;

    //---------------------------
    // State
    //---------------------------
    float _Timer;
    State _State;
    /// <summary>
    /// States advance in declaration order through _State + 1, so reordering them changes the
    /// reveal sequence. End stops Update.
    /// </summary>
    enum State
    {
        Begin,
        Time,
        Score,
        ScoreBonus,
        ScoreTotal,
        Star1,
        Star2,
        Star3,
        Coins,
        End,
    };

    /// <summary>
    /// Durations in seconds, indexed by state. End has no entry because Update returns before it
    /// would index it.
    /// </summary>
    float[] _StateLength = new float[] {
        0.2f,                           //Begin
        0.65f,                          //Time
        0.65f,                          //Score
        0.65f,                          //ScoreBonus
        0.65f,                          //ScoreTotal
        0.65f,                          //Star1
        0.65f,                          //Star2
        0.65f,                          //Star3
        0.65f,                          //Coins
    };

    protected override void Awake()
    {
        base.Awake();

        _Instance = this;

        Localize();
    }

    private void Localize()
    {
        Title.text = Localization.Get(StringName.LevelComplete);
        OkCaption.text = Localization.Get(StringName.OK);
        CoinsCaption.text = Localization.Get(StringName.YourReward);
    }

    private void OnDestroy()
    {
        _Instance = null;
    }

    void Start()
    {
        Hide();
    }

    public override void Show()
    {
        base.Show();

        Profile.TakeLifeFromDeposite(true);

        var levelNumber = GameOptions.LevelIndex + 1;
        // The rate prompt is only for unrated players past the first level. It is due when the
        // 1-based level equals RateFirstLevel or is a multiple of RateEachLevel; with
        // RateEachLevel 5, that means levels 5, 10 and 15.
        if (!Profile.Data.Rated && GameOptions.LevelIndex > 0)
        {
            if (levelNumber == DataBase.MetagameConfig.RateFirstLevel || (levelNumber) % DataBase.MetagameConfig.RateEachLevel == 0)
            {
                GameOptions.ShowRateDialog = true;
            }
        }

        GameOptions.DoubleAdCoins = false;

        // End keeps Update idle until the intro animation finishes and ForwardEndedHander moves
        // the state to Begin.
        _State = State.End;
        _Timer = 0.0f;

        _GameDialog = LocationAPI.Instance.GameDialog;

        UIManager.Instance.Block(false);

        Anim.ForwardEndedEvent = ForwardEndedHander;
        Anim.PlayForward(0.0f);

        //=========================
        // Setup
        //-------------------------
        LevelConfig lc = DataBase.MetagameConfig.Levels[GameOptions.LevelIndex];
        LevelData ld = Profile.Data.Levels[GameOptions.LevelIndex];

        // Stars are shown from the saved count before this run updates it, so newly earned stars
        // stay hidden until their own state plays them.
        for (int i = 0; i < StarsAnim.Length; ++i)
        {
            StarsAnim[i].gameObject.SetActive(ld.Stars > i);
        }

        _GiveGoldGift = false;

        // This is integer division: a total of 2550 with a conversion cost of 100 gives 25 coins.
        _Coins = _GameDialog.TotalScore / DataBase.MetagameConfig.ScoreToCoinConversionCost;
        Profile.ChangeCoins(_Coins);

        CoinsValue.text = "<sprite=3>" + _Coins.ToString();

        _Stars = new List<int>();
        // A first clear always earns star 0. The checks below still run, so a first clear with a
        // three-star score adds stars 0, 1 and 2 in one pass.
        if (ld.Stars == 0)
        {
            _Stars.Add(0);
            ld.Stars = 1;

            //Unlock the next level
            if (GameOptions.LevelIndex + 1 < DataBase.MetagameConfig.Levels.Length)
            {
                // The player marker does not move when a rate prompt is due.
                if (!GameOptions.ShowRateDialog)
                {
                    GameOptions.MovePlayerMarker = true;
                }

                Profile.ChangeLevel(GameOptions.LevelIndex + 1);
                Profile.Data.Levels[Profile.Data.Level].Unlocked = true;
            }

            // The gold gift is only granted on a level's first clear.
            _GiveGoldGift = lc.GoldGift;

            //Gift star
            Profile.Data.ChangeResourceAmount(JourneyResourceName.Star, 1);
        }
        if (ld.Stars < 2 && _GameDialog.TotalScore >= lc.TwoStarsScore)
        {
            _Stars.Add(1);
            ld.Stars = 2;

            //Gift star
            Profile.Data.ChangeResourceAmount(JourneyResourceName.Star, 1);
        }
        if (ld.Stars < 3 && _GameDialog.TotalScore >= lc.ThreeStarsScore)
        {
            _Stars.Add(2);
            ld.Stars = 3;

            //Gift star
            Profile.Data.ChangeResourceAmount(JourneyResourceName.Star, 1);
        }

        // Buttons and panels start hidden, and the state machine and SetupEndState reveal them
        // later.
        OkButton.gameObject.SetActive(false);
        AdButton.gameObject.SetActive(false);
        ScorePanel.gameObject.SetActive(false);
        CoinsPanel.gameObject.SetActive(false);
        SkipButton.gameObject.SetActive(false);

        //---------------------------------
        // Analytics
        //---------------------------------
        var param = new List<string>();

        // Logged as alternating key and value strings: level number, stars earned this run, coins
        // and rounded game time.
        param.Add("lvl");
        param.Add((GameOptions.LevelIndex + 1).ToString());

        param.Add("stars");
        param.Add(_Stars.Count.ToString());

        param.Add("coins");
        param.Add(_Coins.ToString());

        param.Add("Time");
        param.Add(Mathf.RoundToInt(_GameDialog.GameTime).ToString());

        CustomAnalytics.Log("level_completed", param);

    }

    private void ForwardEndedHander()
    {
        // The input blocked in Show is released only after the intro animation. The handler is
        // cleared so that later forward plays do not run it again.
        UIManager.Instance.Unblock();
        Anim.ForwardEndedEvent = null;

        SetState(State.Begin);

        SkipButton.gameObject.SetActive(true);
    }

    protected override void Update()
    {
        if (_State == State.End)
        {
            return;
        }

        _Timer += Time.deltaTime;
        // Each state lasts as long as its _StateLength entry. For example, Time advances to Score
        // after 0.65 seconds.
        if (_Timer >= _StateLength[(int)_State])
        {
            SetState(_State + 1);
        }

    }

    private void SetState(State state)
    {
        _State = state;
        _Timer = 0.0f;

        switch (_State)
        {
            case State.Time:
                Sound.Play(SoundName.Score);
                ScorePanel.gameObject.SetActive(true);

                ScoreCaption.text = Localization.Get(StringName.HogTime);
                ScoreValue.text = Utils.TimeToStringMS(_GameDialog.GameTime);
                ScorePanel.Play();

                //StateTime
                break;
            case State.Score:
                Sound.Play(SoundName.Score);

                ScoreCaption.text = Localization.Get(StringName.HogItemScore);
                ScoreValue.text = Utils.ScoreToString(_GameDialog.Score);
                ScorePanel.Rewind();
                ScorePanel.Play();

                //StateScore
                break;
            case State.ScoreBonus:
                Sound.Play(SoundName.Score);

                ScoreCaption.text = Localization.Get(StringName.HogScoreBonus);
                ScoreValue.text = Utils.ScoreToString(_GameDialog.TimeBonus);
                ScorePanel.Rewind();
                ScorePanel.Play();

                //StateScoreBonus
                break;
            case State.ScoreTotal:
                Sound.Play(SoundName.Score);

                ScoreCaption.text = Localization.Get(StringName.HogScore);
                ScoreValue.text = Utils.ScoreToString(_GameDialog.TotalScore);
                ScorePanel.Rewind();
                ScorePanel.Play();

                //StateScoreTotal
                break;
            case State.Star1:
                if (_Stars.Contains(0))
                {
                    Sound.Play(SoundName.GiveStar);
                    StarsAnim[0].gameObject.SetActive(true);
                    StarsAnim[0].Play();
                }
                else
                {
                    // A star not earned this run sets the timer to 100, so the next Update moves
                    // straight on.
                    _Timer = 100.0f;
                }
                //StateStar1
                break;
            case State.Star2:
                if (_Stars.Contains(1))
                {
                    Sound.Play(SoundName.GiveStar);
                    StarsAnim[1].gameObject.SetActive(true);
                    StarsAnim[1].Play();
                }
                else
                {
                    _Timer = 100.0f;
                }
                //StateStar2
                break;
            case State.Star3:
                if (_Stars.Contains(2))
                {
                    Sound.Play(SoundName.GiveStar);
                    StarsAnim[2].gameObject.SetActive(true);
                    StarsAnim[2].Play();
                }
                else
                {
                    _Timer = 100.0f;
                }
                //StateStar3
                break;
            case State.Coins:
                Sound.Play(SoundName.CoinsBuy);
                CoinsPanel.gameObject.SetActive(true);
                CoinsPanel.Play();

                //StateCoins
                break;
            case State.End:

                //StateEnd
                SetupEndState();
                break;
            default:
                break;
        }
    }

    private void SetupEndState()
    {
        OkButton.gameObject.SetActive(true);
        // The video button only appears when CoinsForVideo is enabled, and it is labeled with the
        // configured multiplier, for example x3.
        if (DataBase.MetagameConfig.CoinsForVideo)
        {
            AdButton.gameObject.SetActive(true);
            AdMultiplier.text = "x" + DataBase.MetagameConfig.CoinsForVideoMultiplier.ToString();
        }
    }

    public void OnSkip()
    {
        // A second press after the end state acts as OK.
        if (_State == State.End)
        {
            OnOK();
            return;
        }
        Sound.Play(SoundName.Click);

        // Setting End directly, instead of going through SetState, stops Update and skips the
        // remaining per-state sounds.
        _State = State.End;

        SetupEndState();

        //Show all UI
        ScorePanel.gameObject.SetActive(true);
        ScorePanel.Rewind();

        ScoreCaption.text = Localization.Get(StringName.HogScore);
        ScoreValue.text = Utils.ScoreToString(_GameDialog.TotalScore);

        for (int i = 0; i < _Stars.Count; ++i)
        {
            // Only stars earned this run are handled here, because earlier stars were already made
            // visible in Show.
            StarsAnim[_Stars[i]].gameObject.SetActive(true);
            StarsAnim[_Stars[i]].Rewind();
        }

        CoinsPanel.gameObject.SetActive(true);
        CoinsPanel.Rewind();
    }


    public void OnOK()
    {
        Sound.Play(SoundName.Click);

        Close();
    }

    private void Close()
    {
        // With a gold gift, the dialog first plays backward with input blocked. Otherwise it fades
        // out through BlackDialog straight away.
        if (_GiveGoldGift)
        {
            UIManager.Instance.Block(false);

            Anim.SetSecondAnim("scale_anim");
            Anim.BackwardEndedEvent = BackwardEndedGoldGiftHander;
            Anim.PlayBackward();
        }
        else
        {
            BlackDialog.Instance.Show(false, BlackDialogHandler);
        }
    }

    private void BackwardEndedGoldGiftHander()
    {
        UIManager.Instance.Unblock();
        // Grants the award's gems and one of each listed resource, then shows the award in the
        // lootbox panel with the top bar hidden. HidedHandler then continues to the lobby.
        var award = DataBase.MetagameConfig.AwardConfig.GetGoldGiftAward();

        Profile.GiveGameResource(JourneyResourceName.Gem, award.Gems);
        for (int i = 0; i < award.ResourceNames.Count; ++i)
        {
            Profile.GiveGameResource(award.ResourceNames[i], 1);
        }

        TopDialog.Instance.Show();
        TopDialog.Instance.TopPanel.SetActive(false);
        TopDialog.Instance.LootboxPanel.Show(award, false);
        TopDialog.Instance.LootboxPanel.HidedEvent += HidedHandler;
    }
    private void HidedHandler()
    {
        // Unsubscribing first keeps the handler from firing again when the lootbox panel is hidden
        // later.
        TopDialog.Instance.LootboxPanel.HidedEvent -= HidedHandler;
        BlackDialog.Instance.Show(false, BlackDialogHandler);
    }
    private void BlackDialogHandler()
    {
        BlackDialog.Instance.Hide(false);
        // Both fade paths end here: this hides the black overlay and loads the lobby.
        CleanupLoader.LoadLobby(true, true);
    }

    public void OnAd()
    {
        Sound.Play(SoundName.Click);

        if (AdsManager.Instance.IsRewardedVideoReady())
        {
            AdsManager.Instance.ShowRewardedVideo(VideoCallback);
        }
        else
        {
            MessageBoxDialog.Instance.ShowNoVideo(MessageBoxCallback);
        }
    }

    /// <summary>
    /// The result is ignored; with no video available, the dialog closes once the message box
    /// returns.
    /// </summary>
    void MessageBoxCallback(Boolean result)
    {
        Close();
    }

    void VideoCallback(bool result)
    {
        // A failed or skipped video changes nothing and leaves the dialog open.
        if (result)
        {
            GameOptions.DoubleAdCoins = true;
            // Only the extra coins are added, because the base amount was already granted in Show.
            // A multiplier of 3 on 25 coins adds 50, for 75 in total.
            _Coins = (DataBase.MetagameConfig.CoinsForVideoMultiplier - 1) * _Coins;
            Profile.ChangeCoins(_Coins, "rewarded_video", "double_coins");
            
            CustomAnalytics.Log("rewarded_video", "double_coins", DataBase.MetagameConfig.CoinsForVideoMultiplier.ToString());

            // Input stays blocked while the award plays. WaitAdCoinsEnd unblocks input and closes
            // the dialog after about 2.7 seconds.
            UIManager.Instance.Block(false);
            StartCoroutine(WaitAdCoinsEnd());
        }
    }

    IEnumerator WaitAdCoinsEnd()
    {
        yield return new WaitForSeconds(0.7f);
        var award = SpawnAward(AdButton.transform.position);
        // SetCoin gets only the bonus amount, not the total.
        award.SetCoin(_Coins);
        yield return new WaitForSeconds(2.0f);

        UIManager.Instance.Unblock();
        Close();
    }

    protected UIAward SpawnAward(Vector3 localPosition)
    {
        // The award is created without a parent, so setting localPosition to the world position
        // passed in places it there. SetParent with worldPositionStays set to true keeps that
        // position while moving the award under the dialog's parent, where it is drawn last.
        var award = Instantiate(UIAwardPrefab);
        var uiAward = award.GetComponent<UIAward>();
        uiAward.transform.localPosition = localPosition;
        uiAward.transform.localScale = Vector3.one;
        uiAward.transform.SetParent(transform.parent.transform, true);
        uiAward.transform.SetAsLastSibling();

        return uiAward;
    }
}
