/*
 * Drives one booster button for Hint, Compass, Decoder or Light, showing its stock, its
 * availability and its cooldown. Start checks the resource, decides availability from the level's
 * game type and tutorial progress, reads the cooldown length from the upgrade config, then calls
 * Setup. Clicks are only forwarded through ClickEvent. The owner calls Use after spending and
 * calls Tick every frame; when the timer reaches the cooldown length, Setup makes the button
 * clickable again and WorkEndEvent fires. Setup reads the amount from the profile, so it must run
 * again after the amount changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UICooldownButton : MonoBehaviour
{
    public JourneyResourceName ResourceName;
    public bool EnableBlink;
    public Button Button;
    public Image Back;
    public Image Icon;
    public GameObject BlinkMask;
    public Image Cooldown;
    public GameObject Plus;
    public Image Panel;
    public TextMeshProUGUI Count;
    public Sprite BackEnabled;
    public Sprite BackDisabled;
    public Sprite IconEnabled;
    public Sprite IconDisabled;
    public Sprite PanelEnabled;
    public Sprite PanelDisabled;

    public System.Action<JourneyResourceName> ClickEvent;
    public System.Action WorkEndEvent;

    /// <summary>
    /// Stays false when Start rejects the resource; in that case Start returns before its Setup
    /// call.
    /// </summary>
    bool _Enabled;
    bool _Cooldown;
    float _CooldownTime;
    float _Timer;
    bool _ShowPanel;

    void Awake()
    {
        BlinkMask.SetActive(false);
    }

    void Start()
    {
        // Any other resource is logged, and the button is left as it was set up in the scene.
        if (ResourceName != JourneyResourceName.Hint &&
            ResourceName != JourneyResourceName.Compass &&
            ResourceName != JourneyResourceName.Decoder &&
            ResourceName != JourneyResourceName.Light)
        {
            Debug.LogError("Wrong <" + ResourceName + ">");
            return;
        }

        _Enabled = true;
        LocationGameType type = GameOptions.LevelBaseConfig.GameType;

        // Compass is off in Mozaic levels, Decoder works only in WordsShuffle levels, and Light
        // only in levels with Flashlight set.
        if (ResourceName == JourneyResourceName.Compass && type == LocationGameType.Mozaic)
        {
            _Enabled = false;
        }

        if (ResourceName == JourneyResourceName.Decoder && type != LocationGameType.WordsShuffle)
        {
            _Enabled = false;
        }

        if (ResourceName == JourneyResourceName.Light && !GameOptions.LevelBaseConfig.Flashlight)
        {
            _Enabled = false;
        }

        int level = Profile.Data.GetResourceUpgrade(ResourceName);
        // Tick adds deltaTime to the timer, so this upgrade value is the cooldown length in
        // seconds.
        _CooldownTime = DataBase.MetagameConfig.GetUpgradeConfig(ResourceName).GetValue(level);
        _ShowPanel = true;
        // The <= tests rely on the order of TutorialState values: up to the named step the count
        // panel is hidden, and Compass, Decoder and Light are also disabled. SetupTutorial and
        // EnablePanel switch these back on.
        if (ResourceName == JourneyResourceName.Hint && Profile.Data.Tutorial <= TutorialState.HintExample1)
        {
            _ShowPanel = false;
        }

        if (ResourceName == JourneyResourceName.Compass)
        {
            if (Profile.Data.Tutorial <= TutorialState.CompassExample)
            {
                _Enabled = false;
            }
            if (Profile.Data.Tutorial <= TutorialState.CompassExample)
            {
                _ShowPanel = false;
            }
        }

        if (ResourceName == JourneyResourceName.Decoder)
        {
            if (Profile.Data.Tutorial <= TutorialState.Decoder4)
            {
                _Enabled = false;
            }
            if (Profile.Data.Tutorial <= TutorialState.Decoder4)
            {
                _ShowPanel = false;
            }
        }

        if (ResourceName == JourneyResourceName.Light)
        {
            if (Profile.Data.Tutorial <= TutorialState.Flashlight4)
            {
                _Enabled = false;
            }
            if (Profile.Data.Tutorial <= TutorialState.Flashlight4)
            {
                _ShowPanel = false;
            }
        }

        Setup();
    }

    public void Tick(float deltaTime)
    {
        if (_Cooldown)
        {
            // The timer is clamped at the cooldown length, so the last fill is exactly 0. With a
            // 10 s cooldown, after 4 s the fill is 1 - 4/10 = 0.6.
            _Timer = Mathf.Min(_Timer + deltaTime, _CooldownTime);
            if (_Timer >= _CooldownTime)
            {
                _Cooldown = false;
                Setup();
                if (WorkEndEvent != null)
                {
                    WorkEndEvent.Invoke();
                }
            }
            Cooldown.fillAmount = (1 - _Timer / _CooldownTime);
        }
    }

    public void Blink(bool value)
    {
        if (EnableBlink)
        {
            // Blinking has no effect unless EnableBlink is set.
            BlinkMask.SetActive(value);
        }
    }

    public void OnClick()
    {
        // Clicking does nothing by itself; the subscriber decides and then calls Use.
        ClickEvent.Invoke(ResourceName);
    }

    public void Use()
    {
        // A cooldown length of zero or less skips the cooldown, and the button only refreshes.
        if (_CooldownTime > 0)
        {
            _Cooldown = true;
            _Timer = 0;
            Button.interactable = false;
        }

        Setup();
    }

    public void SetupTutorial()
    {
        _Enabled = true;
        Setup();
    }

    public void Setup()
    {
        int amount = Profile.Data.GetResourceAmount(ResourceName);
        // The count panel needs stock and _ShowPanel. Plus shows at zero stock, but the disabled
        // branch below hides it again.
        Panel.gameObject.SetActive(amount > 0 && _ShowPanel);
        Plus.SetActive(amount == 0);
        Count.text = amount.ToString();

        if (!_Enabled)
        {
            Button.interactable = false;
            Back.sprite = BackDisabled;
            Icon.sprite = IconDisabled;
            Panel.sprite = PanelDisabled;
            Plus.SetActive(false);
            Cooldown.fillAmount = _Enabled ? 1 : 0;
        }
        else if (_Cooldown)
        {
            // During cooldown the button keeps its enabled sprites but cannot be clicked; the fill
            // starts at 1 and Tick lowers it.
            Button.interactable = false;
            Back.sprite = BackEnabled;
            Icon.sprite = IconEnabled;
            Panel.sprite = PanelEnabled;
            Cooldown.fillAmount = _Enabled ? 1 : 0;
        }
        else
        {
            Button.interactable = true;
            Back.sprite = BackEnabled;
            Icon.sprite = IconEnabled;
            Panel.sprite = PanelEnabled;
            Cooldown.fillAmount = 0;
        }
    }

    /// <summary>
    /// Lifts only the tutorial restriction on the count panel; the button's enabled state is
    /// untouched.
    /// </summary>
    public void EnablePanel()
    {
        int amount = Profile.Data.GetResourceAmount(ResourceName);
        _ShowPanel = true;
        Panel.gameObject.SetActive(amount > 0 && _ShowPanel);
    }
}
