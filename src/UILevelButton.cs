/*
 * A lobby map button for one level. Show reads the saved level data and the level config at the
 * same index to set the number, lock, stars, icon and gift. It hides the button when the index is
 * past the saved levels. A click goes to a tutorial hook if one is set; otherwise it opens the
 * level dialog, or the lives panel when no lives are left.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UILevelButton : MonoBehaviour
{
    /// <summary>
    /// Font size chosen by the number of digits in the label: "7" uses 40, "12" uses 32, "100" uses
    /// 24 and "1000" uses 20. The table covers labels of up to four digits.
    /// </summary>
    private static float[] FontSizes = new float[] { 40f, 32f, 24f, 20f };

    public Button Button;

    public TMPro.TextMeshProUGUI Caption1;

    public TMPro.TextMeshProUGUI Caption2;

    public Image Icon;

    public Image[] Stars;

    public GameObject Lock;

    public GameObject Gift;

    public Sprite Star;

    public Sprite DisabledStar;

    public Sprite GreenIcon;

    public Sprite OrangeIcon;

    public Sprite DisabledIcon;

    public Action TutorialClickEvent;

    private int _Index;

    public void Show(int index)
    {
        _Index = index;
        if (_Index >= Profile.Data.Levels.Count)
        {
            gameObject.SetActive(false);
            return;
        }
        var label = (_Index + 1).ToString();
        Caption1.text = Caption2.text = label;
        Caption1.fontSize = Caption2.fontSize = FontSizes[label.Length - 1];
        var data = Profile.Data.Levels[_Index];
        Lock.gameObject.SetActive(!data.Unlocked);
        for (int i = 0; i < Stars.Length; i++)
        {
            // Star i is lit when the saved star count exceeds i; for example, 2 stars lights
            // Stars[0] and Stars[1].
            Stars[i].sprite = data.Stars > i ? Star : DisabledStar;
        }
        Icon.sprite = data.Unlocked ? GreenIcon : DisabledIcon;
        var config = DataBase.MetagameConfig.Levels[_Index];
        // The gift appears only on levels configured with a gold gift that have not earned a star
        // yet.
        Gift.SetActive(config.GoldGift && data.Stars == 0);
        Caption1.gameObject.SetActive(data.Unlocked);
        Caption2.gameObject.SetActive(data.Unlocked);
        Button.interactable = data.Unlocked;
    }

    public void OnClick()
    {
        Sound.Play(SoundName.Click);

        // While a tutorial hook is assigned it takes the click in place of Play.
        if (TutorialClickEvent != null)
        {
            TutorialClickEvent();
            return;
        }

        Play();
    }

    public void Play()
    {
        // With zero lives, the lives panel opens instead of the level dialog.
        if (Profile.Lives == 0)
        {
            TopDialog.Instance.ShowPanel(TopDialog.PanelType.Life);
            return;
        }
        LevelDialog.Instance.Show(_Index);
    }
}
