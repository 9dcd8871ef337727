/// <summary>
/// Maps each JourneyResourceName to a StringName key and returns the localized text through
/// Localization.Get, with separate lookups for upgrade descriptions, titles and descriptions. Each
/// lookup starts from StringName.No and returns "&lt;not found&gt;" for any resource its switch
/// does not cover. GetDescription also fills the localized text with the resource's current upgrade
/// value. To do that, it reads the upgrade config from DataBase.MetagameConfig and the upgrade
/// index from Profile.Data.
/// </summary>
public static class JourneyResourceNameLocalization
{
    /// <summary>
    /// Covers six resources; MaxMultiplier and Hint have no case here, so they fall through to
    /// "&lt;not found&gt;".
    /// </summary>
    public static string GetUpgrade(JourneyResourceName resourceName)
    {
        StringName stringName = StringName.No;
        switch (resourceName)
        {
            case JourneyResourceName.Decoder:
                stringName = StringName.DecoderUpgradeDescription;
                break;

            case JourneyResourceName.Light:
                stringName = StringName.LightUpgradeDescription;
                break;

            case JourneyResourceName.Compass:
                stringName = StringName.CompassUpgradeDescription;
                break;

            case JourneyResourceName.ExtraTime:
                stringName = StringName.ExtraTimeUpgradeDescription;
                break;

            case JourneyResourceName.Resistor:
                stringName = StringName.ResistorUpgradeDescription;
                break;

            case JourneyResourceName.StartMultiplier:
                stringName = StringName.StartMultiplierUpgradeDescription;
                break;
        }
        // StringName.No acts as the "no mapping" marker, so no case may assign it if a real string
        // is expected.
        if (stringName == StringName.No)
        {
            return "<not found>";
        }
        return Localization.Get(stringName);
    }

    /// <summary>
    /// Covers all eight resources handled by GetDescription, including MaxMultiplier and Hint.
    /// </summary>
    public static string GetTitle(JourneyResourceName resourceName)
    {
        StringName stringName = StringName.No;
        switch (resourceName)
        {

            case JourneyResourceName.StartMultiplier:
                stringName = StringName.StartMultiplier;
                break;

            case JourneyResourceName.MaxMultiplier:
                stringName = StringName.MaxMultiplier;
                break;

            case JourneyResourceName.Resistor:
                stringName = StringName.Resistor;
                break;

            case JourneyResourceName.Light:
                stringName = StringName.Light;
                break;

            case JourneyResourceName.Decoder:
                stringName = StringName.Decoder;
                break;

            case JourneyResourceName.Compass:
                stringName = StringName.Compass;
                break;

            case JourneyResourceName.Hint:
                stringName = StringName.Hint;
                break;

            case JourneyResourceName.ExtraTime:
                stringName = StringName.ExtraTime;
                break;
        }

        if (stringName == StringName.No)
        {
            return "<not found>";
        }
        return Localization.Get(stringName);
    }
    public static string GetDescription(JourneyResourceName resourceName)
    {
        StringName stringName = StringName.No;
        switch (resourceName)
        {
            case JourneyResourceName.StartMultiplier:
                stringName = StringName.StartMultiplierDescription;
                break;

            case JourneyResourceName.MaxMultiplier:
                stringName = StringName.MaxMultiplierDescription;
                break;

            case JourneyResourceName.Resistor:
                stringName = StringName.ResistorDescription;
                break;

            case JourneyResourceName.Light:
                stringName = StringName.LightDescription;
                break;

            case JourneyResourceName.Decoder:
                stringName = StringName.DecoderDescription;
                break;

            case JourneyResourceName.Compass:
                stringName = StringName.CompassDescription;
                break;

            case JourneyResourceName.Hint:
                stringName = StringName.HintDescription;
                break;

            case JourneyResourceName.ExtraTime:
                stringName = StringName.ExtraTimeDescription;
                break;
        }

        if (stringName == StringName.No)
        {
            return "<not found>";
        }

        // The localized text is treated as a format string whose {0} placeholder receives the
        // upgrade value.
        var description = Localization.Get(stringName);
        // MaxMultiplier's description is returned as localized, with no upgrade lookup or
        // formatting.
        if (resourceName != JourneyResourceName.MaxMultiplier)
        {
            // The value shown depends on the player's current upgrade level: if the text were
            // "Lasts {0} s", the index 2 and GetValue(2) gave 15, the result would be "Lasts 15
            // s".
            var upgradeConfig = DataBase.MetagameConfig.GetUpgradeConfig(resourceName);
            var upgradeIndex = Profile.Data.GetResourceUpgrade(resourceName);
            description = string.Format(description, upgradeConfig.GetValue(upgradeIndex).ToString());
        }

        return description;
    }
}
