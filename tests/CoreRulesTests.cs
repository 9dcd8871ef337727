using System.Collections.Generic;
using DORLAVEL;
using EGL;
using UnityEngine;
using Xunit;

// The game's plain rules that build without the engine's frame loop: curves, bit arrays, the
// profile's XML form and the level score.
public class CoreRulesTests
{
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual);
    }

    [Fact]
    public void HermitCurvesRunFromV0ToV1AlongTheirTangents()
    {
        var c2 = new HermitCurve2D(new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 4), new Vector2(0, -4));
        Near(new Vector3(0, 0, 0), c2.Evaluate(0));
        Near(new Vector3(2, 0, 0), c2.Evaluate(1));
        Near(new Vector3(1, 1, 0), c2.Evaluate(0.5f)); // h1 and h3 weigh the tangents 1/8 and -1/8
        var c3 = new HermitCurve3D(new Vector3(0, 0, 0), new Vector3(0, 0, 2), new Vector3(4, 0, 0), new Vector3(-4, 0, 0));
        Near(new Vector3(1, 0, 1), c3.Evaluate(0.5f));
    }

    [Fact]
    public void SplinesSplitGlobalTEquallyAmongTheirIntervals()
    {
        var p2 = new List<ControlPoint2D>();
        var p3 = new List<ControlPoint3D>();
        for (int i = 0; i < 4; i++)
        {
            p2.Add(new ControlPoint2D { Position = new Vector2(i * 10, i % 2) });
            p3.Add(new ControlPoint3D { Position = new Vector3(i * 10, 0, i % 2) });
        }
        var s2 = new Spline2D(p2);
        var s3 = new Spline3D(p3);
        Near(new Vector3(0, 0, 0), s2.Evaluate(0));
        Near(new Vector3(15, 0.5f, 0), s2.Evaluate(0.5f)); // interval 1, local t 0.5
        Near(new Vector3(30, 1, 0), s2.Evaluate(1)); // the last point, not past it
        Near(new Vector3(30, 0, 1), s3.Evaluate(1));
        int interval;
        Assert.Equal(0.5f, s3.EvaluateParameter(0.5f, out interval), 4);
        Assert.Equal(1, interval);
        Assert.Equal((float)System.Math.Sqrt(101), s2.Length(0, 1), 3); // one chord from (0,0) to (10,1)
    }

    [Fact]
    public void BitArraysKeepEachBitApart()
    {
        var b = new BitArray32(0);
        b[0] = true;
        b[31] = true;
        b[0] = false;
        Assert.Equal(int.MinValue, b.Data);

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
