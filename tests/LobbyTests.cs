/*
 * Tests the lobby through a GamePlayer, on either a fresh profile or one prepared by a first run.
 * Lobby starts a first session, lets a callback edit Profile.Data, saves it, and then starts a
 * second session on the same folder. Reached builds that callback so that every level up to a
 * given one is unlocked, with stars on the earlier ones. Play and Win drive a level from its lobby
 * button, with Win tapping every item through the HogLevelTests helpers. ScreenX projects objects
 * to screen x so that marker and button positions can be compared.
 */
using System;
using System.IO;
using System.Linq;
using StubEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The lobby's jobs through the player: the map, the level dialog and its boosters, upgrades,
// options, coming soon, the journey award and the top bar's counters, the back key, the rate
// prompt and the tutorials, on a fresh profile or on a played one saved through Profile.
public class LobbyTests
{
    /// <summary>The lobby of a fresh profile, or of one that a first run prepared and saved.</summary>
    static GamePlayer Lobby(Action<ProfileData> played = null, float wait = 3)
    {
        // One folder is used for both runs, so the second GamePlayer loads what the first one
        // saved.
        string save = Path.Combine(Path.GetTempPath(), "lobby-tests-" + Guid.NewGuid().ToString("N"));
        var player = new GamePlayer(save);
        player.Start("Loader");
        player.Execute("wait 3");
        if (played == null) return player;
        played(Profile.Data);
        Profile.Save();
        player = new GamePlayer(save);
        player.Start("Loader");
        // The wait is a parameter so that a test can stop before a timed event, such as the safe
        // opening about a second after the lobby shows.
        player.Execute("wait " + wait);
        return player;
    }

    /// <summary>Each level below level won with 1 to 3 stars, level reached; the tutorials at the given step.</summary>
    static Action<ProfileData> Reached(int level, TutorialName tutorial = TutorialName.Completed, Action<ProfileData> more = null)
    {
        return data =>
        {
            // The loop includes the level itself so that it is unlocked. Stars cycle 1, 2, 3 below
            // it: for Reached(3), levels 0 to 2 get 1, 2 and 3 stars and level 3 gets 0.
            for (int i = 0; i <= level; i++)
            {
                data.Levels[i].Unlocked = true;
                data.Levels[i].Stars = i < level ? 1 + i % 3 : 0;
            }
            data.Level = level;
            data.Tutorial = tutorial;
            // The safe hint is marked as seen by default; a test that wants it sets it back
            // through more, which runs last.
            data.TutorialSafe = true;
            if (more != null) more(data);
        };
    }

    /// <summary>From the level's button in the lobby to the first second of play.</summary>
    internal static void Play(GamePlayer player, int level)
    {
        player.Execute("call UILevelButton[" + level + "].OnClick");
        player.Execute("call LevelDialog.OnPlay");
        player.Execute("wait 2");
        player.Execute("call StartDialog.OnPlay");
        player.Execute("wait 1");
    }

    /// <summary>Plays the level and taps each item that it asks for, at its place in the location's layout.</summary>
    static void Win(GamePlayer player, int level)
    {
        Play(player, level);
        // The layout file is named by the level's LocationID, so levels on other locations are
        // tapped correctly.
        var location = XML.LoadFromFile<PhotoshopHog>(Path.Combine(Host.DataFolder, "Locations", DataBase.MetagameConfig.Levels[level].LocationID + ".xml"));
        // Loops until no slot is filled; each Find removes the item it taps.
        while (HogScene.Instance.UIItems.Any(i => i != null))
            HogLevelTests.Find(player, HogLevelTests.NextItem(), location);
        player.Execute("wait 3");
        // Skips the result animation, then OK returns to the lobby.
        player.Execute("call ResultDialog.OnSkip");
        player.Execute("call ResultDialog.OnOK");
    }

    static float ScreenX(Component c)
    {
        // Projects the world position through the main camera, so marker and buttons can be
        // compared in pixels.
        return Camera.main.WorldToScreenPoint(c.transform.position).x;
    }

    [Fact]
    public void TheMapShowsEachLevelsStarsAndLockAndScrollsTheCloudsAndBackToThePlayer()
    {
        var player = Lobby(Reached(7));
        LobbyDialog lobby = LobbyDialog.Instance;
        // With Reached(7), level 1 has 1 + 1 % 3 = 2 stars, level 7 is the open current level and
        // level 8 is locked.
        UILevelButton won = lobby.LevelButtons[1], current = lobby.LevelButtons[7], locked = lobby.LevelButtons[8];
        Assert.Equal(new[] { won.Star, won.Star, won.DisabledStar }, won.Stars.Select(s => s.sprite));
        Assert.False(current.Lock.activeSelf);
        Assert.True(locked.Lock.activeSelf);
        Assert.Equal(Screen.width / 2f, ScreenX(lobby.PlayerMarker), 0);
        Assert.Equal(ScreenX(current), ScreenX(lobby.PlayerMarker), 0);

        // Dragging right to left scrolls the map and carries the marker off the left edge.
        player.Execute("drag 1100 300 200 300");
        Assert.True(ScreenX(lobby.PlayerMarker) < 0);
        // The clouds move by parallax times the scroll fraction times the content width. Two
        // images alternate every CloudsDelta: with delta 1000 and move 2300, index 2 puts
        // Clouds[0] at -300 and Clouds[1] at 700.
        float move = lobby.CloudsParalax * lobby.Scroll.horizontalNormalizedPosition * lobby.Scroll.content.sizeDelta.x;
        int index = (int)(move / lobby.CloudsDelta);
        Assert.Equal(lobby.CloudsDelta * index - move, lobby.Clouds[index % 2].anchoredPosition.x, 1);
        Assert.Equal(lobby.CloudsDelta * (index + 1) - move, lobby.Clouds[1 - index % 2].anchoredPosition.x, 1);

        // OnPlayer scrolls the map back until the marker is centred again.
        player.Execute("call LobbyDialog.OnPlayer");
        player.Execute("wait 2");
        Assert.Equal(Screen.width / 2f, ScreenX(lobby.PlayerMarker), 0);
    }

    [Fact]
    public void ChallengeButtonsAskForStarsAndOpenWithThemClosingTheSafeHint()
    {
        // Four stars, and the safe hint not yet seen.
        var player = Lobby(Reached(3, more: d => { d.TutorialSafe = false; d.SetResourceAmount(JourneyResourceName.Star, 4); }));
        Assert.Contains("Tutorial_Safe", player.Execute("show"));
        // Showing the hint marks it as seen in the profile.
        Assert.True(Profile.Data.TutorialSafe);

        // Challenge 1 needs more stars than the four held.
        player.Execute("call UIChallengeButton[1].OnClick");
        Assert.Contains("Message: Not enough stars", player.Execute("show"));
        player.Execute("call MessageBoxDialog.OnOK");

        // Unlocking challenge 0 spends stars, leaving 1, and closes the safe hint.
        player.Execute("call UIChallengeButton[0].OnClick");
        player.Execute("wait 3");
        Assert.Equal(ChallengeState.Unlocked, Profile.Data.Challenges[0].State);
        Assert.Equal(1, Profile.Stars);
        string screen = player.Execute("show");
        Assert.Contains("StarsCount: 1", screen);
        Assert.DoesNotContain("Tutorial_Safe", screen);

        // Once unlocked, the button opens the challenge dialog instead of asking for stars.
        player.Execute("call UIChallengeButton[0].OnClick");
        Assert.Contains("ChallengeDialog\n  Title: Challenge", player.Execute("show"));
    }

    [Fact]
    public void AWonChallengesSafeOpensGivingTheJourneyAwardThatTheTopBarCounts()
    {
        var player = Lobby(Reached(3, more: d => d.Challenges[0].State = ChallengeState.GiveReward), 1);
        // The safe opens a second after the lobby shows; the award shows for its clip.
        Assert.Equal(ChallengeState.GiveReward, Profile.Data.Challenges[0].State);
        int gems = Profile.Gems;
        UIJourneyAward award = LobbyDialog.Instance.Award;
        // At 1.2 seconds the safe has just opened, so the award is showing at the challenge
        // button's position.
        player.Execute("wait 1.2");
        Assert.True(award.gameObject.activeSelf);
        Assert.Equal(LobbyDialog.Instance.ChallengeButtons[0].transform.position, award.transform.position);

        JourneyAwardConfig config = DataBase.MetagameConfig.AwardConfig;
        Assert.Equal(ChallengeState.Completed, Profile.Data.Challenges[0].State);
        // The challenge pays gems in the configured range, and the top bar shows the new total.
        Assert.InRange(Profile.Gems - gems, config.ChallengeGemsMin, config.ChallengeGemsMax);
        Assert.Contains("GemsCount: " + Profile.Gems, player.Execute("show"));
        // The award's booster icon is named "Resource" plus the booster's enum value, so it must
        // match one of the configured boosters.
        Assert.Contains(award.Res1.sprite.name, config.Boosters.Select(b => "Resource" + (int)b));
        player.Execute("wait 1");
        Assert.False(award.gameObject.activeSelf);
    }

    [Fact]
    public void WithNoLivesALevelOpensTheLifePanelCountingDownToTheNextLifeUntilItIsClosed()
    {
        // No lives, with 600 seconds until the next one.
        var player = Lobby(Reached(1, more: d => { d.SetResourceAmount(JourneyResourceName.Life, 0); d.NextLifeTimer = 600; }));
        player.Execute("tap 500 440");
        // A few seconds have passed since the save, so the timer shows 9:5x rather than 10:00.
        Assert.Matches("LivesTimer: 9:5[0-9]\n  button LifePanel/Close at 1200 660", player.Execute("show"));
        player.Execute("wait 60");
        Assert.Matches("LivesTimer: 8:5[0-9]", player.Execute("show"));
        // Closing the life panel also leaves the level dialog shut.
        player.Execute("tap 1200 660");
        Assert.False(TopDialog.Instance.GetPanel(TopDialog.PanelType.Life).IsVisible);
        Assert.False(LevelDialog.Instance.IsVisible);
    }

    [Fact]
    public void AGoldGiftLevelsFirstWinShowsItsBoxOverTheResultNamingWhatItGivesUntilItIsClosed()
    {
        var player = Lobby(Reached(2));
        int[] before = Profile.Data.JourneyResourceAmount.ToArray();
        Win(player, 2);
        player.Execute("wait 1");
        // Only resources after Star in the enum count as items; exactly two of them grew.
        var given = Enumerable.Range(0, before.Length).Where(i => i > (int)JourneyResourceName.Star && Profile.Data.JourneyResourceAmount[i] > before[i]).ToList();
        Assert.Equal(2, given.Count);
        string box = player.Execute("show");
        Assert.Contains("LootboxPanel\n  Award: <sprite=1> | <sprite=4>", box);
        // Each given item's localized title appears in the box, and no title is missing from the
        // localization.
        Assert.All(given, i => Assert.Contains(" " + JourneyResourceNameLocalization.GetTitle((JourneyResourceName)i), box));
        Assert.DoesNotContain("<not found>", box);

        int gems = Profile.Gems;
        // Taps on the box and elsewhere add no gems; only its Close button dismisses it.
        player.Execute("tap 640 360");
        player.Execute("tap 490 110");
        player.Execute("wait 1");
        Assert.Equal(gems, Profile.Gems);
        Assert.Contains("button LootboxPanel/Close at 1200 660", player.Execute("show"));
        player.Execute("tap 1200 660");
        player.Execute("wait 3");
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
    }

    [Fact]
    public void BackAsksToExitOnlyWhenNothingElseIsOpen()
    {
        // On a fresh profile Escape brings up no exit prompt.
        var player = Lobby();
        player.Execute("key Escape");
        Assert.False(MessageBoxDialog.Instance.IsVisible);

        player = Lobby(Reached(2));
        player.Execute("call UILevelButton[2].OnClick");
        // With the level dialog open, Escape closes that dialog instead of asking to exit.
        player.Execute("key Escape");
        player.Execute("wait 1");
        Assert.False(MessageBoxDialog.Instance.IsVisible);
        Assert.False(LevelDialog.Instance.IsVisible);

        // With nothing else open, the exit prompt shows.
        player.Execute("key Escape");
        Assert.Contains("Title: Exit", player.Execute("show"));
        // The stars are changed just before OK, to show that quitting writes the profile as XML
        // into PlayerPrefs.
        Profile.Data.Levels[2].Stars = 2;
        player.Execute("call MessageBoxDialog.OnOK");
        Assert.True(Host.QuitRequested);
        Assert.Contains("<Stars>2</Stars>", PlayerPrefs.GetString("ProfileData", ""));
    }

    [Fact]
    public void AWinMovesTheMarkerOnAndTheConfiguredLevelsWinAsksForARating()
    {
        var player = Lobby(Reached(8));
        Win(player, 8);
        player.Execute("wait 1");
        LobbyDialog lobby = LobbyDialog.Instance;
        Assert.Equal(9, Profile.Data.Level);
        // Right after the win the marker still stands on level 8 and moves to level 9 within the
        // next three seconds; this win asks for no rating.
        Assert.Equal(ScreenX(lobby.LevelButtons[8]), ScreenX(lobby.PlayerMarker), 0);
        player.Execute("wait 3");
        Assert.Equal(ScreenX(lobby.LevelButtons[9]), ScreenX(lobby.PlayerMarker), 0);
        Assert.False(MessageBoxDialog.Instance.IsVisible);

        // Winning level 9 is the one configured to ask for a rating; OK marks the profile as rated
        // and opens the store page.
        Win(player, 9);
        player.Execute("wait 1");
        Assert.Contains("Title: Rate us", player.Execute("show"));
        lobby = LobbyDialog.Instance;
        Assert.Equal(ScreenX(lobby.LevelButtons[10]), ScreenX(lobby.PlayerMarker), 0);
        player.Execute("call MessageBoxDialog.OnOK");
        Assert.True(Profile.Data.Rated);
        Assert.Contains("https://play.google.com/store/apps/details?id=com.example.hidden", Host.OpenedUrls);
    }

    [Fact]
    public void AFreshProfilesTutorialLeadsIntoTheFirstLevelAndMovesOnAsThePlayerDoesEachStep()
    {
        var player = Lobby();
        Assert.Contains("TutorialDialog\n  Message: Tap the first case on the map to begin.", player.Execute("show"));
        player.Execute("call UILevelButton[0].OnClick");
        Assert.Equal(TutorialName.FirstPlay, Profile.Data.Tutorial);
        Assert.True(LevelDialog.Instance.IsVisible);
        Assert.False(TutorialDialog.Instance.IsVisible);

        player.Execute("call LevelDialog.OnPlay");
        player.Execute("wait 2");
        player.Execute("call StartDialog.OnPlay");
        player.Execute("wait 1");
        Assert.Contains("Message: Welcome, detective!", player.Execute("show"));
        Assert.Equal("guitar", HogScene.Instance.UIItems[0].ID);
        player.Execute("call TutorialDialog.OnNext");
        player.Execute("call TutorialDialog.OnNext");
        Assert.Contains("Message: Stuck? Use a hint.", player.Execute("show"));
        // The output of the wait is joined to the screen text so the timer can be found in either;
        // after two seconds it still reads 2:00, so the tutorial step is holding the clock.
        Assert.Contains("Timer: 2:00", player.Execute("wait 2") + player.Execute("show"));

        int hints = Profile.Hints;
        // The first cooldown button is the hint: using it spends one and moves the tutorial to
        // Booster.
        player.Execute("call UICooldownButton[0].OnClick");
        Assert.Equal(TutorialName.Booster, Profile.Data.Tutorial);
        Assert.False(TutorialDialog.Instance.IsVisible);
        Assert.Equal(hints - 1, Profile.Hints);
    }

    [Fact]
    public void APlayedProfileIsTaughtTheDecoderOnItsLevelAndThenHasItThere()
    {
        // A profile at the decoder's level with the tutorial at the anagram step.
        var player = Lobby(Reached(Globals.DecoderLevel, TutorialName.AnagramAbout));
        Play(player, Globals.DecoderLevel);
        Assert.Contains("Message: In this scene the names are shuffled.", player.Execute("show"));
        UICooldownButton decoder = GameHogDialog.Instance.Layout.DecoderButton;
        // The decoder stays disabled until the tutorial reaches the step that explains it.
        Assert.False(decoder.Button.interactable);

        player.Execute("call TutorialDialog.OnNext");
        Assert.Contains("Message: Use the decoder to read a name.", player.Execute("show"));
        Assert.True(decoder.Button.interactable);
        int decoders = Profile.Data.GetResourceAmount(JourneyResourceName.Decoder);
        // The third cooldown button is the decoder; using it spends one and moves the tutorial on.
        player.Execute("call UICooldownButton[2].OnClick");
        Assert.Equal(TutorialName.LightAbout, Profile.Data.Tutorial);
        Assert.Equal(decoders - 1, Profile.Data.GetResourceAmount(JourneyResourceName.Decoder));
    }

    [Fact]
    public void TheLevelDialogTeachesBoostersThatAreChosenOrBoughtForTheirPriceAndSpentInTheLevel()
    {
        // No Resistor or MaxMultiplier in stock and 30 gems to buy them with.
        var player = Lobby(Reached(4, TutorialName.Booster, d =>
        {
            d.SetResourceAmount(JourneyResourceName.Resistor, 0);
            d.SetResourceAmount(JourneyResourceName.MaxMultiplier, 0);
            d.SetResourceAmount(JourneyResourceName.Gem, 30);
        }));
        player.Execute("call UILevelButton[2].OnClick");
        player.Execute("wait 1");
        Assert.Contains("TutorialDialog\n  Message: Boosters help you score more.", player.Execute("show"));
        player.Execute("call TutorialDialog.OnNext");
        Assert.Equal(TutorialName.Upgrade, Profile.Data.Tutorial);
        player.Execute("call LevelDialog.OnInfo");
        player.Execute("wait 1");
        Assert.Contains("AboutBoosterDialog\n  Title: Boosters\n  Title: Resistor", player.Execute("show"));
        player.Execute("call AboutBoosterDialog.OnClose");
        player.Execute("wait 1");
        Assert.False(AboutBoosterDialog.Instance.IsVisible);

        player.Execute("call UIBoosterButton[2].OnClick");
        // With no Resistor held, its button opens the resource panel offering 5 for 20 gems.
        player.Execute("call UIBoosterButton[0].OnClick");
        Assert.Contains("ResourcePanel\n  Title: Resistor\n  Description: Mistakes cost 1 less\n  Count: 5\n  Cost: <sprite=4>20", player.Execute("show"));
        // The purchase leaves 30 - 20 = 10 gems and 5 Resistors, and it checks the booster for the
        // level.
        player.Execute("call ResourcePanel.OnBuy");
        Assert.Equal(10, Profile.Gems);
        Assert.Equal(5, Profile.Data.GetResourceAmount(JourneyResourceName.Resistor));
        Assert.True(LevelDialog.Instance.Buttons[0].Check.gameObject.activeSelf);
        player.Execute("call UIBoosterButton[1].OnClick");
        // The purchase of MaxMultiplier does not go through: the shop opens instead and none are
        // added.
        player.Execute("call ResourcePanel.OnBuy");
        Assert.Contains("ShopPanel", player.Execute("show"));
        Assert.Equal(0, Profile.Data.GetResourceAmount(JourneyResourceName.MaxMultiplier));
        player.Execute("call ShopPanel.OnClose");

        player.Execute("call LevelDialog.OnPlay");
        player.Execute("wait 2");
        Assert.Equal(SceneName.Hog, Host.ActiveScene);
        player.Execute("call StartDialog.OnPlay");
        // Starting the level spends one of the chosen Resistors, 5 down to 4.
        Assert.Equal(4, Profile.Data.GetResourceAmount(JourneyResourceName.Resistor));
        Assert.Equal(0, Profile.Data.GetResourceAmount(JourneyResourceName.StartMultiplier));
    }

    [Fact]
    public void BoostersStayLockedBelowTheirLevel()
    {
        var player = Lobby(Reached(2));
        player.Execute("call UILevelButton[2].OnClick");
        player.Execute("call UIBoosterButton[0].OnClick");
        Assert.Contains("Message: Boosters open at level 5", player.Execute("show"));
        // The refused booster is not flagged as used for the level.
        Assert.False(GameOptions.UsedResources[(int)JourneyResourceName.Resistor]);
    }

    [Fact]
    public void UpgradesArePaidInCoinsUpToTheirMaximumAndTheTutorialLeadsToThem()
    {
        // 1700 coins pay for the upgrades bought below.
        var player = Lobby(Reached(5, TutorialName.Upgrade, d => d.SetResourceAmount(JourneyResourceName.Coin, 1700)));
        Assert.Contains("TutorialDialog\n  Message: Upgrade your tools with coins.", player.Execute("show"));
        player.Execute("call UIUpgradeButton.OnUpgrage");
        Assert.True(UpgradeDialog.Instance.IsVisible);
        Assert.False(TutorialDialog.Instance.IsVisible);
        Assert.Equal(TutorialName.Compass, Profile.Data.Tutorial);

        UIUpgradePanel panel = UpgradeDialog.Instance.Panels[0];
        UpgradeConfig config = DataBase.MetagameConfig.GetUpgradeConfig(panel.ResourceName);
        // Two purchases raise the first panel's upgrade to Upgrades.Length - 1, its maximum, so
        // the buy button gives way to the max badge; each step's own cost is deducted.
        player.Execute("call UIUpgradePanel[0].OnBuy");
        player.Execute("call UIUpgradePanel[0].OnBuy");
        Assert.Equal(config.Upgrades.Length - 1, Profile.Data.GetResourceUpgrade(panel.ResourceName));
        Assert.Equal(1700 - config.GetCost(1) - config.GetCost(2), Profile.Coins);
        Assert.False(panel.BuyButton.activeSelf);
        Assert.True(panel.MaxUpgrade.activeSelf);
        Assert.Contains("CoinsCount: " + Profile.Coins, player.Execute("show"));

        UIUpgradePanel next = UpgradeDialog.Instance.Panels[1];
        // With the coins that are left, the next panel's purchase opens the shop instead, and
        // neither the level nor the coins change.
        player.Execute("call UIUpgradePanel[1].OnBuy");
        Assert.Equal(0, Profile.Data.GetResourceUpgrade(next.ResourceName));
        Assert.Equal(1700 - config.GetCost(1) - config.GetCost(2), Profile.Coins);
        Assert.Contains("ShopPanel", player.Execute("show"));
    }

    [Fact]
    public void AHelpersUpgradedCooldownHoldsItOffAfterEachUse()
    {
        var player = Lobby(Reached(1, more: d => d.SetResourceUpgrade(JourneyResourceName.Compass, 2)));
        Play(player, 0);
        UICooldownButton compass = GameHogDialog.Instance.Layout.CompassButton;
        // At upgrade 2, the value in the compass's config is its cooldown in seconds.
        float cooldown = DataBase.MetagameConfig.GetUpgradeConfig(JourneyResourceName.Compass).GetValue(2);
        player.Execute("call UICooldownButton[1].OnClick");
        Assert.False(compass.Button.interactable);
        Assert.True(GameHogDialog.Instance.Compass.gameObject.activeSelf);
        int threshold = EventSystem.current.pixelDragThreshold;
        Vector3 at = GameHogDialog.Instance.Compass.transform.position;
        player.Execute(FormattableString.Invariant($"tap {at.x:0} {at.y:0}"));
        // Tapping the compass must leave the event system's drag threshold as it was.
        Assert.Equal(threshold, EventSystem.current.pixelDragThreshold);
        // Half a second before the cooldown ends the button is still disabled; a second later it
        // is back and the compass is hidden.
        player.Execute("wait " + (cooldown - 0.5f));
        Assert.False(compass.Button.interactable);
        player.Execute("wait 1");
        Assert.True(compass.Button.interactable);
        Assert.False(GameHogDialog.Instance.Compass.gameObject.activeSelf);
    }

    [Fact]
    public void OptionsTurnTheProfilesMusicAndSoundOffAndOn()
    {
        var player = Lobby(Reached(1));
        player.Execute("call LobbyDialog.OnOptions");
        OptionsDialog options = OptionsDialog.Instance;
        Assert.True(options.MusicToggle.IsChecked && options.SoundToggle.IsChecked);
        player.Execute("call OptionsDialog.OnMusic");
        player.Execute("call OptionsDialog.OnSound");
        Assert.False(Profile.Music || Profile.Sound);
        Assert.False(options.MusicToggle.IsChecked || options.SoundToggle.IsChecked);
        // The background music stops as soon as music is switched off.
        Assert.False(Music.Instance.BackgroundAudioSource.isPlaying);
        player.Execute("wait 2");
        player.Execute("call OptionsDialog.OnClose");
        // With sound off, closing the dialog plays nothing; once it is back on, closing plays a
        // sound.
        Assert.False(Sound.Instance.GetComponent<AudioSource>().isPlaying);

        player.Execute("call LobbyDialog.OnOptions");
        Assert.False(options.SoundToggle.IsChecked);
        player.Execute("call OptionsDialog.OnSound");
        Assert.True(Profile.Sound && options.SoundToggle.IsChecked);
        player.Execute("call OptionsDialog.OnClose");
        Assert.True(Sound.Instance.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ComingSoonOpensOnceTheLastLevelIsReached()
    {
        Lobby();
        // On a fresh profile the coming-soon button cannot be pressed.
        Assert.False(Host.FindAll<UICoomingSoonButton>()[0].Btn.interactable);

        // Reaching the last configured level opens it.
        var player = Lobby(Reached(DataBase.MetagameConfig.Levels.Length - 1));
        player.Execute("call UICoomingSoonButton.OnClick");
        Assert.Contains("CoomingSoonDialog\n  Title: Coming soon", player.Execute("show"));
        player.Execute("call CoomingSoonDialog.OnInfo");
        Assert.Equal("http://games.example/ds/install.html", Host.OpenedUrls.Last());
        player.Execute("call CoomingSoonDialog.OnClose");
        player.Execute("wait 1");
        Assert.False(CoomingSoonDialog.Instance.IsVisible);
    }

    [Fact]
    public void TheMenuHidesAndShowsARunningSaleAndTheMetagameLeavesTheLobby()
    {
        // A running sale with an hour left, so its button shows in the menu.
        var player = Lobby(Reached(1, more: d => { d.SaleData.SaleID = "sale"; d.SaleData.Timer = 3600; }));
        UISaleButton sale = LobbyDialog.Instance.SaleButton;
        Assert.True(sale.gameObject.activeSelf);
        // OnMenu toggles the sale button off and back on.
        player.Execute("call LobbyDialog.OnMenu");
        player.Execute("wait 1");
        Assert.False(sale.gameObject.activeSelf);
        player.Execute("call LobbyDialog.OnMenu");
        Assert.True(sale.gameObject.activeSelf);

        // The metagame button hides the lobby behind the black dialog.
        player.Execute("call LobbyDialog.OnMetagame");
        player.Execute("wait 1");
        Assert.False(LobbyDialog.Instance.IsVisible);
        Assert.True(BlackDialog.Instance.IsVisible);
    }
}
