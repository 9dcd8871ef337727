/*
 * Serializable wheel-of-fortune setup: items that each pair a journey resource with an amount, and
 * the time until the next is generated, defaulting to 24 * 60 * 60 = 86400.
 */
using System;
using UnityEngine;

[Serializable]
public class FortuneConfig
{
    [Tooltip("Фиксированное число - 10 штук")]
    public FortuneItemConfig[] Items;

    [Tooltip("Время генерации следующего")]
    public float GenerateNextTime = 24 * 60 * 60f;
}

[Serializable]
public class FortuneItemConfig
{
    public JourneyResourceName Name;
    public int Amount;
}
