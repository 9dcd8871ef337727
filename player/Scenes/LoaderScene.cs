using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The Loader scene: the managers object that lives through every later scene, with the Loader on it
// (its coroutine carries on in the PrivacyPolicy scene, and its Start comes before the others').
static class LoaderScene
{
    internal static void Create()
    {
        Managers(typeof(Loader));
    }

    /// <summary>The managers that the code reaches through Instance, kept across loads; first the given components.</summary>
    internal static GameObject Managers(params Type[] first)
    {
        var go = Build.Object("Managers");
        go.AddComponent<DontDestroyOnLoad>();
        foreach (Type type in first) go.AddComponent(type);

        var config = Build.Data<MetagameConfig>("MetagameConfig.json");
        var dataBase = go.AddComponent<DataBase>();
        dataBase.MetagameConfig_ = config;
        dataBase.LocationsPreview = config.Levels.Select(l => l.LocationID)
            .Concat(config.Challenges.SelectMany(c => c.Challenges).Select(r => r.LocationID))
            .Where(id => id != "").Distinct().Append("_card_game").Select(id => Resources.Load<Sprite>(id)).ToArray();

        var strings = Build.Data<LocalizationData>("Localization.json");
        var localization = go.AddComponent<Localization>();
        localization.Strings = strings.Strings;
        localization.Tutorial = strings.Tutorial;

        Build.Fill(go.AddComponent<AdsManager>());
        go.AddComponent<ProfileManager>();
        go.AddComponent<HelperManager>();
        go.AddComponent<AnalyticsManager>();
        go.AddComponent<AppMetricaManager>();
        go.AddComponent<AppsFlyerManager>();
        go.AddComponent<AvatarManager>().AvatarSprite = null;
        go.AddComponent<BillingManager>();
        go.AddComponent<FacebookManager>();
        go.AddComponent<GooglePlayGamesManager>();
        go.AddComponent<WebLeaderboardManager>();
        WebServices(go.transform);
        go.AddComponent<Music>().BackgroundAudioClips = Build.Assets<AudioClip>("Music", 1);

        var sound = Build.Object("Sound", go.transform);
        sound.AddComponent<AudioSource>();
        sound.AddComponent<Sound>().Clips = Build.Assets<AudioClip>("Sound", (int)SoundName.Count);
        return go;
    }

    /// <summary>The WebServicesManager with the five service providers beside it.</summary>
    internal static void WebServices(Transform parent)
    {
        var services = Build.Object("WebServicesManager", parent);
        services.AddComponent<UserServiceApiProvider>();
        services.AddComponent<LobbyServiceApiProvider>();
        services.AddComponent<ShopServiceApiProvider>();
        services.AddComponent<StatisticServiceApiProvider>();
        services.AddComponent<AdminServiceApiProvider>();
        services.AddComponent<WebServicesManager>();
    }

    [Serializable]
    class LocalizationData
    {
        public List<LocalizedString> Strings = new List<LocalizedString>();
        public List<LocalizedString> Tutorial = new List<LocalizedString>();
    }
}
