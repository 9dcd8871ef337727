/// <summary>
/// Lists location game modes numbered from zero; Count, seven, follows the last mode.
/// </summary>
public enum LocationGameType
{
    [UnityEngine.TooltipAttribute("Игра в обычные слова")]
    Words,
    WordsShuffle,
    Icons,
    Differences,
    Mozaic,
    Pairs,
    Cards,
    Count
};
