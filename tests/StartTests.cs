/*
 * Drives the game through GamePlayer, which starts a scene on a save folder and takes text
 * commands such as wait, show, call and tap. The tests then check the static state the game leaves
 * behind: Host's active scene and opened URLs, and Profile.Data. Each test gets a new temporary
 * save folder, except the second test, which runs the Loader twice on one folder with Host.Quit
 * between the runs.
 */
using System;
using System.IO;
using System.Linq;
using StubEngine;
using TMPro;
using UnityEngine;
using Xunit;

// The start, through the player as the README runs it: the Loader's first run to the lobby, a second
// run on the same save folder, and the privacy notice started from its own scene.
public class StartTests
{
    /// <summary>
    /// A new GUID in the name gives each call its own path, so one run's save never reaches another
    /// test.
    /// </summary>
    static string NewSaveFolder()
    {
        return Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
    }

    static GamePlayer Run(string save, string scene)
    {
        var player = new GamePlayer(save);
        player.Start(scene);
        return player;
    }

    [Fact]
    public void FirstRunReachesTheLobbyWithItsLevelButtons()
    {
        var player = Run(NewSaveFolder(), "Loader");
        string log = player.Execute("wait 3");
        string screen = player.Execute("show");

        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        Assert.Contains("first_start [user_locale, English]", log);
        Assert.True(Profile.Data.PrivacyPolicy);
        Assert.StartsWith("LobbyDialog", screen);
        Assert.Contains("TopDialog", screen);
        // With, say, 4 levels: Level0's button has no (off) mark, Level1 to Level3 are marked
        // (off), and no Level4 button is listed.
        int levels = DataBase.MetagameConfig.Levels.Length;
        Assert.Matches("button Level0/Button at [0-9]+ [0-9]+\n", screen);
        for (int i = 1; i < levels; i++) Assert.Matches("button Level" + i + "/Button at [0-9]+ [0-9]+ \\(off\\)", screen);
        Assert.DoesNotContain("Level" + levels + "/", screen);
    }

    [Fact]
    public void SecondRunOpensTheLobbyWithTheSavedProfile()
    {
        string save = NewSaveFolder();
        var first = Run(save, "Loader");
        first.Execute("wait 3");
        // Progress of the first run: level 1 won, level 2 open.
        Profile.Data.Levels[0].Stars = 3;
        Profile.Data.Levels[1].Unlocked = true;
        // Kept to show that the second run reuses the saved first-launch value instead of writing
        // a new one.
        float firstLaunch = Profile.Data.FirstLaunch;
        // Ends the first run before the second starts on the same folder.
        Host.Quit();

        var second = Run(save, "Loader");
        string log = second.Execute("wait 3");
        string screen = second.Execute("show");

        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        Assert.DoesNotContain("first_start", log);
        Assert.Equal(firstLaunch, Profile.Data.FirstLaunch);
        Assert.Equal(3, Profile.Data.Levels[0].Stars);
        Assert.Contains("Caption1: 2", screen);
        // Level1's button has lost its (off) mark because the first run unlocked that level.
        Assert.Matches("button Level1/Button at [0-9]+ [0-9]+\n", screen);
    }

    [Fact]
    public void PrivacyNoticeOpensItsLinksAndClosingLoadsTheLobby()
    {
        var player = Run(NewSaveFolder(), SceneName.PrivacyPolicy);
        player.Execute("call PrivacyPolicy.Show");
        string screen = player.Execute("show");

        Assert.True(BlackDialog.Instance.IsVisible);
        Assert.Contains("MessageBoxDialog\n  Title: Privacy notice", screen);
        TMP_Text message = MessageBoxDialog.Instance.Message;
        TMP_TextInfo info = message.textInfo;
        Rect rect = message.rectTransform.ScreenRect(Camera.main);
        foreach (TMP_LinkInfo link in info.linkInfo)
        {
            // Places the tap at the middle of the link by treating the text as spread evenly over
            // the rect's width: xMin 100, width 400, 200 characters and a link at 40 of length 20
            // give 100 + 50 / 200 * 400 = 200.
            float x = rect.xMin + (link.linkTextfirstCharacterIndex + link.linkTextLength / 2f) / info.characterCount * rect.width;
            // Invariant formatting keeps a dot as the decimal separator whatever the machine's
            // culture.
            player.Execute(FormattableString.Invariant($"tap {x} {rect.center.y}"));
        }
        Assert.Equal(new[] { Localization.Get(StringName.PrivacyPolicyLink), Localization.Get(StringName.TermOfUseLink) }, Host.OpenedUrls);

        // Opening the links leaves the notice unaccepted; OnOK then sets the flag, and the message
        // stops taking taps.
        Assert.False(Profile.Data.PrivacyPolicy);
        player.Execute("call MessageBoxDialog.OnOK");
        Assert.True(Profile.Data.PrivacyPolicy);
        Assert.False(message.raycastTarget);
        player.Execute("wait 2");

        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        Assert.StartsWith("LobbyDialog", player.Execute("show"));
    }
}
