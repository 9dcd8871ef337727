/*
 * Checks behaviour that spans several screens on a fresh profile. Fresh starts a GamePlayer in its
 * own temporary folder, waits for the lobby, then replays a fixed list of taps and calls before
 * the asserts read the shared singletons.
 */
using System;
using System.IO;
using Xunit;

// Where the jobs of several issues meet on a fresh profile, played by taps at the screen points that
// a person would use.
public class IntegrationTests
{
    static GamePlayer Fresh(params string[] commands)
    {
        var player = new GamePlayer(Path.Combine(Path.GetTempPath(), "integration-tests-" + Guid.NewGuid().ToString("N")));
        player.Start("Loader");
        player.Execute("wait 3");
        foreach (string command in commands) player.Execute(command);
        return player;
    }

    [Fact]
    public void TheFirstLevelsTutorialCoversThePictureUntilItsHintButtonIsTapped()
    {
        // Opens level 0 from its map point, starts it past the start dialog and taps the point
        // that the tutorial asks for.
        var player = Fresh("tap 200 280", "call LevelDialog.OnPlay", "wait 2", "call StartDialog.OnPlay", "wait 1", "tap 160 470", "wait 1");
        Assert.Equal("guitar", HogLevelTests.NextItem());

        // Two taps on the picture and one at the helper's top-bar point; the tutorial has moved to
        // its Booster step after them.
        foreach (string command in new[] { "tap 640 160", "tap 640 160", "tap 920 60" }) player.Execute(command);
        Assert.Equal(TutorialName.Booster, Profile.Data.Tutorial);
        // The next tap at the earlier point removes the guitar from the items shown.
        player.Execute("tap 160 470");
        player.Execute("wait 1");
        Assert.DoesNotContain(HogScene.Instance.UIItems, i => i != null && i.ID == "guitar");
    }

    [Fact]
    public void ADailyGiftIsTakenByATapAnywhereEvenOverAnotherGift()
    {
        var player = Fresh("tap 560 60", "wait 1");
        // The gift's resource is parsed from its icon's sprite name after the "Resource" prefix.
        var gift = (JourneyResourceName)int.Parse(BonusDialog.Instance.Panels[2].AwardIcon.sprite.name.Substring("Resource".Length));
        int before = Profile.Data.GetResourceAmount(gift);
        player.Execute("tap 400 360");
        player.Execute("wait 1");
        // The second tap over another gift must not give a second one: the amount rises by exactly
        // one.
        player.Execute("tap 760 360");
        Assert.Equal(before + 1, Profile.Data.GetResourceAmount(gift));
    }
}
