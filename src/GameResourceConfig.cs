/*
 * Serializable wrapper around a single count, used in arrays such as VipConfig's.
 */
using System;
using UnityEngine;

[Serializable]
public class GameResourceConfig
{
    public int Count;
}
