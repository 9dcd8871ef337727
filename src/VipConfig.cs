/*
 * Serializable VIP setup: per-resource counts, a generation interval defaulting to 24 * 60 * 60 =
 * 86400, and an energy saving defaulting to 25.
 */
using System;
using UnityEngine;

[Serializable]
public class VipConfig
{
    public GameResourceConfig[] GameResourceConfigs;

    [Tooltip("Время генерации следующего")]
    public float GenerateNextTime = 24 * 60 * 60f;

    [Tooltip("Расход энергии уменьшатеся на указанный процент")]
    public float EnergySave = 25;
}
