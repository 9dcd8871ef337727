/*
 * Runs the game through GamePlayer against the in-process server of WebServicesTests.Server. It
 * checks ads, analytics events, purchases with receipt checks, social sign-in with the cloud save,
 * and local notifications, using the log text that commands return and the profile. The
 * constructor and Dispose reset static flags on the vendor SDK classes and the game, so every test
 * starts alike. Each device name gets its own save folder under one temp folder per test. Lobby
 * starts a run, first running and quitting one that edits the profile when asked, and keeps its
 * start-up log in started. Win plays a level button's level to its result dialog.
 */
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Facebook.Unity;
using GoogleMobileAds.Api;
using GooglePlayGames;
using StubEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using Xunit;

// The services around the game through the player, against the server stand-in started in-process:
// ads, analytics, purchases, sign-in with the cloud save, and local notifications.
public class ServicesTests : IClassFixture<WebServicesTests.Server>, IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own folder of device
    /// saves, which Dispose removes.
    /// </summary>
    readonly string saves = Path.Combine(Path.GetTempPath(), "services-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Output of the start-up wait of the latest Lobby run, for tests that check what was logged
    /// while loading.
    /// </summary>
    string started;

    public ServicesTests(WebServicesTests.Server server)
    {
        // The vendor stand-ins outlive a run: each test starts signed out, as a new social user, with
        // ads ready, an unpaid store and no cheats.
        FB.LogOut();
        PlayGamesPlatform.Instance.SignOut();
        // A fresh id for both networks on every test, so tests sharing the server fixture do not
        // find each other's saves.
        FB.UserId = PlayGamesPlatform.UserId = Guid.NewGuid().ToString("N");
        Advertisement.Filled = MobileAds.Filled = true;
        UnityPurchasing.StorePays = GameServer.Server.AcceptsReceipts = false;
        Globals.Test = false;
    }

    public void Dispose()
    {
        // Tests change these flags, so they are cleared again after each one.
        UnityPurchasing.StorePays = GameServer.Server.AcceptsReceipts = false;
        Globals.Test = false;
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
    }

    /// <summary>A new run of the game on that device's save, in the lobby (its log in started); played changes the saved profile first.</summary>
    GamePlayer Lobby(string device = "phone", Action<ProfileData> played = null)
    {
        // Each device name maps to its own subfolder, so "phone" and "tablet" keep separate saves
        // within one test.
        string save = Path.Combine(saves, device);
        if (played != null)
        {
            // A plain run on the same save comes first. played edits its live profile, and
            // Host.Quit saves it before the returned run loads it.
            Lobby(device);
            played(Profile.Data);
            Host.Quit();
        }
        var player = new GamePlayer(save);
        player.Start("Loader");
        // Only the final run's start-up log is kept.
        started = player.Execute("wait 3");
        return player;
    }

    static string Do(GamePlayer player, params string[] commands)
    {
        // Runs the commands in order and joins their outputs into one log.
        return string.Concat(commands.Select(player.Execute));
    }

    /// <summary>Plays the level of that button to its result dialog, finding every item.</summary>
    static string Win(GamePlayer player, int level = 0)
    {
        // Level buttons are indexed from 0, so Win(player, 3) opens the fourth level.
        string log = Do(player, "call UILevelButton[" + level + "].OnClick", "call LevelDialog.OnPlay", "wait 2", "call StartDialog.OnPlay", "wait 1");
        // Past the first level's tutorial, whose steps cover the picture (LobbyTests plays them).
        Profile.Data.Tutorial = TutorialName.Completed;
        player.Execute("call TutorialDialog.OnNext");
        // One find per item counted in TotalItems, each on the item HogLevelTests.NextItem picks.
        for (int found = 0; found < HogScene.Instance.TotalItems; found++)
            HogLevelTests.Find(player, HogLevelTests.NextItem());
        return log + Do(player, "wait 3", "call ResultDialog.OnSkip");
    }

    /// <summary>A player who has won the first three levels.</summary>
    static void PlayerLevel3(ProfileData data)
    {
        // Level 3, the first three levels won with one star each, and the first four levels open.
        data.Level = 3;
        for (int i = 0; i < 3; i++) data.Levels[i].Stars = 1;
        for (int i = 0; i <= 3; i++) data.Levels[i].Unlocked = true;
    }

    [Fact]
    public void Ads_QuittingALevelShowsAnInterstitialAndARewardedVideoDoublesTheCoins()
    {
        var player = Lobby(played: PlayerLevel3);
        string log = Do(player, "call UILevelButton[0].OnClick", "call LevelDialog.OnPlay", "wait 2", "call StartDialog.OnPlay",
            "call GameHogDialog.OnPause", "wait 1", "call PauseDialog.OnQuit", "wait 3");
        // Quitting from the pause menu with this profile must play one Unity interstitial and
        // record it before the lobby loads.
        Assert.Contains("[UnityAds] video: Finished", log);
        Assert.Single(Profile.Data.UnityInterstitialAds);
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);

        int before = Profile.Coins;
        Win(player);
        int won = Profile.Coins - before;
        Assert.True(AdsManager.Instance.IsRewardedVideoReady());
        log = Do(player, "call ResultDialog.OnAd", "wait 4");
        Assert.Contains("[UnityAds] rewardedVideo: Finished", log);
        // The video adds the won coins again times the multiplier. For example, 100 before, 50 won
        // and a multiplier of 2 must end at 200.
        Assert.Equal(before + won * DataBase.MetagameConfig.CoinsForVideoMultiplier, Profile.Coins);
        Assert.Single(Profile.Data.FyberAd);
        // Back in the lobby with no interstitial after the video.
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        Assert.Single(Profile.Data.UnityInterstitialAds);
    }

    [Fact]
    public void NoAdReady_TheResultSaysSoAndTheLobbyLoadsWithoutAnAd()
    {
        var player = Lobby(played: PlayerLevel3);
        // No ad network has an ad filled for this test.
        Advertisement.Filled = MobileAds.Filled = false;
        Win(player);
        int coins = Profile.Coins;
        Do(player, "call ResultDialog.OnAd");
        Assert.Contains("Message: No video is available now.", player.Execute("show"));

        string log = Do(player, "call MessageBoxDialog.OnOK", "wait 4");
        // The interstitial call still shows in the log, but the empty lists below show that no ad
        // was recorded and no coins were added.
        Assert.Contains("ShowInterstitial <True>", log);
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        Assert.Equal(coins, Profile.Coins);
        Assert.Empty(Profile.Data.FyberAd);
        Assert.Empty(Profile.Data.UnityInterstitialAds);
    }

    [Fact]
    public void AdRules_UnityAdsStopAtTheirCapThenAdMobPlays_NoInterstitialBelowItsLevelOrForAPayer()
    {
        var player = Lobby();
        int closed = 0, watched = 0;
        // On a new profile, below the configured level, no interstitial is recorded, yet the
        // callback still counts a close.
        AdsManager.Instance.ShowInterstitial(() => closed++);
        Assert.Empty(Profile.Data.UnityInterstitialAds);

        Profile.ChangeLevel(DataBase.MetagameConfig.InterstitialConfig.MinPlayerLevel);
        int cap = DataBase.MetagameConfig.MaxUnityAds;
        // This command's output is dropped, so the next log covers only the loop.
        player.Execute("");
        // cap + 1 rounds: the first cap interstitials and videos are Unity ones, recorded in the
        // two lists, and the extra round plays on AdMob.
        for (int i = 0; i <= cap; i++)
        {
            AdsManager.Instance.ShowInterstitial(() => closed++);
            AdsManager.Instance.ShowRewardedVideo(result => watched += result ? 1 : 0);
        }
        string log = player.Execute("");
        Assert.Equal(cap, Profile.Data.UnityInterstitialAds.Count);
        Assert.Equal(cap, Profile.Data.FyberAd.Count);
        Assert.Contains("[AdMob] interstitial played", log);
        Assert.Contains("[AdMob] rewarded video played", log);
        // Every rewarded video, Unity or AdMob, reports success, so watched reaches cap + 1.
        Assert.Equal(cap + 1, watched);

        Profile.SaleData.MadeAnyPurchase = true;
        AdsManager.Instance.ShowInterstitial(() => closed++);
        Assert.DoesNotContain("played", player.Execute(""));
        // Every ShowInterstitial call runs its callback, played or not: 1 before the loop, cap + 1
        // in the loop and 1 for the payer give cap + 3.
        Assert.Equal(cap + 3, closed);
    }

    [Fact]
    public void Analytics_EventsOfThePlayReachEachSdk()
    {
        var player = Lobby(played: PlayerLevel3);
        // The fourth level, a Differences level, played as the first one (a words level).
        DataBase.MetagameConfig.Levels[3] = DataBase.MetagameConfig.Levels[0];
        // The fourth button's win is reported as level 4. The unpaid gems_small purchase adds the
        // checkout and cancel events.
        string log = Win(player, 3) + Do(player, "call BillingManager.BuyProduct gems_small", "wait 1");

        foreach (string sdk in new[] { "Facebook", "UnityAnalytics", "AppMetrica" })
        {
            Assert.Contains("[" + sdk + "] level_completed [lvl, 4]", log);
            Assert.Contains("[" + sdk + "] coins_income", log);
            Assert.Contains("[" + sdk + "] fb_mobile_initiated_checkout", log);
            Assert.Contains("[" + sdk + "] fb_mobile_purchase_cancelled", log);
        }
        // The coins reported are the coins as they stand after the play.
        Assert.Contains("[AppMetrica] user_profile coins = " + Profile.Coins, log);
        Assert.Contains("[AppsFlyer] af_level_achieved [af_level, 4]", log);
    }

    [Fact]
    public void CheatingPlayer_ReportsNothing_FromTheStartOrOnceFoundOnResume()
    {
        // With the flag set before start-up, purchases go unpaid and no analytics SDK logs
        // anything, start-up included.
        Globals.Test = true;
        var player = Lobby("cheat");
        string log = started + Do(player, "call BillingManager.BuyProduct gems_small", "wait 1");
        Assert.Contains("gems_small: not paid", log);
        Assert.DoesNotContain("[Facebook]", log);
        Assert.DoesNotContain("[UnityAnalytics]", log);
        Assert.DoesNotContain("[AppMetrica]", log);

        Globals.Test = false;
        player = Lobby();
        // A normal start logs start_session. Setting the flag afterwards and then pausing and
        // resuming stops the purchase events.
        Assert.Contains("[AppMetrica] start_session", started);
        Globals.Test = true;
        log = Do(player, "pause", "resume", "call BillingManager.BuyProduct gems_small", "wait 1");
        Assert.Contains("gems_small: not paid", log);
        Assert.DoesNotContain("fb_mobile", log);
    }

    [Fact]
    public void Purchases_APaidSubscriptionGivesVipOnlyWhenTheServerAcceptsItsReceiptAndANewStoreEndsIt()
    {
        var player = Lobby();
        int gems = Profile.Gems;
        Do(player, "call BillingManager.BuyProduct gems_small", "wait 1");
        // When the store does not pay, gems stay the same and no purchase is marked.
        Assert.Equal(gems, Profile.Gems);
        Assert.False(Profile.SaleData.MadeAnyPurchase);

        UnityPurchasing.StorePays = true;
        // The store pays but the server refuses the receipt: no VIP, no purchase mark, a
        // cheat_purchase event and no fb_mobile_purchase.
        string log = Do(player, "call BillingManager.BuyProduct vip", "wait 1", "call BillingManager.RestoreSubscription");
        Assert.False(Profile.Data.VipSubscription);
        Assert.False(Profile.SaleData.MadeAnyPurchase);
        Assert.Contains("Receipt refused <vip>", log);
        Assert.Contains("[Facebook] cheat_purchase", log);
        Assert.DoesNotContain("fb_mobile_purchase", log);
        // The service's check ends in an error: nothing listens at its address.
        string server = UnityWebRequest.ServerUrl;
        UnityWebRequest.ServerUrl = "http://127.0.0.1:1";
        log = Do(player, "call BillingManager.BuyProduct vip", "wait 1", "call BillingManager.RestoreSubscription");
        // The URL is put back right after the commands, so later requests reach the server again.
        UnityWebRequest.ServerUrl = server;
        Assert.False(Profile.Data.VipSubscription);
        Assert.Contains("Receipt validation failed <vip>", log);

        GameServer.Server.AcceptsReceipts = true;
        log = Do(player, "call BillingManager.BuyProduct vip", "wait 1");
        // VIP and the purchase mark are set only once the store pays and the server accepts the
        // receipt.
        Assert.True(Profile.Data.VipSubscription);
        Assert.True(Profile.SaleData.MadeAnyPurchase);
        Assert.Contains("[AppMetrica] user_profile vip_subs_date", log);
        Assert.Contains("[Facebook] fb_mobile_purchase", log);
        Assert.Contains("[AppMetrica] user_profile iaps = vip, ", log);
        // The store holds the subscription's receipt, so the lobby keeps it.
        Do(player, "call BillingManager.RestoreSubscription");
        Assert.True(Profile.Data.VipSubscription);
        Host.Quit();

        // A new run's store holds no receipt: the lobby ends the subscription and still opens.
        player = Lobby();
        Assert.False(Profile.Data.VipSubscription);
        // The lobby dialog comes first in the show output.
        Assert.StartsWith("LobbyDialog", player.Execute("show"));
    }

    [Fact]
    public void SignIn_FacebookSavesTheWonLevelToTheServerAndAnotherDeviceLoadsIt()
    {
        var phone = Lobby();
        // Binding Facebook gives a PlayerID, Facebook as the network and a 64-pixel-wide avatar.
        Do(phone, "call ProfileManager.BindFacebook", "wait 1");
        string id = Profile.PlayerID;
        Assert.NotNull(id);
        Assert.Equal(SocialNetworkType.Facebook, Profile.Data.SocialNetworkType);
        Assert.Equal(64, AvatarManager.Instance.AvatarSprite.texture.width);
        Win(phone);
        // OK on the result dialog saves the progress to the server, which the log shows through
        // the saved handler.
        Assert.Contains("UserProgressSavedHandler", Do(phone, "call ResultDialog.OnOK", "wait 4"));
        Host.Quit();

        var tablet = Lobby("tablet");
        // The tablet has its own save but the same Facebook id set in the constructor, so binding
        // finds the phone's save. OK loads it with the same PlayerID, level 1 and three stars on
        // the first level.
        Do(tablet, "call ProfileManager.BindFacebook", "wait 1");
        Assert.Contains("Message: A saved game was found on the server: | Level 1 ", tablet.Execute("show"));
        Do(tablet, "call MessageBoxDialog.OnOK", "wait 3");
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        Assert.Equal(id, Profile.PlayerID);
        Assert.Equal(1, Profile.Data.Level);
        Assert.Equal(3, Profile.Data.Levels[0].Stars);
    }

    [Fact]
    public void SignIn_AGoogleProfileLogsInOnStartAndLogoutSignsOut()
    {
        Do(Lobby(), "call ProfileManager.BindGoogle", "wait 1");
        string id = Profile.PlayerID;
        Assert.Equal(SocialNetworkType.Google, Profile.Data.SocialNetworkType);
        Host.Quit();
        PlayGamesPlatform.Instance.SignOut();

        var player = Lobby();
        // After quitting and signing out on the platform, the next run must be Google-bound again
        // with the same user id and an avatar.
        Assert.True(ProfileManager.Instance.IsGoogleBound);
        Assert.Equal(id, ProfileManager.User.id);
        Assert.NotNull(AvatarManager.Instance.AvatarSprite);

        Do(player, "call ProfileManager.Logout");
        Assert.False(ProfileManager.Instance.IsGoogleBound);
        // Logout sets the PlayerID to "guest" and clears the avatar.
        Assert.Equal("guest", Profile.Data.PlayerID);
        Assert.Null(AvatarManager.Instance.AvatarSprite);
    }

    [Fact]
    public void CloudSave_ANewerLocalCopyIsSaved_ANewerServerCopyIsAskedAboutAndCancelKeepsTheLocalOne()
    {
        var player = Lobby();
        Do(player, "call ProfileManager.BindFacebook", "wait 1");
        // Binding again while already bound saves the progress, and its server timestamp is kept.
        Assert.Contains("UserProgressSavedHandler", Do(player, "call ProfileManager.BindFacebook", "wait 1"));
        long saved = Profile.Data.TimestampServer;

        // Another device saves a further played copy.
        ProfileData other = Profile.GetProfileData(1, Profile.SaveToCompressedString());
        other.Level = 5;
        UserServiceApiProvider service = WebServicesManager.Instance.UserService;
        long othersTime = 0;
        Action<long> others = time => othersTime = time;
        service.UserProgressSavedEvent += others;
        service.SaveUserProgress(Profile.PlayerID, 1, Profile.GetCompressedString(other));
        Do(player, "wait 1");
        service.UserProgressSavedEvent -= others;
        Assert.True(othersTime > saved);

        // The coins change makes the local copy differ. Binding again finds the newer server copy
        // and asks, comparing the server's level 5 with the device's level 0 and coins.
        Profile.ChangeCoins(100);
        Do(player, "call ProfileManager.BindFacebook", "wait 1");
        Assert.Matches(@"server: \| Level 5 .* device +\| </color>Level 0 +<sprite=3> 600", player.Execute("show"));
        Do(player, "call MessageBoxDialog.OnCancel", "wait 1");
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        Assert.Equal(0, Profile.Data.Level);
        // Cancel keeps the local level 0, and the server timestamp moves past the other device's
        // save.
        Assert.True(Profile.Data.TimestampServer > othersTime);
    }

    [Fact]
    public void Notifications_PauseSchedulesTheBonusAndLivesReminders_ResumeCreditsTheTimeAwayAndCancelsThem_QuitKeepsThem()
    {
        var player = Lobby(played: data =>
        {
            data.SetResourceAmount(JourneyResourceName.Life, 2);
            data.NextLifeTimer = 100;
            data.NextBonusTimer = 3600;
        });
        var config = DataBase.MetagameConfig;
        int bonus = Profile.Data.NextBonusTimer;
        // Time until lives are full: the running timer plus LifeRestoreTime for each further
        // missing life. With MaxLives 5 and 2 lives, that is 100 + 2 × LifeRestoreTime.
        int full = Profile.Data.NextLifeTimer + (config.MaxLives - Profile.Lives - 1) * config.LifeRestoreTime;
        // Pausing schedules exactly these two notifications, the bonus first.
        Do(player, "pause");
        Assert.Equal(new[]
        {
            "in " + TimeSpan.FromSeconds(bonus) + ": Daily bonus: Your daily bonus is waiting",
            "in " + TimeSpan.FromSeconds(full) + ": Lives restored: Your lives are full again",
        }, NotificationManager.Scheduled);

        // No frame runs while paused; the time away is credited once on resume, to the 32 s step of Globals.GetGlobalTime.
        Do(player, "wait 700");
        Assert.Equal(bonus, Profile.Data.NextBonusTimer);
        Do(player, "resume");
        Assert.Empty(NotificationManager.Scheduled);
        // The credited time must be 700 ± 32 seconds.
        Assert.InRange(Profile.Data.NextBonusTimer, bonus - 732, bonus - 668);
        Do(player, "pause");
        Host.Quit();
        // Quitting while paused keeps both notifications, and the next start cancels them.
        Assert.Equal(2, NotificationManager.Scheduled.Count);
        Lobby();
        Assert.Empty(NotificationManager.Scheduled);
    }
}
