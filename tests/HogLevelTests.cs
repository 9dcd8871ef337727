/*
 * Drives the first hidden-object level end to end through a GamePlayer session in a fresh
 * temporary save folder, then asserts on the static singletons that the session updates (HogScene,
 * GameHogDialog, Profile, DataBase). Lobby boots the loader into the lobby. Play shortens or sets
 * the level's clock, enters the level through LobbyTests.Play and steps past the tutorial.
 * NextItem and Find turn the item the level asks for into a tap at its image's centre. The helpers
 * are internal so that LobbyTests and IntegrationTests reuse them, and every assertion reads
 * shared state, so the order of Execute calls in each test matters.
 */
using System;
using System.IO;
using System.Linq;
using StubEngine;
using Xunit;

// The hidden-object level through the player, started from the lobby: found items, misses, the
// score, the boosters' rules and both ends. Items are tapped at their screen points, taken from the
// location's layout file.
public class HogLevelTests
{
    /// <summary>
    /// Loaded once for the class from the data folder; Find falls back to it, so it has to be the
    /// first level's layout for the default taps to land on items.
    /// </summary>
    static readonly PhotoshopHog Location1 = XML.LoadFromFile<PhotoshopHog>(Path.Combine(Host.DataFolder, "Locations", "Location1.xml"));
    /// <summary>
    /// A screen point the tests use as a miss, so it must not fall on any item of Location1.
    /// </summary>
    const string Empty = "tap 640 200";

    static GamePlayer Lobby()
    {
        // A new GUID folder per player gives every test its own save, so one test's profile cannot
        // carry into another.
        var player = new GamePlayer(Path.Combine(Path.GetTempPath(), "hog-tests-" + Guid.NewGuid().ToString("N")));
        player.Start("Loader");
        player.Execute("wait 3");
        return player;
    }

    /// <summary>The first level (Words on Location1), from its button in the lobby to the first frames of play.</summary>
    static GamePlayer Play(float time = 120)
    {
        var player = Lobby();
        // The level's time is written into the shared config before the level starts, which is how
        // Play(3) gives the time-out test a three-second clock.
        DataBase.MetagameConfig.Levels[0].Time = time;
        LobbyTests.Play(player, 0);
        // Past the first level's tutorial, whose steps stop the clock (LobbyTests plays them).
        Profile.Data.Tutorial = TutorialName.Completed;
        player.Execute("call TutorialDialog.OnNext");
        return player;
    }

    /// <summary>Taps the item at the centre of its image in the location's layout (the first level's, Location1, unless given).</summary>
    internal static void Find(GamePlayer player, string id, PhotoshopHog location = null)
    {
        location = location ?? Location1;
        // Single throws unless exactly one group carries the ID, and the group's first layer is
        // taken as the item's image.
        PhotoshopHog.Layer image = location.Groups.Single(g => g.Name == id).Layers[0];
        // Layout Y counts down from the top while screen Y counts up from the bottom, so it is
        // flipped: a 720-high location with an image at Y 100 and height 40 is tapped at y = 720 -
        // 100 - 20 = 600. Invariant formatting keeps a decimal comma out of the command.
        player.Execute(FormattableString.Invariant($"tap {image.X + image.Width / 2} {location.Height - image.Y - image.Height / 2}"));
    }

    internal static string NextItem(int slot = 0)
    {
        // UIItems holds nulls for empty slots; the slot index counts only filled ones, so
        // NextItem(1) is the second item shown, and ElementAt throws if fewer are shown.
        return HogScene.Instance.UIItems.Where(i => i != null).ElementAt(slot).ID;
    }

    [Fact]
    public void FindingEveryItemWinsTheLevelAndOpensTheNext()
    {
        var player = Play();
        Assert.Equal("guitar", NextItem());
        Assert.Contains("Caption: Guitar", player.Execute("show"));
        // NextItem is re-read on every pass, because each find removes the first shown item and
        // the next one moves up.
        for (int found = 0; found < HogScene.Instance.TotalItems; found++)
            Find(player, NextItem());
        // The wait lets the level finish before its found image and results are checked.
        player.Execute("wait 3");
        Assert.False(HogScene.Instance.World.GetItem("guitar").GetLayer(PhotoshopHog.LayerType.Image).activeSelf);

        var game = GameHogDialog.Instance;
        Assert.Equal(0, game.MissclickCount);
        // Five finds in a row, none after a miss, score 1500 times a multiplier of 1 through 5, so
        // 1500 * 15 = 22500.
        Assert.Equal(1500 * (1 + 2 + 3 + 4 + 5), game.Score);
        int timeBonus = DataBase.MetagameConfig.GetBonus(120 - game.GameTime);
        // The bonus is recomputed from GameTime after the level, so one point of rounding either
        // way is allowed.
        Assert.InRange(game.TotalScore - game.Score, timeBonus - 1, timeBonus + 1);
        player.Execute("call ResultDialog.OnSkip");
        Assert.Contains("ScoreValue: " + Utils.ScoreToString(game.TotalScore), player.Execute("show"));
        Assert.Equal(3, Profile.Data.Levels[0].Stars);
        // The win pays one coin per thousand points, integer-divided, on top of the 500 coins that
        // the fresh profile holds in this test.
        Assert.Equal(500 + game.TotalScore / 1000, Profile.Coins);

        player.Execute("call ResultDialog.OnOK");
        player.Execute("wait 3");
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        Assert.True(Profile.Data.Levels[1].Unlocked);
        // The lobby listing the next level's button confirms the return to the map; the x may be
        // negative when the button is scrolled off-screen.
        Assert.Matches("button Level1/Button at -?[0-9]+ [0-9]+\n", player.Execute("show"));
    }

    [Fact]
    public void RunningOutOfTimeOffersExtraTimeThenAReplay()
    {
        var player = Play(3);
        player.Execute("wait 3");
        Assert.Contains("LooseDialog\n  Title: Out of time", player.Execute("show"));

        // OnUse spends the single ExtraTime, and the clock restarts at 15 seconds.
        player.Execute("call LooseDialog.OnUse");
        player.Execute("wait 1");
        Assert.False(LooseDialog.Instance.IsVisible);
        Assert.Equal(0, Profile.Data.GetResourceAmount(JourneyResourceName.ExtraTime));
        Assert.Contains("Timer: 0:15", player.Execute("show"));
        player.Execute("wait 15");

        // Once the extra time has lapsed, closing the lose dialog leads to the replay dialog, and
        // the failed level has cost a life, leaving 4.
        player.Execute("call LooseDialog.OnClose");
        player.Execute("wait 1");
        Assert.Contains("ReplayDialog\n  Title: Level 1\n  LevelFailed: Level failed", player.Execute("show"));
        Assert.Equal(4, Profile.Lives);
        player.Execute("call ReplayDialog.OnClose");
        player.Execute("wait 2");
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
    }

    [Fact]
    public void MissingQuicklyBlocksTheWorldUntilTheBanEnds()
    {
        var player = Play();
        // MissBlockCount misses in quick succession each spawn one particle effect and raise the
        // block.
        for (int i = 0; i < Globals.MissBlockCount; i++) player.Execute(Empty);
        Assert.Equal(Globals.MissBlockCount, GameHogDialog.Instance.GetComponentsInChildren<AutodestroyParticleSystemComponent>().Length);
        Assert.Contains("BlockDialog\n  Caption: Continue (5)", player.Execute("show"));
        // While the block is up, a tap on a real item scores nothing.
        Find(player, "guitar");
        Assert.Equal(0, GameHogDialog.Instance.Score);

        // A tenth of a second past the ban, the block has lifted and the same find scores 1500.
        player.Execute("wait " + (Globals.MissBlockBan + 0.1f));
        Assert.False(BlockDialog.Instance.IsVisible);
        Find(player, "guitar");
        Assert.Equal(1500, GameHogDialog.Instance.Score);
    }

    [Fact]
    public void MissesCountTowardTheBlockOnlyWithinItsTimerAndAFindClearsThem()
    {
        var player = Play();
        // One miss short of the block, then a wait longer than MissBlockTimer drops those misses
        // out of the window, so the next miss alone cannot block.
        for (int i = 1; i < Globals.MissBlockCount; i++) player.Execute(Empty);
        player.Execute("wait " + (Globals.MissBlockTimer + 0.5f));
        player.Execute(Empty);
        Assert.False(BlockDialog.Instance.IsVisible);

        // Starting at 2 because one miss is already counted; the find then clears them. In all
        // (MissBlockCount - 1) + 1 + (MissBlockCount - 2) + 1 = 2 * MissBlockCount - 1 misses are
        // counted.
        for (int i = 2; i < Globals.MissBlockCount; i++) player.Execute(Empty);
        Find(player, NextItem());
        player.Execute(Empty);
        Assert.False(BlockDialog.Instance.IsVisible);
        Assert.Equal(2 * Globals.MissBlockCount - 1, GameHogDialog.Instance.MissclickCount);
    }

    [Fact]
    public void FindsInsideTheBonusWindowRaiseTheMultiplierAndAMissOrTheWindowsEndResetsIt()
    {
        var player = Play();
        Find(player, NextItem());
        // A second find inside the window scores double, 1500 + 3000.
        Find(player, NextItem());
        Assert.Equal(1500 + 3000, GameHogDialog.Instance.Score);

        // The miss resets the multiplier, so the following find is worth the base 1500 again.
        player.Execute(Empty);
        Find(player, NextItem());
        Assert.Equal(4500 + 1500, GameHogDialog.Instance.Score);

        // Waiting past the first cooldown step closes the bonus window, so this find is again
        // worth 1500.
        player.Execute("wait " + (HogRules.BonusCooldown[0] + 0.5f));
        Find(player, NextItem());
        Assert.Equal(6000 + 1500, GameHogDialog.Instance.Score);
    }

    [Fact]
    public void TheBackKeyWhileThePauseDialogOpensLeavesTheLevelTakingTaps()
    {
        var player = Play();
        // The pause button's point: Escape right after the tap, while the dialog is still opening,
        // must close it, and the level must still open it on the next tap.
        player.Execute("tap 1220 680");
        player.Execute("key Escape");
        player.Execute("wait 2");
        Assert.False(PauseDialog.Instance.IsVisible);
        player.Execute("tap 1220 680");
        player.Execute("wait 1");
        Assert.True(PauseDialog.Instance.IsVisible);
    }

    [Fact]
    public void BoostersAreSpentAndWidenTheBonusRules()
    {
        Lobby();
        // Only the lobby's loaded config is needed, since HogRules.Initialize is called directly
        // without entering a level.
        HogRules.Initialize();
        Assert.Equal(DataBase.MetagameConfig.BonusCooldown.Length, HogRules.MaxBonus);
        Assert.Equal(DataBase.MetagameConfig.BonusCooldown, HogRules.BonusCooldown);

        // UsedResources is static and shared across tests, so the test clears it when done.
        GameOptions.UsedResources[(int)JourneyResourceName.MaxMultiplier] = true;
        GameOptions.UsedResources[(int)JourneyResourceName.Resistor] = true;
        int resistors = Profile.Data.GetResourceAmount(JourneyResourceName.Resistor);
        HogRules.Initialize();
        // MaxMultiplier adds one bonus step, Resistor adds 1 to each cooldown, and Initialize
        // spends one Resistor from the profile.
        Assert.Equal(DataBase.MetagameConfig.BonusCooldown.Length + 1, HogRules.MaxBonus);
        Assert.Equal(DataBase.MetagameConfig.BonusCooldown.Select(c => c + 1), HogRules.BonusCooldown);
        Assert.Equal(resistors - 1, Profile.Data.GetResourceAmount(JourneyResourceName.Resistor));
        GameOptions.ResetUsedResources();
    }
}
