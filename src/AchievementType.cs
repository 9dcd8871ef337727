/*
 * Lists achievement kinds as an enum numbered from zero in declared order, so inserting or
 * reordering a member shifts the integer value of every later one; the last member, Helpers, is
 * twenty-one.
 */
using UnityEngine;

public enum AchievementType
{
    FindItem = 0,
    OpenCollectionCard,
    SpendCoins,
    ReachPlayerLevel,
    GetMaxBonus,
    CompleteAchievements,
    SpeedUpResearch,
    CompleteMinigame,
    CompleteEpisode,
    RevealJack,
    SecretFastFind,
    PlayEveryDay,
    UseFood,
    SecretScore,
    SecretNoMistake,
    SecretFindItems,
    InvestigateJackClues,
    SecretSearchEpisodes,
    SecretEnergy,
    Scoring,
    SecretStars,
    Helpers
};
