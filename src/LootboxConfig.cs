/*
 * Serializable lootbox template and the rolled result it produces. GetInstance copies the fixed
 * amounts and performs two random rolls: one decides whether the box grants a collection card, and
 * the other draws FoodCount food IDs. GetResourceCount tells how many of the counted reward kinds
 * are present.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LootboxConfig
{
    public string Name;

    public int Coins;

    public int Diamonds;

    public int Energy;

    public int Hints;

    [Tooltip("Вероятность получения коллеционной карты [0...1] либо кастомизационной (если доуступны для генерации)")]
    public float CollectionCardProbability;
	
	public int FoodCount;
	public string[] Foods;

    /// <summary>
    /// Counts how many of five kinds are positive: coins, diamonds, energy, hints and food. The
    /// collection card is not counted. With Coins 100, Diamonds 0, Energy 5, Hints 0 and FoodCount
    /// 2, it returns 3.
    /// </summary>
    public int GetResourceCount()
    {
        int k = 0;
        if (Coins > 0)
        {
            ++k;
        }
        if (Diamonds > 0)
        {
            ++k;
        }
        if (Energy > 0)
        {
            ++k;
        }
        if (Hints > 0)
        {
            ++k;
        }
        if (FoodCount > 0)
        {
            ++k;
        }
        return k;
    }

    /// <summary>
    /// Each call rolls anew, so two instances from one config may differ in card and food; a
    /// probability of 1 always grants the card.
    /// </summary>
    public LootboxConfigInstance GetInstance()
    {
        return new LootboxConfigInstance()
        {
            ID = Name,
            Coins = Coins,
            Diamonds = Diamonds,
            Energy = Energy,
            Hits = Hints,
            CollectionCard = UnityEngine.Random.Range(0f, 1f) <= CollectionCardProbability,
            Foods = GetFood(),
        };
    }

    /// <summary>
    /// Draws with replacement, so the same ID can appear more than once. The integer Range excludes
    /// its upper bound, which keeps the index inside 0..Length-1. FoodCount 0 gives an empty list;
    /// a positive FoodCount needs a non-empty Foods array.
    /// </summary>
    private List<string> GetFood()
    {
        var foods = new List<string>();
        for (int i = 0; i < FoodCount; ++i)
        {
            int index = UnityEngine.Random.Range(0, Foods.Length);
            foods.Add(Foods[index]);
        }
        return foods;
    }
}

public class LootboxConfigInstance
{
    public string ID;

    public int Coins;

    public int Diamonds;

    public bool CollectionCard;

    public int Energy;

    public List<string> Foods;

    public int Hits;
}
