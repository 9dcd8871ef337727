/*
 * Holds tunable scoring numbers for a game mode: points per game type, indexed by the enum value,
 * and a table of bonus timings.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class HogConfig
{
    public const int WordCount = 4;
    public const int IconCount = 6;

    [Tooltip("Очков за правильное действие. Количество элементов равно количеству механик (7)")]
    public int[] ScoreForLocationGameType = { 1500, 1500, 1500, 1500, 1500, 1000, 1000 };

    [Tooltip("Время за которое уменьшается бонус (начинается таблица со времени 2x->1x)")]
    public float[] BonusCooldown = { 6f, 5f, 4f, 3f, 2f, 1f };

    public int GetScoreForGameType(LocationGameType gameType)
    {
        // The enum value is used as the index, so ScoreForLocationGameType needs an entry for
        // every LocationGameType value or the lookup throws.
        return ScoreForLocationGameType[(int)gameType];
    }
}
