/*
 * Enumerates sound names numbered from zero in declared order, so inserting a member shifts every
 * later value; Count, fifty-eight, follows the last sound, Stamp.
 */
using UnityEngine;


public enum SoundName
{
    AnyBuy = 0,
    CallIn,
    CallOut,
    Card,
    CaseUnlock,
    CaseUnlockWrong,
    ChoosePreview,
    Click,
    CoinsBuy,
    CollectionPage,
    DiamondBuy,
    Flag,
    FolderBookmark,
    GiveStar,
    Hint,
    HogEnd,
    /// <summary>
    /// Item1 through Item12 take consecutive values sixteen to twenty-seven, so adding n minus one
    /// to Item1 gives Item n.
    /// </summary>
    Item1,
    Item2,
    Item3,
    Item4,
    Item5,
    Item6,
    Item7,
    Item8,
    Item9,
    Item10,
    Item11,
    Item12,
    ResearchComplete,
    JournalPage,
    Mg10Put,
    Mg10Take,
    Mg11,
    Mg12,
    MgPlank,
    MgPlankReturn,
    MgPlankRight,
    MgKey,
    MgKeyUnlock,
    MgButton,
    MgButtonWrong,
    MgPlankPut,
    MgPlankTake,
    MgUnlock,
    MgCard,
    MgWire,
    Mg6,
    Mg7Put,
    Mg7Scales,
    Mg7Take,
    Mg8Put,
    Mg8Take,
    Mg9Put,
    Mg9Take,
    Missclick,
    NewLevel,
    Score,
    Stamp,
    Count
}
