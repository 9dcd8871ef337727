/*
 * Serializable bonus setup: an array of items, each naming a journey resource, and the time until
 * the next is generated, defaulting to 10 * 60 * 60 = 36000.
 */
using System;
using UnityEngine;

[Serializable]
public class BonusConfig
{
    [Tooltip("Фиксированное число - 9 штук")]
    public BonusItemConfig[] Items;

    [Tooltip("Время генерации следующего")]
    public float GenerateNextTime = 10 * 60f * 60f;
}

[Serializable]
public class BonusItemConfig
{
    public JourneyResourceName Name;
}
