/*
 * Serializable interstitial ad settings: an enabled flag, a minimum player level and a placement
 * ID.
 */
using System;

[Serializable]
public class InterstitialConfig
{
    public bool Enabled;
    public int MinPlayerLevel;
    public string PlacementId;
}
