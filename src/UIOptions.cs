/*
 * Shared UI constants: rich-text tag strings and colours for resources, progress bars and the
 * wheel, plus lookups that give a resource's main and shadow colour.
 */
using UnityEngine;

public static class UIOptions
{
    #region Loader

    public const float HogWaitTimeTillEnd = 2;

    #endregion

    #region Game

    #endregion

    #region Facebook

    #endregion

    #region Color Tags

    /// <summary>
    /// Opens two tags, a size 10 smaller and a semi-transparent white, which the text using it must
    /// close.
    /// </summary>
    public static string LeaderboardTimeTag = "<size=-10><color=#FFFFFF90>";

    /// <summary>
    /// Progress colours are given as 0–1 floats, unlike the 0–255 values used for the pairs below.
    /// </summary>
    public static Color BlueProgressColor = new Color(0f, 0.44705883f, 0.8509804f);
    public static Color OrangeProgressColor = new Color(1f, 0.45490196f, 0f);
    public static Color RedProgressColor = new Color(0.9019608f, 0.14117648f, 0f);
    public static Color GreenProgressColor = new Color(0f, 0.6431373f, 0.003921569f);
    public static Color RedInventoryColor = new Color(1f, 0.44705883f, 0.2509804f);

    public static string ColorWhiteTag = "<color=white>";
    public static string ColorStartTag = "<color=yellow>";
    public static string ColorRedTag = "<color=red>";
    public static string ColorEndTag = "</color>";
    public static string ColorCustomizationTag = "   <#ffc924>";

    /// <summary>
    /// Holds a {0} placeholder for the link id, so it must pass through String.Format;
    /// ColorEndLinkTag closes its three tags in reverse order.
    /// </summary>
    public static string ColorStartLinkTag = "<color=yellow><u><link=\"{0}\">";
    public static string ColorEndLinkTag = "</link></u></color>";

    /// <summary>
    /// Each resource has a main colour and a darker shadow, both built from 0–255 components;
    /// GetColor and GetColorShadow choose among these pairs.
    /// </summary>
    public static Color ColorCoin = Utils.ToColor(252, 196, 4);
    public static Color ColorCoinShadow = Utils.ToColor(182, 90, 1);

    public static Color ColorDiamond = Utils.ToColor(93, 197, 243);
    public static Color ColorDiamondShadow = Utils.ToColor(0, 94, 134);

    public static Color ColorEnergy = Utils.ToColor(255, 164, 77);
    public static Color ColorEnergyShadow = Utils.ToColor(168, 58, 24);

    public static Color ColorHint = Utils.ToColor(70, 224, 235);
    public static Color ColorHintShadow = Utils.ToColor(0, 105, 127);

    public static Color ColorCoffee = Utils.ToColor(160, 85, 0);
    public static Color ColorCoffeeShadow = Utils.ToColor(87, 16, 0);

    public static Color ColorDonut = Utils.ToColor(252, 128, 147);
    public static Color ColorDonutShadow = Utils.ToColor(157, 41, 59);

    public static Color ColorBurger = Utils.ToColor(229, 114, 59);
    public static Color ColorBurgerShadow = Utils.ToColor(140, 54, 18);

    public static Color ColorBadge = Utils.ToColor(226, 99, 53);
    public static Color ColorBadgeShadow = Utils.ToColor(157, 13, 6);

    public static Color WheelBrown = Utils.ToColor(176, 148, 120);
    public static Color WheelBlue = Utils.ToColor(108, 165, 181);

    /// <summary>
    /// Coin, Gem, Life and Hint have their own colours; every other resource name falls through to
    /// ColorBadge.
    /// </summary>
    public static Color GetColor(JourneyResourceName name)
    {
        switch (name)
        {
            case JourneyResourceName.Coin:
                return ColorCoin;

            case JourneyResourceName.Gem:
                return ColorDiamond;

            case JourneyResourceName.Life:
                return ColorEnergy;

            case JourneyResourceName.Hint:
                return ColorHint;
        }

        return ColorBadge;
    }

    /// <summary>
    /// Mirrors GetColor case for case; change both together so a resource's colour and shadow stay
    /// matched.
    /// </summary>
    public static Color GetColorShadow(JourneyResourceName name)
    {
        switch (name)
        {
            case JourneyResourceName.Coin:
                return ColorCoinShadow;

            case JourneyResourceName.Gem:
                return ColorDiamondShadow;

            case JourneyResourceName.Life:
                return ColorEnergyShadow;

            case JourneyResourceName.Hint:
                return ColorHintShadow;
        }

        return ColorBadgeShadow;
    }

    #endregion
}
