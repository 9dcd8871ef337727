/*
 * Enumerates resource kinds with None at minus one, outside the zero-based range; Count, thirteen,
 * equals the number of members from Coin to InfiniteLife.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;




public enum JourneyResourceName
{
    None = -1,
    Coin = 0,
    Gem,
    Life,
    Star,
    Hint,
    Light,
    Decoder,
    Compass,
    ExtraTime,
    StartMultiplier,
    Resistor,
    MaxMultiplier,
    InfiniteLife,
    Count
}
