/*
 * Holds static game-rule settings. Initialize copies bonus cooldowns from config and spends
 * booster resources, so every call changes the profile.
 */
using UnityEngine;

public static class HogRules
{
  public static bool DecreaseBonus;
  public static int MaxBonus;
  public static float[] BonusCooldown;

  public static void Initialize()
  {
    // With three cooldown entries, MaxBonus is 4 when the max-multiplier booster is used and 3
    // otherwise.
    MaxBonus = DataBase.MetagameConfig.BonusCooldown.Length + 1;
    BonusCooldown = new float[DataBase.MetagameConfig.BonusCooldown.Length];
    DataBase.MetagameConfig.BonusCooldown.CopyTo(BonusCooldown, 0);

    if (GameOptions.UseBoosterMaxMultiplier)
      Profile.Data.ChangeResourceAmount(JourneyResourceName.MaxMultiplier, -1);
    else
      --MaxBonus;

    if (GameOptions.UseBoosterResistor)
    {
      Profile.Data.ChangeResourceAmount(JourneyResourceName.Resistor, -1);
      int upgrade = Profile.Data.GetResourceUpgrade(JourneyResourceName.Resistor);
      // The resistor's upgrade value is added to every cooldown entry.
      float bonus = DataBase.MetagameConfig.GetUpgradeConfig(JourneyResourceName.Resistor).GetValue(upgrade);
      for (int i = 0; i < BonusCooldown.Length; ++i)
        BonusCooldown[i] += bonus;
    }
  }

  // Item rules
  public static bool ResetBonusIfMiss = true;

  // Boosters
  public static int MaxStraightItems = 12;

  // Zoom rules
  public static bool UseZoom = true;
  public static float InverseMaxZoom = 1f / 2.0f;
}
