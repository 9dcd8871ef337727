/*
 * Serializable food entry giving an ID, the energy it provides, its default count and its diamond
 * cost, with a constructor that sets all four.
 */
using System;
using UnityEngine;

[Serializable]
public class FoodConfig
{
    public string ID;
    public int Energy;

    [Tooltip("Количество еды по умолчанию")]
    public int DefaultCount;

    [Tooltip("Стоимость в бриллиантах")]
    public int DiamondCost;

    public FoodConfig()
    {
        
    }

    /// <summary>
    /// Sets every field in one call; the empty constructor leaves them at their defaults.
    /// </summary>
    public FoodConfig(string id, int energy, int defaultCount, int diamondCost)
    {
        ID = id;
        Energy = energy;
        DefaultCount = defaultCount;
        DiamondCost = diamondCost;
    }
}
