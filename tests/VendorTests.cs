using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using StubEngine;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

// The store and the ads through the game's own managers, on the vendor stand-ins, with the server
// stand-in answering the shop service.
public class VendorTests : IClassFixture<WebServicesTests.Server>, IDisposable
{
    readonly string save = Path.Combine(Path.GetTempPath(), "vendor-tests-" + Guid.NewGuid().ToString("N"));

    public VendorTests(WebServicesTests.Server server)
    {
        Host.Reset();
        Host.PersistentDataPath = save;
        DataBase.Instance = null;
        Profile.Instance = null;
        UnityPurchasing.StorePays = false;
        Advertisement.Filled = MobileAds.Filled = true;
        Host.RegisterScene("Shop", () =>
        {
            new GameObject("DataBase").AddComponent<DataBase>().MetagameConfig_ = new MetagameConfig
            {
                Products = new[] { new ProductConfig { ID = "gems_1", Resources = new[] { new JourneyResourceNameConfig { Name = JourneyResourceName.Gem, Count = 50 } } } },
                Levels = new[] { new LevelConfig() },
                Challenges = new ChallengeConfig[0],
                DefaultResourceCountConfigs = Enumerable.Range(0, 13).Select(i => new DefaultResourceCountConfig()).ToArray(),
            };
            new GameObject("BillingManager").AddComponent<BillingManager>();
            var ads = new GameObject("AdsManager").AddComponent<AdsManager>();
            ads.UnityAds = ads.gameObject.AddComponent<UnityAdsManager>();
            ads.AdMob = ads.gameObject.AddComponent<GoogleMobileAdsManager>();
            var services = new GameObject("WebServicesManager");
            services.AddComponent<ShopServiceApiProvider>();
            services.AddComponent<WebServicesManager>();
        });
        Host.Start("Shop");
        Profile.Initialize();
        BillingManager.Instance.Initialize();
        Host.Frame();
    }

    public void Dispose()
    {
        if (Directory.Exists(save)) Directory.Delete(save, true);
    }

    [Fact]
    public void UnpaidPurchase_LeavesTheProfileAsItWas()
    {
        string before = JsonUtility.ToJson(Profile.Data);
        BillingManager.Instance.BuyProduct("gems_1");
        Host.Run(1);
        Assert.Equal(before, JsonUtility.ToJson(Profile.Data));
    }

    [Fact]
    public void PaidPurchase_GivesTheProductsResources()
    {
        int gems = Profile.Gems;
        UnityPurchasing.StorePays = true;
        BillingManager.Instance.BuyProduct("gems_1");
        Host.Run(1);
        Assert.Equal(gems + 50, Profile.Gems);
        Assert.True(Profile.SaleData.MadeAnyPurchase);
    }

    [Fact]
    public void NoAdReady_RewardedVideoAnswersNotWatched()
    {
        Advertisement.Filled = MobileAds.Filled = false;
        bool? watched = null;
        Assert.False(AdsManager.Instance.IsRewardedVideoReady());
        AdsManager.Instance.ShowRewardedVideo(result => watched = result);
        Assert.False(watched);
    }
}
