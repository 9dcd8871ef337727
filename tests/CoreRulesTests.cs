using System.Collections.Generic;
using DORLAVEL;
using Xunit;

// The game's plain rules that build without the engine's frame loop: the bit array of a group's hit
// data, the profile's XML form and the level score.
public class CoreRulesTests
{
    [Fact]
    public void BitArraysKeepEachBitApart()
    {
        var n = new BitArrayN(40); // two ints
        n[33] = true;
        n[5] = true;
        n[5] = false;
        Assert.True(n[33]);
        Assert.False(n[1]);
        Assert.False(n[5]);
        Assert.Equal(40, n.Length);
    }

    [Fact]
    public void ProfileDataSurvivesItsXmlRoundTrip()
    {
        var data = new ProfileData { Level = 7, PlayerID = "p9", Tutorial = TutorialName.Compass, Music = true, Levels = new List<LevelData> { new LevelData { Unlocked = true } } };
        var copy = XML.DeserializeFromString<ProfileData>(XML.SerializeToString(data));
        Assert.Equal(7, copy.Level);
        Assert.Equal("p9", copy.PlayerID);
        Assert.Equal(TutorialName.Compass, copy.Tutorial);
        Assert.True(copy.Levels[0].Unlocked);
    }

    [Fact]
    public void LevelMaxScoreIsTheTimeBonusPlusItemScoresCappedAtTheSixth()
    {
        var config = new MetagameConfig { NotUsedOneSecondBonus = 100 };
        Assert.Equal(101, config.GetBonus(1.01f));
        Assert.Equal(0, config.GetBonus(-3));
        var words = new LevelConfig { Time = 10, Config = new LevelBaseConfig { GameType = LocationGameType.Words, RequiredItems = new[] { 6, 4 } } };
        // 10 items at 1500: (1+..+6)*1500 + 4*6*1500 = 31500 + 36000, plus 10 s * 100
        Assert.Equal(68500, config.GetLevelMaxScore(words));
        var cards = new LevelConfig { Time = 0, Config = new LevelBaseConfig { GameType = LocationGameType.Cards, CardsRowCount = 3, CardsColumnCount = 5 } };
        // a 3x5 field counts 7 pairs at 1000: 21000 + 6000
        Assert.Equal(27000, config.GetLevelMaxScore(cards));
    }
}
