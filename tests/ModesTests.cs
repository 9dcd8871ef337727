/*
 * Drives the other game modes and the challenges through a GamePlayer with text commands such as
 * tap, drag, wait, call and show, then checks the game's singletons and the profile. Lobby starts
 * the game once to edit Profile.Data and quits so the game saves it. It then starts a second run
 * on the same save folder, so each test begins from that saved profile. Play adds LobbyTests.Play
 * to open a level, TapItem and Drag turn world or UI positions into screen points, and AssertWon
 * waits for the result dialog and checks its score and the level's stars.
 */
using System;
using System.IO;
using System.Linq;
using StubEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The other game modes and the challenges through the player, on a played profile: each mode's level
// from LevelDialog.OnPlay to its result, the rules they rest on, and a challenge's stages from its
// button in the lobby to its win or loss. Points come from the game's own cameras and rectangles.
public class ModesTests
{
    /// <summary>A played profile, saved by the game on quitting: every level open, the tutorial done, the stars and challenge state given.</summary>
    static GamePlayer Lobby(int stars = 0, ChallengeState challenges = ChallengeState.Locked)
    {
        // Each call gets its own folder under the temp directory, so no test reads another test's
        // save.
        string save = Path.Combine(Path.GetTempPath(), "modes-tests-" + Guid.NewGuid().ToString("N"));
        var first = new GamePlayer(save);
        first.Start("Loader");
        // The wait runs the Loader scene forward before Profile.Data is edited, so the edits land
        // on the profile this first run loaded.
        first.Execute("wait 3");
        foreach (LevelData level in Profile.Data.Levels) level.Unlocked = true;
        foreach (ChallengeData challenge in Profile.Data.Challenges) challenge.State = challenges;
        Profile.Data.SetResourceAmount(JourneyResourceName.Star, stars);
        Profile.Data.Tutorial = TutorialName.Completed;
        // Quitting writes the edited profile to the save, and the second GamePlayer on the same
        // path starts from it.
        Host.Quit();

        var player = new GamePlayer(save);
        player.Start("Loader");
        player.Execute("wait 3");
        return player;
    }

    static GamePlayer Play(int level)
    {
        var player = Lobby();
        LobbyTests.Play(player, level);
        return player;
    }

    static string At(Vector3 point)
    {
        // Rounds to whole pixels with invariant culture, so (412.6, 300.2) becomes "413 300" on
        // any machine's number format.
        return FormattableString.Invariant($"{point.x:0} {point.y:0}");
    }

    static void Tap(GamePlayer player, Component target)
    {
        player.Execute("tap " + At(target.transform.position));
    }

    /// <summary>Taps an item where its world's camera shows it, first dragging the picture when the item is out of view.</summary>
    static void TapItem(GamePlayer player, HogWorld world, string id)
    {
        Camera camera = world.CameraWorld;
        // The camera's viewport in screen pixels: x and width come from the normalized
        // camera.rect, and the full screen height is used, so only the horizontal position decides
        // whether the item is in view.
        var view = new Rect(camera.rect.x * Screen.width, 0, camera.rect.width * Screen.width, Screen.height);
        Vector3 point = camera.WorldToScreenPoint(world.GetItem(id).Position);
        if (!view.Contains(point))
            player.Execute(FormattableString.Invariant($"drag {view.center.x} 360 {2 * view.center.x - point.x} 360"));
        // The screen point is computed again after any drag, because the camera has moved.
        player.Execute("tap " + At(camera.WorldToScreenPoint(world.GetItem(id).Position)));
    }

    static void FindAll(GamePlayer player)
    {
        // Taps exactly TotalItems times, each time taking the first UI entry that is not null.
        for (int found = HogScene.Instance.TotalItems; found > 0; found--)
            TapItem(player, HogScene.Instance.World, HogScene.Instance.UIItems.First(i => i != null).ID);
    }

    static void AssertWon(GamePlayer player, int level)
    {
        player.Execute("wait 3");
        // The dialog is read before OnSkip, so its TotalScore can be compared with the ScoreValue
        // line on the next screen.
        GameDialog game = LocationAPI.Instance.GameDialog;
        player.Execute("call ResultDialog.OnSkip");
        Assert.Contains("ScoreValue: " + Utils.ScoreToString(game.TotalScore), player.Execute("show"));
        // A win must leave 1 to 3 stars on that level's profile entry.
        Assert.InRange(Profile.Data.Levels[level].Stars, 1, 3);
    }

    [Fact]
    public void EachDifferenceIsFoundInThePictureThatShowsIt()
    {
        var player = Play(3);
        var scene = HogScene.Instance;
        var differences = scene.UIItems.ToList();
        // The first difference's ID is tapped in the picture that does not hold it, which must
        // count as exactly one miss.
        HogWorld other = differences[0].World == scene.World ? scene.World2 : scene.World;
        TapItem(player, other, differences[0].ID);
        Assert.Equal(1, GameDifferencesDialog.Instance.MissclickCount);

        foreach (ItemWorldPair difference in differences) TapItem(player, difference.World, difference.ID);
        // Expected score: 1500 × 6 = 9000, with the earlier miss included.
        Assert.Equal(1500 * (1 + 2 + 3), GameDifferencesDialog.Instance.Score);
        AssertWon(player, 3);
    }

    static void Drag(GamePlayer player, GameMozaicCard piece, Vector3 to)
    {
        // Drags from the piece's current RectTransform position. The half-second wait lets the
        // drop finish before positions are read.
        player.Execute("drag " + At(piece.RT.position) + " " + At(to));
        player.Execute("wait 0.5");
    }

    [Fact]
    public void PiecesDraggedToTheirPlacesCompleteTheMosaic()
    {
        var player = Play(4);
        player.Execute("wait 2");
        var game = GameMozaicDialog.Instance;
        // Nine pieces remain before any move.
        Assert.Contains("RemainingValue: 9", player.Execute("show"));
        foreach (GameMozaicCard piece in game.Cards.Where(c => !c.IsPlaced))
            Drag(player, piece, game.Cards.Single(c => c.CurrentIndex == piece.Index).RT.position);
        Assert.Equal(0, game.MissclickCount);
        AssertWon(player, 4);
    }

    [Fact]
    public void AMisplacedPieceGoesBackOrSwapsAndIsAMiss()
    {
        var player = Play(4);
        player.Execute("wait 2");
        var game = GameMozaicDialog.Instance;
        GameMozaicCard piece = game.Cards[0];
        Vector3 slot = piece.RT.position;
        // A drop at (100, 650), which does not land on a slot, must send the piece back to its
        // slot and count one miss.
        Drag(player, piece, new Vector3(100, 650));
        Assert.Equal(slot, piece.RT.position);
        Assert.Equal(1, game.MissclickCount);

        // The chosen card is not in the piece's slot and does not belong in the piece's current
        // slot, so swapping the two places neither of them and counts as a miss.
        GameMozaicCard other = game.Cards.First(c => c != piece && c.CurrentIndex != piece.Index && c.Index != piece.CurrentIndex);
        Vector3 otherSlot = other.RT.position;
        int at = piece.CurrentIndex, otherAt = other.CurrentIndex;
        Drag(player, piece, otherSlot);
        // The swap exchanges both positions and both CurrentIndex values, and the remaining count
        // stays at 9.
        Assert.Equal((otherSlot, slot), (piece.RT.position, other.RT.position));
        Assert.Equal((otherAt, at), (piece.CurrentIndex, other.CurrentIndex));
        Assert.Equal(2, game.MissclickCount);
        Assert.Contains("RemainingValue: 9", player.Execute("show"));
    }

    [Fact]
    public void MatchingEveryPairOfCardsWinsTheLevel()
    {
        var player = Play(6);
        var cards = GameCardsDialog.Instance.Cards;
        // Remaining counts pairs: 4 at the start, and 3 after one pair is found.
        Assert.Contains("Remaining: 4", player.Execute("show"));
        foreach (GameCardsCard card in cards.Where(c => c.Interactable))
        {
            Tap(player, card);
            // A card's partner is the other card with the same Index.
            Tap(player, cards.First(c => c != card && c.Index == card.Index));
            player.Execute("wait 0.5");
        }
        Assert.Equal(0, GameCardsDialog.Instance.MissclickCount);
        AssertWon(player, 6);
    }

    [Fact]
    public void TappingTheCardCompassLeavesTheDragThresholdAsItWas()
    {
        var player = Play(6);
        int threshold = EventSystem.current.pixelDragThreshold;
        // Calling the second UICooldownButton must bring up the compass card.
        player.Execute("call UICooldownButton[1].OnClick");
        UICompassCard compass = GameCardsDialog.Instance.Compass;
        Assert.True(compass.gameObject.activeSelf);
        Tap(player, compass);
        // The drag threshold read before the tap must be unchanged afterwards.
        Assert.Equal(threshold, EventSystem.current.pixelDragThreshold);
    }

    [Fact]
    public void TwoDifferentCardsTurnBackAndAPairStaysFound()
    {
        var player = Play(6);
        var cards = GameCardsDialog.Instance.Cards;
        // card and pair share an Index, and wrong has a different one.
        GameCardsCard card = cards[0], wrong = cards.First(c => c.Index != card.Index), pair = cards.First(c => c != card && c.Index == card.Index);
        Tap(player, card);
        Tap(player, wrong);
        player.Execute("wait 1");
        // After a second, both mismatched cards show their backs and can be tapped again, and the
        // mismatch counts one miss.
        Assert.True(card.BackPanel.activeSelf && wrong.BackPanel.activeSelf && card.Interactable && wrong.Interactable);
        Assert.Equal(1, GameCardsDialog.Instance.MissclickCount);

        Tap(player, card);
        Tap(player, pair);
        player.Execute("wait 1");
        // Tapping a card that has already been found must change nothing: the count stays at 3 and
        // no miss is added.
        Tap(player, card);
        player.Execute("wait 1");
        string screen = player.Execute("show");
        Assert.Contains("Remaining: 3", screen);
        // The show output lists each card by name with its front sprite, so both cards of the pair
        // must show the same face.
        Assert.Contains($"{card.name}: <{card.Front.sprite.name}>", screen);
        Assert.Contains($"{pair.name}: <{card.Front.sprite.name}>", screen);
        Assert.Equal(1, GameCardsDialog.Instance.MissclickCount);
    }

    [Fact]
    public void PairsPickedTogetherWinTheLevelAndAWrongHalfIsAMiss()
    {
        var player = Play(5);
        HogWorld world = HogScene.Instance.World;
        var pairs = HogScene.Instance.UIItems.ToList();
        // Two items that are not halves of one pair count one miss, and the first item stays
        // tappable.
        TapItem(player, world, pairs[0].ID);
        TapItem(player, world, pairs[1].ID);
        Assert.Equal(1, GameHogDialog.Instance.MissclickCount);
        Assert.True(world.GetItem(pairs[0].ID).EnableCollision);

        foreach (ItemWorldPair pair in pairs)
        {
            // Each pair is found by tapping its ID and then its SecondID.
            TapItem(player, world, pair.ID);
            TapItem(player, world, pair.SecondID);
        }
        // Expected score: 1000 × 6 = 6000.
        Assert.Equal(1000 * (1 + 2 + 3), GameHogDialog.Instance.Score);
        AssertWon(player, 5);
    }

    [Fact]
    public void AChallengeOpenedWithStarsPlaysItsStagesAndGivesItsReward()
    {
        // Five stars, with every challenge Locked by default.
        var player = Lobby(5);
        ChallengeConfig config = DataBase.MetagameConfig.Challenges[0];
        player.Execute("call UIChallengeButton[0].OnClick");
        player.Execute("wait 3");
        // The first click unlocks the challenge and spends StarsToUnlock of the five stars.
        Assert.Equal((ChallengeState.Unlocked, 5 - config.StarsToUnlock), (Profile.Data.Challenges[0].State, Profile.Stars));

        player.Execute("call UIChallengeButton[0].OnClick");
        player.Execute("call ChallengeDialog.OnPlay");
        for (int stage = 0; stage < config.Challenges.Length; stage++)
        {
            player.Execute("wait 5");
            // Each stage loads a location whose HogScene name must equal that stage's LocationID.
            Assert.Equal(config.Challenges[stage].LocationID, HogScene.Instance.name);
            player.Execute("call StartDialog.OnPlay");
            player.Execute("wait 1");
            FindAll(player);
            player.Execute("wait 3");
        }
        Assert.Contains("ChallengeWinDialog\n  Title: Congratulations!", player.Execute("show"));
        // The reward stays pending in GiveReward until the win dialog is closed.
        Assert.Equal(ChallengeState.GiveReward, Profile.Data.Challenges[0].State);

        int gems = Profile.Data.GetResourceAmount(JourneyResourceName.Gem);
        player.Execute("call ChallengeWinDialog.OnClose");
        player.Execute("wait 5");
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        // Closing the win dialog returns to the lobby, marks the challenge Completed and expects 5
        // lives.
        Assert.Equal((ChallengeState.Completed, 5), (Profile.Data.Challenges[0].State, Profile.Lives));
        JourneyAwardConfig award = DataBase.MetagameConfig.AwardConfig;
        Assert.InRange(Profile.Data.GetResourceAmount(JourneyResourceName.Gem) - gems, award.ChallengeGemsMin, award.ChallengeGemsMax);
    }

    [Fact]
    public void ChallengeStagesRunInTurnOnOneClock()
    {
        var player = Lobby(0, ChallengeState.Unlocked);
        ChallengeConfig config = DataBase.MetagameConfig.Challenges[1];
        // TotalTime is changed on the shared config before the challenge starts, giving a
        // 20-second clock.
        config.TotalTime = 20;
        player.Execute("call UIChallengeButton[1].OnClick");
        player.Execute("call ChallengeDialog.OnPlay");
        player.Execute("wait 5");
        // Assert.Same checks that the level config in use is the very instance GetChallengeLevel
        // returns for the stage's ChallengeID.
        Assert.Same(DataBase.MetagameConfig.GetChallengeLevel(config.Challenges[0].ChallengeID), GameOptions.LevelBaseConfig);
        player.Execute("call StartDialog.OnPlay");
        player.Execute("wait 8");
        FindAll(player);
        player.Execute("wait 3");
        float left = GameOptions.RemainingTime;
        // After the first stage, 10 to 12 of the 20 seconds must be left. The progress dialog
        // shows that time formatted by Utils.TimeToStringMS.
        Assert.InRange(left, 10, 12);
        Assert.Contains("ChallengeProgressDialog\n  Timer: " + Utils.TimeToStringMS(left), player.Execute("show"));

        player.Execute("wait 5");
        Assert.Same(DataBase.MetagameConfig.GetChallengeLevel(config.Challenges[1].ChallengeID), GameOptions.LevelBaseConfig);
        Assert.Equal(config.Challenges[1].LocationID, HogScene.Instance.name);
        player.Execute("call StartDialog.OnPlay");
        // The second stage runs on the time left over, not on a fresh 20 seconds: one second
        // before it runs out no loss is shown, and two seconds later the LooseDialog is visible.
        player.Execute(FormattableString.Invariant($"wait {left - 1}"));
        Assert.False(LooseDialog.Instance.IsVisible);
        player.Execute("wait 2");
        Assert.True(LooseDialog.Instance.IsVisible);
    }

    /// <summary>A stage that runs out of the challenge's time, and the extra time turned down.</summary>
    static void Lose(GamePlayer player)
    {
        player.Execute("wait 5");
        player.Execute("call StartDialog.OnPlay");
        player.Execute("wait 4");
        player.Execute("call LooseDialog.OnClose");
        player.Execute("wait 1");
        Assert.Contains("ChallengeLooseDialog\n  Title: Challenge failed", player.Execute("show"));
    }

    [Fact]
    public void ALostChallengeReplaysFromItsFirstStageOrGoesBackToTheLobby()
    {
        var player = Lobby(0, ChallengeState.Unlocked);
        // Three seconds for the whole challenge, so Lose runs the clock out.
        DataBase.MetagameConfig.Challenges[0].TotalTime = 3;
        player.Execute("call UIChallengeButton[0].OnClick");
        player.Execute("call ChallengeDialog.OnPlay");
        Lose(player);
        player.Execute("call ChallengeLooseDialog.OnReplay");
        player.Execute("wait 1");
        // Replay restarts at stage 0 with the full 3 seconds and one life fewer, 4.
        Assert.Equal((SceneName.Challenge, 0, 3f, 4), (Host.ActiveScene, GameOptions.ChallengeStage, GameOptions.RemainingTime, Profile.Lives));

        Lose(player);
        player.Execute("call ChallengeLooseDialog.OnClose");
        player.Execute("wait 3");
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        // Closing after the second loss returns to the lobby, leaves the challenge Unlocked and
        // brings lives down to 3.
        Assert.Equal((ChallengeState.Unlocked, 3), (Profile.Data.Challenges[0].State, Profile.Lives));
    }
}
