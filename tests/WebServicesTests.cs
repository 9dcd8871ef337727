/*
 * Runs the game's web-services test scene against an in-process server. The Server fixture, which
 * xUnit builds once and shares across the class's tests, starts the app and points
 * UnityWebRequest.ServerUrl at its first address. xUnit makes a new test-class instance for each
 * test, so each test gets its own save folder and player, and Dispose deletes that folder
 * afterwards. Tests type into screen fields, call screen handlers through Run, and match the shown
 * text, mostly the _infoText line and the JSON it lists; CreateGuest supplies the player id that
 * most of them need.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using UnityEngine.Networking;
using Xunit;

// The web-services test scene through the player, against the server stand-in started in-process.
public class WebServicesTests : IClassFixture<WebServicesTests.Server>, IDisposable
{
    public sealed class Server : IDisposable
    {
        readonly WebApplication app = GameServer.Server.Build(0);

        public Server()
        {
            // The constructor cannot await, so it blocks until the server is up; the listening
            // addresses read next are only known after it starts.
            app.StartAsync().GetAwaiter().GetResult();
            // ServerUrl is static, so every player in the class sends its requests to this one
            // server.
            UnityWebRequest.ServerUrl = app.Urls.First();
        }

        public void Dispose() => app.StopAsync().GetAwaiter().GetResult();
    }

    readonly string save = Path.Combine(Path.GetTempPath(), "web-tests-" + Guid.NewGuid().ToString("N"));
    readonly GamePlayer player;

    public WebServicesTests(Server server)
    {
        player = new GamePlayer(save);
        player.Start("WebServicesTest");
    }

    public void Dispose() => Directory.Delete(save, true);

    // Runs the commands, then a second of game time, and returns what `show` lists.
    string Run(params string[] commands)
    {
        foreach (string command in commands) player.Execute(command);
        // The second of game time lets the request finish and its answer reach the screen before
        // show reads it.
        player.Execute("wait 1");
        return player.Execute("show");
    }

    string CreateGuest()
    {
        string shown = Run("call AuthenticationTestScreen.OnCreateGuest");
        // Takes the first quoted id in the shown JSON; if none is found, Groups[1].Value is an
        // empty string.
        return Regex.Match(shown, "\"id\": \"(\\w+)\"").Groups[1].Value;
    }

    [Fact]
    public void Authentication_BindsASocialAccountAndLogsInWithIt()
    {
        string id = CreateGuest();
        Run("type AuthenticationTestScreen._playerIdInput " + id, "type AuthenticationTestScreen._tokenInput local-facebook:7",
            "call AuthenticationTestScreen.OnBindSocial");
        // Clearing the fields first means the login uses only the id and token typed again after
        // it.
        string shown = Run("call AuthenticationTestScreen.OnClearAllFields", "type AuthenticationTestScreen._playerIdInput " + id,
            "type AuthenticationTestScreen._tokenInput local-facebook:7", "call AuthenticationTestScreen.OnLoginWithSocial");
        Assert.Contains("_infoText: User info: | {", shown);
        Assert.Contains("\"id\": \"" + id + "\"", shown);
    }

    [Fact]
    public void UnknownPlayerId_ShowsTheServersMessage()
    {
        string shown = Run("type AuthenticationTestScreen._playerIdInput nobody", "call AuthenticationTestScreen.OnLoginWithId");
        Assert.Contains("_infoText: Error: | User nobody not found", shown);
    }

    [Fact]
    public void UserData_LoadsTheSavedProgress()
    {
        string id = CreateGuest();
        string shown = Run("type UserDataTestScreen._playerIdInput " + id, "type UserDataTestScreen._versionInput 3",
            "type UserDataTestScreen._progressInput level 7", "call UserDataTestScreen.OnSaveUserProgress", "call UserDataTestScreen.OnLoadUserProgress");
        Assert.Matches(@"_infoText: Player progress: \| Updated at: \d+ \| Version: 3 \| Progress: level 7", shown);
    }

    [Fact]
    public void UserData_SetsTheLevelAndVipAndRefusesALevelThatIsNotANumber()
    {
        string id = CreateGuest();
        Run("type UserDataTestScreen._playerIdInput " + id, "type UserDataTestScreen._levelInput 5", "call UserDataTestScreen.OnLevelVipSubscription");
        // Logging in with the id shows the user JSON, where the level and VIP flag just set can be
        // checked.
        string shown = Run("type AuthenticationTestScreen._playerIdInput " + id, "call AuthenticationTestScreen.OnLoginWithId");
        Assert.Contains("\"level\": 5", shown);
        Assert.Contains("\"subscriptionVIP\": true", shown);
        // No id is typed again: the UserData screen's field still holds the guest id from the
        // first call.
        shown = Run("type UserDataTestScreen._levelInput five", "call UserDataTestScreen.OnLevelVipSubscription");
        Assert.Contains("_infoText: Error: | Level must be a number", shown);
    }

    [Fact]
    public void Lobby_ListsNewsForTheLevelAndClaimsARewardOnce()
    {
        string id = CreateGuest();
        string shown = Run("type LobbyTestScreen._playerIdInput " + id, "type LobbyTestScreen._localeInput en", "type LobbyTestScreen._levelInput 1",
            "type LobbyTestScreen._versionInput 1.0", "call LobbyTestScreen.OnGetNews");
        Assert.Contains("_infoText: News: | welcome Welcome, detective", shown);
        // The new-location entry is left out of the news listed for level 1.
        Assert.DoesNotContain("new-location", shown);
        shown = Run("type LobbyTestScreen._newsEntryIdInput welcome", "call LobbyTestScreen.OnClaimNewsReward");
        Assert.Contains("\"displayed\": true", shown);
        // The entry id welcome is still typed, so this repeats the same claim.
        shown = Run("call LobbyTestScreen.OnClaimNewsReward");
        Assert.Contains("_infoText: Error: | The reward of welcome is already claimed", shown);
    }

    [Fact]
    public void Shop_UsesARewardedActionUpToItsLimit()
    {
        string id = CreateGuest();
        Run("type ShopTestScreen._playerIdInput " + id, "type ShopTestScreen._actionIdInput rate_game", "call ShopTestScreen.OnUseRewardedAction");
        // A second use of rate_game is refused, and the state below shows one use counted.
        string shown = Run("call ShopTestScreen.OnUseRewardedAction");
        Assert.Contains("\"success\": false", shown);
        shown = Run("call ShopTestScreen.OnGetRewardedActionState");
        Assert.Contains("\"usedCount\": 1", shown);
    }

    [Fact]
    public void Statistic_RanksSubmittedScores()
    {
        string first = CreateGuest(), second = CreateGuest();
        Run("type StatisticTestScreen._metricIdInput score", "type StatisticTestScreen._playerIdInput " + first,
            "type StatisticTestScreen._scoreInput 50", "call StatisticTestScreen.OnUpdateLeaderboard",
            "type StatisticTestScreen._playerIdInput " + second, "type StatisticTestScreen._scoreInput 70", "call StatisticTestScreen.OnUpdateLeaderboard");
        string shown = Run("type StatisticTestScreen._playerIdInput " + first, "call StatisticTestScreen.OnGetLeaderboard");
        // The second guest leads with 70; the Player part gives the first guest rank 2 with a
        // score of 50.
        Assert.Contains($"Top: | 1. {second} : 70 | 2. {first} : 50 | Player: | 2. : 50", shown);
    }

    [Fact]
    public void Admin_ListsTheSupportedClientVersions()
    {
        Assert.Contains("_infoText: Client Versions: | 1.0.0 | 1.1.0", Run("call AdminTestScreen.OnGetClientVersions"));
    }
}
