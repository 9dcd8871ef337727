/*
 * Runs one timed item-picking round as a dialog. PrePlay resets the score, the streak multiplier,
 * the misses and the countdown, and hooks up the tool buttons. Update then counts down, animates
 * the displayed score, decays the multiplier and calls Loose when time runs out. Subclasses report
 * hits through Take and misses through Miss, and end rounds with BeforeWin and Win.
 * SetGameCommonLayout must supply the shared HUD before PrePlay or Update touches it. Pauses come
 * from the app going to background, the close action or a buy panel, and each resume is wired as a
 * one-shot event subscription.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameDialog : Dialog
{
    /// <summary>
    /// Idle after Show; Play from PrePlay, Play or ContinueGame; Win from BeforeWin or Win; Loose
    /// from Loose. Update runs its game logic only in Play.
    /// </summary>
    private enum StateName
    {
        Idle,
        Play,
        Win,
        Loose
    }
    
    /// <summary>
    /// Seconds left on the countdown at which the warning animation, the tick sound and the
    /// hint-button blink start.
    /// </summary>
    private const float EndTime = 20f;
    /// <summary>
    /// Set while the warning runs, so Update starts it only once, and Pause and StopEndTimerAnim
    /// know whether there is anything to pause or stop.
    /// </summary>
    private bool _EndTimer;

    /// <summary>
    /// Score plus time bonus, filled only by a non-challenge Win.
    /// </summary>
    private int _TotalScore;
    private int _TimeBonus;
    private float _GameTime;
    private StateName _State;
    private bool _Pause;
    private GameCommonLayout _CommonLayout;
    /// <summary>
    /// _Score is the real score. _ScoreCounter is the shown value, which Update moves toward it at
    /// _DeltaScore points per second.
    /// </summary>
    private int _Score;
    private int _ScoreCounter;
    private float _DeltaScore;

    // время игры/обратного отсчета
    private float _Timer;
    /// <summary>
    /// Set true in PrePlay. It gates the countdown display, the tool cooldown ticks, the warning
    /// and the time-out loss.
    /// </summary>
    private bool _UseTimer;
    protected float _Progress;

    // Bonus
    private int _ItemScore;
    /// <summary>
    /// Score multiplier, at least 1 and capped by HogRules.MaxBonus. For a multiplier of 2 or more,
    /// HogRules.BonusCooldown[_Bonus - 2] is its streak window.
    /// </summary>
    private int _Bonus;
    /// <summary>
    /// Time.time stamps of recent misses, oldest first. Entries expire after Globals.MissBlockTimer
    /// seconds.
    /// </summary>
    private List<float> _Misses;
    /// <summary>
    /// Seconds left in the current streak window. A pick made while this is above zero raises the
    /// multiplier.
    /// </summary>
    private float _LastPickedTime;
    /// <summary>
    /// Streak length passed to the pick sound. It is capped by HogRules.MaxStraightItems and reset
    /// to the multiplier whenever the window lapses.
    /// </summary>
    private int _StraightItems;
    private int _MissclickCount;

    /// <summary>
    /// Each of these is raised when its tool button is clicked, before stock or availability is
    /// checked, so a tutorial can react to the press itself.
    /// </summary>
    public System.Action TutorialHintEvent;
    public System.Action TutorialCompassEvent;
    public System.Action TutorialDecoderEvent;
    public System.Action TutorialLightEvent;

    /// <summary>
    /// While true, the countdown reaching zero does not trigger Loose. It is protected, and only
    /// PrePlay clears it here.
    /// </summary>
    protected bool _WaitLastMove;
    // The countdown, tool cooldowns and pause wait while a tutorial step is on screen.
    bool TutorialMode { get { return TutorialDialog.Instance != null && TutorialDialog.Instance.IsVisible; } }

    private void Start()
    {
        // Starts hidden until Show is called.
        Hide();
    }

    /// <summary>
    /// Undoes both the profile subscriptions made in Show and the button subscriptions made in
    /// PrePlay. The null checks mirror the optional tool buttons.
    /// </summary>
    void OnDisable()
    {
        Profile.HintsChangedEvent -= new System.Action<int, int>(HintChangedHandler);
        Profile.LightChangedEvent -= new System.Action<int, int>(LightChangedHandler);
        Profile.DecoderChangedEvent -= new System.Action<int, int>(DecoderChangedHandler);
        Profile.CompassChangedEvent -= new System.Action<int, int>(CompassChangedHandler);

        if (_CommonLayout != null)
        {
            _CommonLayout.HintButton.ClickEvent -= new System.Action<JourneyResourceName>(ClickHandler);

            if (_CommonLayout.CompassButton != null)
                _CommonLayout.CompassButton.ClickEvent -= new System.Action<JourneyResourceName>(ClickHandler);
            if (_CommonLayout.DecoderButton != null)
                _CommonLayout.DecoderButton.ClickEvent -= new System.Action<JourneyResourceName>(ClickHandler);
            if (_CommonLayout.LightButton != null)
                _CommonLayout.LightButton.ClickEvent -= new System.Action<JourneyResourceName>(ClickHandler);
        }
    }
    
    public override void Show()
    {
        base.Show();

        // These handlers refresh the tool buttons on profile stock changes until OnDisable removes
        // them.
        Profile.HintsChangedEvent += new System.Action<int, int>(HintChangedHandler);
        Profile.LightChangedEvent += new System.Action<int, int>(LightChangedHandler);
        Profile.DecoderChangedEvent += new System.Action<int, int>(DecoderChangedHandler);
        Profile.CompassChangedEvent += new System.Action<int, int>(CompassChangedHandler);

        _State = StateName.Idle;
    }

    public virtual void PrePlay()
    {
        var levelBaseConfig = GameOptions.LevelBaseConfig;
        var gameType = (int)levelBaseConfig.GameType;
        // Base points per pick, found by using the level's game type as an index into the metagame
        // config.
        _ItemScore = DataBase.MetagameConfig.ScoreForLocationGameType[gameType];

        _Bonus = 1;
        _LastPickedTime = 0;
        // A start-multiplier booster spends one unit and starts the round with the multiplier from
        // its upgrade level. Its streak window starts full, and UpdateBonus(1) shows the bonus
        // widget.
        if (GameOptions.UseBoosterStartMultiplier)
        {
            Profile.Data.ChangeResourceAmount(JourneyResourceName.StartMultiplier, -1);
            var level = Profile.Data.GetResourceUpgrade(JourneyResourceName.StartMultiplier);
            _Bonus = Mathf.RoundToInt(DataBase.MetagameConfig.GetUpgradeConfig(JourneyResourceName.StartMultiplier).GetValue(level));
            _LastPickedTime = HogRules.BonusCooldown[_Bonus - 2];
            UpdateBonus(1);
        }
        // The streak count for the pick sound starts equal to the starting multiplier.
        _StraightItems = _Bonus;

        _Score = 0;
        _ScoreCounter = 0;
        _DeltaScore = 0f;
        // время задано в игре
        _UseTimer = true;
        _MissclickCount = 0;

        _Misses = new List<float>();
        ResetMiss();
        _State = StateName.Play;

        _CommonLayout.Score.text = string.Empty;
        _Timer = GameOptions.RemainingTime;
        // Adding just under a second makes the display round up. For example, 59.2 s becomes
        // 60.199, truncated to 60 and shown as 1:00, so a partial second still shows as a full
        // one.
        _CommonLayout.Timer.text = _UseTimer ? Utils.TimeToStringMS(_Timer + 0.999f) : string.Empty;
        _GameTime = 0f;
        _WaitLastMove = false;

        // Subscribed here and removed in OnDisable. HintButton is required; the other tool buttons
        // are optional.
        _CommonLayout.HintButton.ClickEvent += new System.Action<JourneyResourceName>(ClickHandler);

        if (_CommonLayout.CompassButton != null)
            _CommonLayout.CompassButton.ClickEvent += new System.Action<JourneyResourceName>(ClickHandler);
        if (_CommonLayout.DecoderButton != null)
            _CommonLayout.DecoderButton.ClickEvent += new System.Action<JourneyResourceName>(ClickHandler);
        if (_CommonLayout.LightButton != null)
            _CommonLayout.LightButton.ClickEvent += new System.Action<JourneyResourceName>(ClickHandler);
    }

    public virtual void Play()
    {
        _State = StateName.Play;
    }
    
    protected override void Update()
    {
        if (_Score != _ScoreCounter)
        {
            // CeilToInt gives at least one point per frame while catching up, and Min stops at the
            // real score. Example: _DeltaScore 400 at 60 fps gives ceil(6.67) = 7 points a frame.
            // This step runs before the state check, so the counter keeps moving during a pause
            // and after the round ends.
            _ScoreCounter = Mathf.Min(_ScoreCounter + Mathf.CeilToInt(_DeltaScore * Time.deltaTime), _Score);
            _CommonLayout.Score.text = Utils.ScoreToString(_ScoreCounter);
        }

        // The rest of the logic, including base.Update, is skipped outside Play or while paused.
        if (_State != StateName.Play || _Pause)
            return;

        if (_State == StateName.Loose || _State == StateName.Win)
            return;

        base.Update();

        // The countdown and the elapsed play time freeze while a tutorial step is visible.
        if (TutorialMode == false)
        {
            _Timer = Mathf.Max(_Timer - Time.deltaTime, 0f);
            _GameTime += Time.deltaTime;
        }

        // Starts once per warning, because _EndTimer stays set until StopEndTimerAnim clears it.
        if (_UseTimer && !_EndTimer && _Timer <= EndTime)
        {
            StartEndTimerAnim();
        }

        if (_UseTimer && !TutorialMode)
        {
            _CommonLayout.Timer.text = Utils.TimeToStringMS(_Timer + 0.99f);

            // Tool cooldowns advance only while the countdown is in use and no tutorial step is
            // showing.
            _CommonLayout.HintButton.Tick(Time.deltaTime);
            if (_CommonLayout.CompassButton != null)
                _CommonLayout.CompassButton.Tick(Time.deltaTime);
            if (_CommonLayout.DecoderButton != null)
                _CommonLayout.DecoderButton.Tick(Time.deltaTime);
            if (_CommonLayout.LightButton != null)
                _CommonLayout.LightButton.Tick(Time.deltaTime);
        }


        // logic for bonus
        _LastPickedTime = Mathf.Max(0f, _LastPickedTime - Time.deltaTime);
        // At most one miss, the oldest, can expire per frame. Misses older than
        // Globals.MissBlockTimer no longer count toward the block.
        if (_Misses.Count > 0 && _Misses[0] + Globals.MissBlockTimer < Time.time)
            _Misses.RemoveAt(0);

        var oldBonus = _Bonus;
        // When the streak window lapses, the multiplier either steps down one level with a fresh
        // window for that level, or drops straight to 1. Example with decrease on: 3 becomes 2
        // with window BonusCooldown[0]; when that lapses, 2 becomes 1 with no window.
        if (_LastPickedTime == 0)
        {
            if (HogRules.DecreaseBonus)
            {
                _Bonus = Mathf.Max(_Bonus - 1, 1);
                _LastPickedTime = (_Bonus > 1) ? HogRules.BonusCooldown[_Bonus - 2] : 0;
            }
            else
            {
                _Bonus = 1;
                _LastPickedTime = 0;
            }
            _StraightItems = _Bonus;
        }
        // Called every frame so the widget's progress tracks the shrinking window.
        UpdateBonus(oldBonus);

        if (Application.isEditor &&	Input.GetKeyDown(KeyCode.W))
        {
            TestWin();
        }

        // Time-out loss, unless _WaitLastMove holds it off.
        if (_UseTimer && _Timer <= 0 && !_WaitLastMove)
        {
            Loose();
        }
    }

    /// <summary>
    /// Shows the bonus widget when the multiplier rises from 1 and hides it when it falls back to
    /// 1. It sets progress to the remaining share of the window: 1.5 s left of a 3 s window gives
    /// 0.5.
    /// </summary>
    private void UpdateBonus(int oldBonus)
    {
        if (_Bonus != oldBonus)
        {
            _CommonLayout.Bonus.UpdateCaption(_Bonus);

            if (oldBonus == 1)
            {
                _CommonLayout.Bonus.Show();
            }
            else if (_Bonus == 1)
            {
                _CommonLayout.Bonus.Hide();
            }
        }

        if (_Bonus > 1)
        {
            var progress = _LastPickedTime / HogRules.BonusCooldown[_Bonus - 2];
            _CommonLayout.Bonus.SetProgress(progress);
        }
    }

	// pause - pause game
	protected virtual void Pause(bool value)
	{
		_Pause = value;

		// Only the tick sound and the timer animation need pausing here. The countdown already
		// stops because Update returns while _Pause is set.
		if (_EndTimer)
		{
			if (_Pause)
			{
                if (Profile.Sound)
                    LocationAPI.Instance.AudioTimer.Pause();
                _CommonLayout.TimerAnim.enabled = false;
			}
			else
			{
                if (Profile.Sound)
                    LocationAPI.Instance.AudioTimer.UnPause();
                _CommonLayout.TimerAnim.enabled = true;
            }
		}
	}

	// запуск анимации таймера
	private void StartEndTimerAnim()
	{
		_EndTimer = true;

		// The tick sound plays only when sound is enabled in the profile. The animation and the
		// hint-button blink run regardless.
		if (Profile.Sound)
        	LocationAPI.Instance.AudioTimer.Play();
        _CommonLayout.TimerAnim.Play();

        _CommonLayout.HintButton.Blink(true);
    }

	// остановка анимации таймера
	private void StopEndTimerAnim()
	{
		// Does nothing unless the warning is running.
		if (_EndTimer)
		{
			_EndTimer = false;
            _CommonLayout.TimerAnim.Stop();
            _CommonLayout.Timer.color = Color.white;

            _CommonLayout.HintButton.Blink(false);

            if (Profile.Sound)
            	LocationAPI.Instance.AudioTimer.Stop();
        }
    }

    protected virtual void Loose()
    {
        // Setting Loose stops Update's game logic. BlockDialog is hidden in case the miss block is
        // still open, and then the loss dialog opens.
        _State = StateName.Loose;

        if (_UseTimer)
            StopEndTimerAnim();

        BlockDialog.Instance.Hide();

        if (GameOptions.IsChallenge)
        {
            LooseDialog.Instance.Show();
        }
        else
        {
            LooseDialog.Instance.Show();
        }
    }

    /// <summary>
    /// Marks the round won, plays the end sound and stops the warning without showing any result.
    /// Win does the scoring and navigation.
    /// </summary>
    protected void BeforeWin()
	{
        _State = StateName.Win;
		Sound.Play(SoundName.HogEnd);

		if (_UseTimer)
			StopEndTimerAnim();
    }

	private void TestWin()
	{
	}

	protected void Win()
	{
        _State = StateName.Win;

        // In a challenge, used time accumulates and the remaining countdown carries into the next
        // stage. The last stage shows the challenge-win dialog; any other stage advances, and the
        // Challenge scene reloads after the black transition.
        if (GameOptions.IsChallenge)
		{
			GameOptions.UsedTime += _GameTime;
			GameOptions.RemainingTime = _Timer;
            // check complete
            if (GameOptions.ChallengeStage == DataBase.MetagameConfig.Challenges[GameOptions.ChallengeIndex].Challenges.Length - 1)
			{
				ChallengeWinDialog.Instance.Show();
			}
			else
			{
                GameOptions.NextChallengeStage();
                BlackDialog.Instance.Show(false, new System.Action(BlackDialogHandler));
            }
		}
		else
		{
			// Outside challenges, the leftover time converts to bonus points, and TotalScore and
			// TimeBonus then hold the results.
			_TimeBonus = DataBase.MetagameConfig.GetBonus(_Timer);
			_TotalScore = _Score + _TimeBonus;

            ResultDialog.Instance.Show();
        }
    }

	private void BlackDialogHandler()
	{
		SceneManager.LoadScene(SceneName.Challenge);
	}

    public int TotalScore
    {
        get { return _TotalScore; }
    }

    public int TimeBonus
    {
        get { return _TimeBonus; }
    }

    public float GameTime { get { return _GameTime; } }

    /// <summary>
    /// Each miss is timestamped, and with HogRules.ResetBonusIfMiss it also ends the streak. Once
    /// Globals.MissBlockCount unexpired misses pile up, the list is cleared and BlockDialog opens.
    /// </summary>
    protected void Miss(Vector2 pos, bool visualEffect = true)
    {
        _MissclickCount++;

        _Misses.Add(Time.time);

        if (visualEffect)
            SpawnMissEffect(pos);

        if (HogRules.ResetBonusIfMiss)
        {
            var oldBonus = _Bonus;
            _Bonus = 1;
            _LastPickedTime = 0;
            _StraightItems = _Bonus;

            UpdateBonus(oldBonus);
        }

        if (_Misses.Count >= Globals.MissBlockCount)
        {
            ResetMiss();
            BlockDialog.Instance.Show();
        }
    }

    protected void Take(Vector2 pos)
    {
        // A hit clears the miss history, so a block needs misses with no hit between them, all
        // within the expiry time.
        ResetMiss();

        // A pick made inside the streak window raises the multiplier by one.
        if (_LastPickedTime > 0f)
        {
            var oldBonus = _Bonus;
            _Bonus = Mathf.Min(_Bonus + 1, HogRules.MaxBonus);
            _StraightItems = Mathf.Min(_StraightItems + 1, HogRules.MaxStraightItems);

            UpdateBonus(oldBonus);
        }

        // Example with _ItemScore 100: the first pick at multiplier 1 scores 100 and opens window
        // BonusCooldown[0]. A second pick inside it raises the multiplier to 2, scores 200 and
        // resets the window to BonusCooldown[0]. A third scores 300 with window BonusCooldown[1].
        var scoreUp = _Bonus * _ItemScore;
        _Score += scoreUp;
        // The rate is set so the shown counter catches up in about Globals.ScoreTimer seconds.
        _DeltaScore = (_Score - _ScoreCounter) / Globals.ScoreTimer;
        _LastPickedTime = (_Bonus > 1) ? HogRules.BonusCooldown[_Bonus - 2] : HogRules.BonusCooldown[_Bonus - 1];

        SpawnScoreEffect(scoreUp, pos);
    }

    /// <summary>
    /// The app going to background opens the pause dialog. Coming back does not unpause.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnPause();
        }
    }

    public void OnPause()
    {
        PauseHandler();
    }

    /// <summary>
    /// The dialog's close action pauses the round instead of closing it.
    /// </summary>
    protected override void CloseDialog()
    {
        PauseHandler();
    }

    /// <summary>
    /// Ignored outside Play, when already paused, or during a tutorial step. This also keeps the
    /// subscriptions below from stacking.
    /// </summary>
    void PauseHandler()
    {
        if (_State != StateName.Play || _Pause || TutorialMode)
            return;

        Sound.Play(SoundName.Click);

        Pause(true);

        // Both handlers remove themselves when they fire, so each pause wires exactly one resume.
        PauseDialog.Instance.BeforeClosedEvent += new System.Action(ResumeHandler);
		PauseDialog.Instance.ClosedEvent += new System.Action(ClosedHandler);
		PauseDialog.Instance.Show();
	}

    /// <summary>
    /// Only detaches itself. Unpausing happens in ClosedHandler once the pause dialog has fully
    /// closed.
    /// </summary>
    void ResumeHandler()
    {
        PauseDialog.Instance.BeforeClosedEvent -= new System.Action(ResumeHandler);
    }

    void ClosedHandler()
	{
		PauseDialog.Instance.ClosedEvent -= new System.Action(ClosedHandler);
		Pause(false);
	}

	/// <summary>
	/// Sets the remaining time to the given value rather than adding to it, then redraws the
	/// display.
	/// </summary>
	public virtual void AddTime(float additionalSeconds)
	{
		_Timer = additionalSeconds;
		_CommonLayout.Timer.text = Utils.TimeToStringMS(_Timer + 0.999f);
	}

	/// <summary>
	/// Resumes after a loss. Loose cleared _EndTimer, so if little time remains, Update starts the
	/// warning again.
	/// </summary>
	public virtual void ContinueGame()
	{
		_State = StateName.Play;

        if (_UseTimer)
            _CommonLayout.Timer.color = Color.white;
    }
    
    /// <summary>
    /// Must run before PrePlay and Update, which both use the layout. Challenges hide the bonus and
    /// score widgets.
    /// </summary>
    protected void SetGameCommonLayout(GameCommonLayout commonLayout)
    {
        _CommonLayout = commonLayout;

        if (GameOptions.IsChallenge)
        {
            _CommonLayout.Bonus.gameObject.SetActive(false);
            _CommonLayout.Score.gameObject.SetActive(false);
        }
    }

    public GameCommonLayout CommonLayout
    {
        get { return _CommonLayout; }
    }

    /// <summary>
    /// Replaces the hint button. Call this before PrePlay so the click subscription goes to this
    /// button.
    /// </summary>
    protected void SetGameCommonLayoutHintButton(UICooldownButton hintButton)
    {
        _CommonLayout.HintButton = hintButton;
        _CommonLayout.HintButton.gameObject.SetActive(true);
    }

    protected void SetGameCommonLayoutCompassButton(UICooldownButton compassButton)
    {
        _CommonLayout.CompassButton = compassButton;
        _CommonLayout.CompassButton.gameObject.SetActive(true);
    }

    public int Score
    {
        get { return _Score; }
    }

    public float Progress
    {
        get { return _Progress; }
    }

    void ResetMiss()
    {
        _Misses.Clear();
    }

    /// <summary>
    /// Each of these handlers re-runs Setup on its button when the profile stock changes. The old
    /// and new amounts are ignored.
    /// </summary>
    void HintChangedHandler(int oldValue, int value)
    {
        _CommonLayout.HintButton.Setup();
    }

    void LightChangedHandler(int oldValue, int value)
    {
        if (_CommonLayout.LightButton != null)
        {
            _CommonLayout.LightButton.Setup();
        }
    }
    void DecoderChangedHandler(int oldValue, int value)
    {
        if (_CommonLayout.DecoderButton != null)
        {
            _CommonLayout.DecoderButton.Setup();
        }
    }
    void CompassChangedHandler(int oldValue, int value)
    {
        if (_CommonLayout.CompassButton != null)
        {
            _CommonLayout.CompassButton.Setup();
        }
    }

    /// <summary>
    /// Spawns the miss marker under this dialog, at the click position and the dialog's depth.
    /// Local scale is restored from the prefab because SetParent keeps the world scale.
    /// </summary>
    public void SpawnMissEffect(Vector2 pos)
    {

        Sound.Play(SoundName.Missclick);

        var go = Instantiate(LocationAPI.Instance.MissClickedPrefab);
        go.transform.SetParent(this.transform);
        go.transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        go.transform.localScale = LocationAPI.Instance.MissClickedPrefab.transform.localScale;
    }

    public int MissclickCount
    {
        get { return _MissclickCount; }
    }

    private void SpawnScoreEffect(int score, Vector2 pos)
    {
        // The pick sound gets the streak length. In a challenge no floating score is spawned, in
        // line with the hidden score widget.
        Sound.PlayItem(_StraightItems);

        if (GameOptions.IsChallenge)
            return;

        var go = Instantiate(LocationAPI.Instance.ScorePrefab);
        go.transform.SetParent(this.transform);
        go.transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        go.GetComponent<ScoreCounterComponent>().Play(score, true, true, false);
    }

    /// <summary>
    /// Each tool fires its tutorial event first, then uses the tool if stock remains or opens the
    /// buy panel otherwise. Only the hint also consults CanUseHint, and it reads Profile.Hints
    /// rather than the profile's resource data.
    /// </summary>
    void ClickHandler(JourneyResourceName resourceName)
    {
        if (resourceName == JourneyResourceName.Hint)
        {
            if (TutorialHintEvent != null)
                TutorialHintEvent();

            if (CanUseHint() == false)
                return;

            if (Profile.Hints > 0)
            {
                UseHint();
            }
            else
            {
                ShowBuyDialog(resourceName);
            }
        }
        else if (resourceName == JourneyResourceName.Decoder)
        {
            if (TutorialDecoderEvent != null)
                TutorialDecoderEvent();

            if (Profile.Data.GetResourceAmount(resourceName) > 0)
            {
                UseDecorder();
            }
            else
            {
                ShowBuyDialog(resourceName);
            }
        }
        else if (resourceName == JourneyResourceName.Light)
        {
            if (TutorialLightEvent != null)
                TutorialLightEvent();

            if (Profile.Data.GetResourceAmount(resourceName) > 0)
            {
                UseLight();
            }
            else
            {
                ShowBuyDialog(resourceName);
            }
        }
        else if (resourceName == JourneyResourceName.Compass)
        {
            if (TutorialCompassEvent != null)
                TutorialCompassEvent();

            if (Profile.Data.GetResourceAmount(resourceName) > 0)
            {
                UseCompass();
            }
            else
            {
                ShowBuyDialog(resourceName);
            }
        }
    }
    
    /// <summary>
    /// Pauses the round while the buy panel is open. TopDialogHided removes itself and unpauses
    /// when the top dialog hides.
    /// </summary>
    public void ShowBuyDialog(JourneyResourceName resourceName)
    {
        Sound.Play(SoundName.Click);
        Pause(true);
        TopDialog.Instance.HidedEvent += TopDialogHided;
        LocationAPI.Instance.ShowBuyResourcePanel(resourceName);
    }

    void TopDialogHided()
    {
        TopDialog.Instance.HidedEvent -= TopDialogHided;
        Pause(false);
    }
    
    /// <summary>
    /// These base versions play the sound, spend one unit and notify the button. Subclasses can
    /// override them to extend what happens.
    /// </summary>
    protected virtual void UseHint()
    {
        Sound.Play(SoundName.Hint);
        Profile.Hints--;
        _CommonLayout.HintButton.Use();
    }

    /// <summary>
    /// Always true here. Overrides can veto a hint before stock is checked.
    /// </summary>
    protected virtual bool CanUseHint()
    {
        return true;
    }

    protected virtual void UseDecorder()
    {
        Sound.Play(SoundName.Hint);
        Profile.Data.ChangeResourceAmount(JourneyResourceName.Decoder, -1);
        _CommonLayout.DecoderButton.Use();
    }

    protected virtual void UseLight()
    {
        Sound.Play(SoundName.Hint);
        Profile.Data.ChangeResourceAmount(JourneyResourceName.Light, -1);
        _CommonLayout.LightButton.Use();
    }

    protected virtual void UseCompass()
    {
        Sound.Play(SoundName.Hint);
        Profile.Data.ChangeResourceAmount(JourneyResourceName.Compass, -1);
        _CommonLayout.CompassButton.Use();
    }
}
