/*
 * Fills one entry of a challenge list. It looks up the challenge's level config to pick the
 * preview sprite and mechanic icon, and to show the flashlight mark. It also hides the connector
 * line on the last entry, and dims and checks completed entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocationPreview : MonoBehaviour
{
    public static Color CompletedColor = new Color(0.314f, 0.314f, 0.314f);

    public Image Preview;

    public Image FlashlightIcon;

    public Image MecanicIcon;

    public Image Check;

    public SimpleAnimationComponent CompleteAnim;

    public GameObject Line;

    public Sprite[] MecanicIcons;

    public void Setup(ChallengeRecordConfig config, bool completed, bool last)
    {
        var levelConfig = DataBase.MetagameConfig.GetChallengeLevel(config.ChallengeID);
        Line.SetActive(!last);
        // All card-game challenges share one preview sprite, whatever their location.
        if (levelConfig.GameType == LocationGameType.Cards)
        {
            Preview.sprite = DataBase.Instance.GetLocationPreview("_card_game");
        }
        else
        {
            Preview.sprite = DataBase.Instance.GetLocationPreview(config.LocationID);
        }
        FlashlightIcon.gameObject.SetActive(levelConfig.Flashlight);
        // MecanicIcons is indexed by the integer value of LocationGameType, so its order must
        // follow that enum.
        MecanicIcon.sprite = MecanicIcons[(int)(levelConfig.GameType)];
        MecanicIcon.SetNativeSize();
        // When completed is false, nothing here resets the check or the colour, so both keep their
        // prefab state.
        if (completed)
        {
            Check.gameObject.SetActive(true);
            Preview.color = CompletedColor;
        }
    }
}
