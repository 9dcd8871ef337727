/*
 * Serializable achievement definition: an identifier, a type, a secret flag and an ordered array
 * of levels, each pairing a required count with a diamond award.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class AchievementConfig
{
    [Tooltip("Идентификатор (используется для локализации / иконки)")]
	public string AchievementID;
    public AchievementType AchievementType;
    public bool Secret;
	public AchievementLevelConfig[] Levels;
}

[Serializable]
public class AchievementLevelConfig
{
    public int Required;
    public int AwardDiamonds;
}
