/*
 * Tests the metagame screens through GamePlayer sessions. Purchases go to the server fixture
 * shared from WebServicesTests. The constructor and Dispose reset the static flags of the store,
 * the server and the ad SDKs, so each test starts with purchases unpaid and videos available;
 * tests change those flags midway to switch outcomes. Played runs a first session, edits its
 * profile, quits so that the edits are kept, and opens a second session on the same folder. Spin
 * and Awarded drive the fortune wheel and check its prize.
 */
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using StubEngine;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

// The lobby's metagame through the player: the wheel of fortune, the daily bonus, the sale and the
// shop, and VIP, on a fresh profile and on a played one saved by a first run; purchases go to the
// server stand-in started in-process.
public class MetaTests : IClassFixture<WebServicesTests.Server>, IDisposable
{
    public MetaTests(WebServicesTests.Server server)
    {
        // xUnit creates a new instance for each test, so this runs before every test and Dispose
        // after it.
        UnityPurchasing.StorePays = GameServer.Server.AcceptsReceipts = false;
        Advertisement.Filled = MobileAds.Filled = true;
    }

    public void Dispose()
    {
        UnityPurchasing.StorePays = GameServer.Server.AcceptsReceipts = false;
        Advertisement.Filled = MobileAds.Filled = true;
    }

    static GamePlayer Lobby(string save = null)
    {
        var player = new GamePlayer(save ?? Path.Combine(Path.GetTempPath(), "meta-tests-" + Guid.NewGuid().ToString("N")));
        player.Start("Loader");
        player.Execute("wait 3");
        return player;
    }

    /// <summary>A first run that leaves the profile as the test plays it, then the run that opens it.</summary>
    static GamePlayer Played(Action<ProfileData> play)
    {
        string save = Path.Combine(Path.GetTempPath(), "meta-tests-" + Guid.NewGuid().ToString("N"));
        Lobby(save);
        play(Profile.Data);
        // Quitting keeps the edited profile for the second session, which opens the same folder.
        Host.Quit();
        return Lobby(save);
    }

    static int Amount(JourneyResourceName name)
    {
        return Profile.Data.GetResourceAmount(name);
    }

    static int[] Amounts()
    {
        return Profile.Data.JourneyResourceAmount.ToArray();
    }

    /// <summary>Spins from the lobby for a video: the sector the wheel reports and the rotor's angle at its stop.</summary>
    static (int landed, float angle) Spin(GamePlayer player)
    {
        player.Execute("call UIFortuneButton.OnClick");
        player.Execute("wait 2");
        Assert.Equal(SceneName.Fortune, Host.ActiveScene);
        // Stays -1 unless the wheel reports a stop; the handler is attached before OnRotate so the
        // event is caught.
        int landed = -1;
        FortuneDialog.Instance.Wheel.RotationEndedEvent += n => landed = n;
        player.Execute("call FortuneDialog.OnRotate");
        // The slowest spin lasts 420 / 1000 + 420 / 35 = 12.42 s.
        player.Execute("wait 13");
        // Rotor 0's z angle is where the wheel came to rest.
        return (landed, FortuneDialog.Instance.Wheel.Rotors[0].localEulerAngles.z);
    }

    /// <summary>The award dialog shows the item and the profile holds it (infinite life counts down as it lasts).</summary>
    static void Awarded(int[] before, FortuneItemConfig item)
    {
        Assert.True(FortuneAwardDialog.Instance.Awards[(int)item.Name].activeSelf);
        // InfiniteLife counts down while it lasts, so up to 20 of its seconds may already be gone.
        Assert.InRange(Amount(item.Name) - before[(int)item.Name], item.Amount - (item.Name == JourneyResourceName.InfiniteLife ? 20 : 0), item.Amount);
        // The wheel's cooldown starts at RestoreFortuneTime and may have run for up to 20 seconds.
        Assert.InRange(Profile.Data.NextFortuneTimer, DataBase.MetagameConfig.RestoreFortuneTime - 20, DataBase.MetagameConfig.RestoreFortuneTime);
    }

    [Fact]
    public void FortuneWheelSpinsForAVideoGivesTheItemItStopsOnAndLocksTheButton()
    {
        var player = Lobby();
        int[] before = Amounts();
        var (landed, angle) = Spin(player);

        // It stops inside a sector, never on a delimiter, and reports the sector under its angle.
        Assert.InRange(angle % 36, 6, 22);
        // Ten sectors of 36 degrees each, and the reported sector is the one after the floor: 100
        // degrees gives 2 + 1 = 3, and 350 gives 9 + 1 = 10, which wraps to 0.
        Assert.Equal((Mathf.FloorToInt(angle / 36) + 1) % 10, landed);
        Assert.Contains("FortuneAwardDialog\n  Title: Your prize", player.Execute("show"));
        // A fresh profile spins the low-level items.
        Awarded(before, DataBase.MetagameConfig.FortuneLowLevelConfig.Items[landed]);

        player.Execute("call FortuneAwardDialog.OnClose");
        player.Execute("wait 3");
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        Assert.Contains("Timer: 29:", player.Execute("show"));
        // While the cooldown runs, the button leaves the player in the lobby.
        player.Execute("call UIFortuneButton.OnClick");
        player.Execute("wait 2");
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
    }

    [Fact]
    public void FortuneWheelPastLevelFiveHoldsTheFullItemsAndWithoutAVideoStaysShut()
    {
        // Past level five the wheel uses FortuneConfig, whose amounts label its sectors in order.
        var player = Played(data => data.Level = 6);
        int[] before = Amounts();
        var (landed, _) = Spin(player);
        FortuneItemConfig[] items = DataBase.MetagameConfig.FortuneConfig.Items;
        Assert.Equal(items.Select(i => i.Amount.ToString()), FortuneDialog.Instance.Items.Select(i => i.Caption.text));
        Awarded(before, items[landed]);

        player = Lobby();
        // A fresh lobby with no videos available: the wheel stays shut, and a message explains
        // why.
        Advertisement.Filled = MobileAds.Filled = false;
        player.Execute("call UIFortuneButton.OnClick");
        player.Execute("wait 2");
        Assert.Equal(SceneName.Lobby, Host.ActiveScene);
        Assert.Contains("MessageBoxDialog\n  Title: Attention", player.Execute("show"));
    }

    /// <summary>The resource that a gift of the daily bonus holds, from the icon it shows.</summary>
    static JourneyResourceName Gift(int panel)
    {
        return (JourneyResourceName)int.Parse(BonusDialog.Instance.Panels[panel].AwardIcon.sprite.name.Substring("Resource".Length));
    }

    [Fact]
    public void DailyBonusGivesAFreeGiftThenOneForAVideoAndStartsItsCooldown()
    {
        var player = Lobby();
        int[] before = Amounts();
        player.Execute("call UIBonusButton.OnClick");
        Assert.Contains("BonusDialog\n  Title: Daily bonus", player.Execute("show"));
        // On a fresh profile the gifts sit on panels 2 and 5, and each is a gem or a hint.
        JourneyResourceName first = Gift(2), second = Gift(5);
        Assert.All(new[] { first, second }, name => Assert.Contains(name, new[] { JourneyResourceName.Gem, JourneyResourceName.Hint }));

        // The free gift; OnFullscreen dismisses its reveal.
        player.Execute("call UIBonusGiftPanel[2].OnClick");
        player.Execute("wait 1");
        player.Execute("call BonusDialog.OnFullscreen");
        Assert.Equal(before[(int)first] + 1, Amount(first));
        // The video gift's ad animation shows next.
        Assert.True(BonusDialog.Instance.Panels[5].ShowAdAnim.gameObject.activeSelf);

        // The call's log records the rewarded video's result.
        string log = player.Execute("call UIBonusGiftPanel[5].OnClick");
        Assert.Contains("rewardedVideo: Finished", log);
        player.Execute("wait 1");
        player.Execute("call BonusDialog.OnFullscreen");
        player.Execute("wait 2");
        // If both gifts are the same resource, that amount rose by 2.
        Assert.Equal(before[(int)second] + 1 + (first == second ? 1 : 0), Amount(second));
        Assert.False(BonusDialog.Instance.IsVisible);
        // The bonus cooldown starts at RestoreBonusTime, within two seconds.
        Assert.InRange(Profile.Data.NextBonusTimer, DataBase.MetagameConfig.RestoreBonusTime - 2, DataBase.MetagameConfig.RestoreBonusTime);
        Assert.Contains("Timer: 9h 59m", player.Execute("show"));
        // While it cools down, the button does not open the dialog.
        player.Execute("call UIBonusButton.OnClick");
        Assert.False(BonusDialog.Instance.IsVisible);
    }

    [Fact]
    public void DailyBonusPastLevelFiveOffersTheConfigsGiftsAndClosingUntakenKeepsItReady()
    {
        var player = Played(data => data.Level = 6);
        player.Execute("call UIBonusButton.OnClick");
        // Both lists are sorted, so only the set of gifts has to match the config, not their
        // order.
        var gifts = Enumerable.Range(0, BonusDialog.Instance.Panels.Length).Select(Gift).OrderBy(n => n);
        Assert.Equal(DataBase.MetagameConfig.BonusConfig.Items.Select(i => i.Name).OrderBy(n => n), gifts);

        player.Execute("call BonusDialog.OnClose");
        player.Execute("wait 1");
        Assert.False(BonusDialog.Instance.IsVisible);
        // Closing without taking a gift leaves the timer at zero, so the bonus stays ready.
        Assert.Equal(0, Profile.Data.NextBonusTimer);
    }

    [Fact]
    public void DailyBonusGiftForAVideoGivesNothingWithoutAVideo()
    {
        var player = Lobby();
        int[] before = Amounts();
        player.Execute("call UIBonusButton.OnClick");
        player.Execute("call UIBonusGiftPanel[0].OnClick");
        player.Execute("wait 1");
        player.Execute("call BonusDialog.OnFullscreen");
        Advertisement.Filled = MobileAds.Filled = false;
        // With no video available, the first click shows the Attention message and the second one
        // gives nothing, so the total rises only by the one free gift.
        player.Execute("call UIBonusGiftPanel[1].OnClick");
        Assert.Contains("MessageBoxDialog\n  Title: Attention", player.Execute("show"));
        player.Execute("call UIBonusGiftPanel[1].OnClick");
        player.Execute("wait 1");
        Assert.Equal(before.Sum() + 1, Amounts().Sum());
        Assert.False(BonusDialog.Instance.FullscreenButton.activeSelf);
    }

    [Fact]
    public void SaleRunsFromTheSessionsStartAndItsPurchaseGoesUnpaid_APaidOneIsRecordedAndEndsIt()
    {
        string save = Path.Combine(Path.GetTempPath(), "meta-tests-" + Guid.NewGuid().ToString("N"));
        var player = Lobby(save);
        int[] before = Amounts();
        string lobby = player.Execute("show");
        // A fresh session starts the sale with its full day left.
        Assert.Contains("Caption: 23h 59m\n  Discount: Sale", lobby);
        Assert.Contains("button SaleButton/Button", lobby);

        player.Execute("call LobbyDialog.OnSaleButtonClick");
        string sale = player.Execute("show");
        Assert.Contains("SaleDialog\n  Discount: -40%\n  Buy: Buy\n  OriginalPrice: 4.99 $\n  Price: 2.99 $", sale);
        Assert.Contains("Caption_1: 1000x", sale);
        Assert.Contains("Caption_1: 150x", sale);
        Assert.Equal("sale_starter", SaleDialog.Instance.Pages[0].InAppID);

        // The store does not pay, so nothing is added and the sale keeps running.
        Assert.Contains("[Store] com.valvavan.hidden.sale_starter: not paid", player.Execute("call SaleDialog.OnBuy 0") + player.Execute("wait 1"));
        Assert.Equal(before, Amounts());
        Assert.False(Profile.SaleData.MadeAnyPurchase);
        Assert.True(Profile.SaleData.HasSale);

        // With the store paying and the server accepting, the purchase adds 1000 coins, is
        // recorded under its offer, ends the sale, and stays ended after a restart on the same
        // save.
        UnityPurchasing.StorePays = GameServer.Server.AcceptsReceipts = true;
        player.Execute("call SaleDialog.OnBuy 0");
        player.Execute("wait 1");
        Assert.Equal(before[(int)JourneyResourceName.Coin] + 1000, Amount(JourneyResourceName.Coin));
        Assert.True(Profile.SaleData.IsMadePurchase("starter", "sale_starter"));
        Assert.False(Profile.SaleData.HasSale);
        Assert.False(LobbyDialog.Instance.SaleButton.gameObject.activeSelf);
        Host.Quit();
        Lobby(save);
        Assert.False(Profile.SaleData.HasSale);
    }

    [Fact]
    public void SaleEndsWithItsTimerAndAPayerGetsNone()
    {
        var player = Lobby();
        // The timer is cut to 3 seconds, so a 4-second wait ends the sale.
        Profile.SaleData.Timer = 3;
        Assert.True(LobbyDialog.Instance.SaleButton.gameObject.activeSelf);
        player.Execute("wait 4");
        Assert.False(Profile.SaleData.HasSale);
        Assert.False(LobbyDialog.Instance.SaleButton.gameObject.activeSelf);

        // A profile that has paid before and has no sale running is not given one.
        Played(data => { data.SaleData.SaleID = string.Empty; data.SaleData.MadeAnyPurchase = true; });
        Assert.False(Profile.SaleData.HasSale);
        Assert.False(LobbyDialog.Instance.SaleButton.gameObject.activeSelf);
    }

    [Fact]
    public void SaleStartsTheFirstOfferMeantForThePlayerWithSomethingLeftToBuy()
    {
        // SaleData is tested on its own, without a session: Reset, then mark a coin or gem
        // purchase and record item "a" bought under offer "bought".
        var data = new SaleData();
        data.Reset();
        data.MadeCoinOrGemsPurchase = true;
        data.TrackPurchase("bought", "a");
        bool? shown = null;
        data.ShowHideEvent = show => shown = show;
        // "no_payers" is skipped because the player has bought coins or gems, and "bought" because
        // its only item is bought. "open" still has "b", so it starts with 30 seconds and the show
        // event fires with true.
        data.Start(new[]
        {
            new SaleOfferConfig { ID = "no_payers", SaleConfigIDs = new[] { "a" }, Time = 10, DidNotBoughtGemsOrCoins = true },
            new SaleOfferConfig { ID = "bought", SaleConfigIDs = new[] { "a" }, Time = 20 },
            new SaleOfferConfig { ID = "open", SaleConfigIDs = new[] { "a", "b" }, Time = 30 },
        });
        Assert.Equal("open", data.SaleID);
        Assert.Equal(30, data.Timer);
        Assert.True(shown);
    }

    [Fact]
    public void ShopOpensWhenCoinsAreShortAndItsPurchaseGoesUnpaid_AOneTimeOfferIsBoughtOnce()
    {
        // Zero coins, so buying an upgrade opens the shop.
        var player = Played(data => { data.Level = 6; data.SetResourceAmount(JourneyResourceName.Coin, 0); });
        int[] before = Amounts();
        player.Execute("call UIUpgradeButton.OnUpgrage");
        player.Execute("call UIUpgradePanel[0].OnBuy");
        Assert.Contains("button ShopPanel/gems_small at 640 360", player.Execute("show"));

        // The shop's gems_small point; the purchase goes unpaid, so resources and the upgrade are
        // unchanged.
        Assert.Contains("[Store] com.valvavan.hidden.gems_small: not paid", player.Execute("tap 640 360") + player.Execute("wait 1"));
        Assert.Equal(before, Amounts());
        Assert.Equal(0, Profile.Data.GetResourceUpgrade(JourneyResourceName.Resistor));

        UnityPurchasing.StorePays = GameServer.Server.AcceptsReceipts = true;
        // With payments on, this point buys gems_big, which is recorded and then hidden because it
        // can be bought only once.
        player.Execute("tap 940 360");
        player.Execute("wait 1");
        Assert.True(Profile.Gems > before[(int)JourneyResourceName.Gem]);
        Assert.Contains("gems_big", Profile.Data.BoughtShopOffers);
        Assert.DoesNotContain("ShopPanel/gems_big", player.Execute("show"));
    }

    [Fact]
    public void AHelperOutOfStockIsOfferedForItsFirstSlotForAVideoOnceALevelAndForItsProduct()
    {
        // No hints in stock, so the hint button offers a way to get one.
        var player = Played(data => { data.Tutorial = TutorialName.Completed; data.SetResourceAmount(JourneyResourceName.Hint, 0); });
        LobbyTests.Play(player, 0);
        // The hint's point in the top bar opens the resource panel with a first slot and a video;
        // there is no product button, because none is configured.
        player.Execute("tap 920 60");
        string panel = player.Execute("show");
        Assert.Contains("FirstSlotCount: 1\n  FirstSlotCost: <sprite=3>100\n  button ResourcePanel/FirstSlotButton at 400 260\n  button ResourcePanel/VideoButton at 880 260", panel);
        Assert.DoesNotContain("ProductButton", panel);

        Advertisement.Filled = MobileAds.Filled = false;
        // With no video nothing is given; with one, the hint arrives, is marked as used by video
        // for this level and the panel closes.
        player.Execute("tap 880 260");
        Assert.Equal(0, Profile.Hints);
        Advertisement.Filled = MobileAds.Filled = true;
        player.Execute("tap 880 260");
        Assert.Equal(1, Profile.Hints);
        Assert.True(GameOptions.IsVideoResourceUsed(JourneyResourceName.Hint));
        Assert.False(ResourcePanel.Instance.IsVisible);

        // Spends the hint; the config is then given a product, so the next panel shows that
        // product instead of the used video.
        player.Execute("tap 920 60");
        player.Execute("wait 1.5");
        DataBase.MetagameConfig.GetResourceShopConfig(JourneyResourceName.Hint).ProductID = "gems_small";
        player.Execute("tap 920 60");
        Assert.DoesNotContain("VideoButton", player.Execute("show"));
        Assert.Contains("[Store] com.valvavan.hidden.gems_small: not paid", player.Execute("tap 640 140") + player.Execute("wait 1"));
        Assert.Equal(0, Profile.Hints);
        int coins = Profile.Coins;
        // The first slot then gives one hint for 100 coins.
        player.Execute("tap 400 260");
        Assert.Equal(1, Profile.Hints);
        Assert.Equal(coins - 100, Profile.Coins);
    }

    [Fact]
    public void VipSubscriptionIsOfferedToANonSubscriberAndGoesUnpaid()
    {
        var player = Lobby();
        player.Execute("call LobbyDialog.OnVipSubscription");
        // A non-subscriber sees the buy button, and an unpaid purchase leaves the dialog open
        // without the subscription.
        Assert.Contains("VipSubscriptionDialog\n  button VipSubscriptionDialog/Buy", player.Execute("show"));
        Assert.Contains("[Store] com.valvavan.hidden.vip: not paid", player.Execute("call VipSubscriptionDialog.OnBuy vip") + player.Execute("wait 1"));
        Assert.False(Profile.Data.VipSubscription);
        Assert.True(VipSubscriptionDialog.Instance.IsVisible);
    }

    [Fact]
    public void VipSubscriberTakesTheReadyCaseThenSeesItsCountdown()
    {
        var player = Lobby();
        player.Execute("call LobbyDialog.OnVipSubscription");
        UnityPurchasing.StorePays = GameServer.Server.AcceptsReceipts = true;
        player.Execute("call VipSubscriptionDialog.OnBuy vip");
        player.Execute("wait 1");
        Assert.True(Profile.Data.VipSubscription);
        player.Execute("call VipSubscriptionDialog.OnClose");

        int coins = Profile.Coins, gems = Profile.Gems;
        player.Execute("call LobbyDialog.OnVipSubscription");
        // The ready case pays 10 coins and 3 gems.
        player.Execute("call VipDetectiveCaseDialog.OnTake");
        Assert.Equal(coins + 10, Profile.Coins);
        Assert.Equal(gems + 3, Profile.Gems);

        player.Execute("wait 1");
        // Once the case is taken, the button shows its countdown panel instead of the case dialog.
        player.Execute("call LobbyDialog.OnVipSubscription");
        Assert.False(VipDetectiveCaseDialog.Instance.IsVisible);
        Assert.Contains("UIVipPanel\n  Caption: Next case in 23h 59m", player.Execute("show"));
        // OnFullscreen closes the panel.
        player.Execute("call UIVipPanel.OnFullscreen");
        player.Execute("wait 1");
        Assert.False(LobbyDialog.Instance.VipPanel.IsVisible);
    }
}
