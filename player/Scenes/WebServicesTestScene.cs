using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The web-services test scene: WebServicesTest, the WebServicesManager with the five service
// providers, the config, the avatar and sign-in managers, a camera, and the six test screens. AddComponent fills
// each screen's input fields, dropdowns, image and info text with child objects named after the fields.
static class WebServicesTestScene
{
    internal static void Build()
    {
        new GameObject("WebServicesTest").AddComponent<WebServicesTest>();
        // WebServicesTest.Start initialises the profile, which reads the config.
        new GameObject("DataBase").AddComponent<DataBase>().MetagameConfig_ = global::Build.Data<MetagameConfig>("MetagameConfig.json");
        LoaderScene.WebServices(null);
        new GameObject("AvatarManager").AddComponent<AvatarManager>();
        new GameObject("FacebookManager").AddComponent<FacebookManager>();
        new GameObject("GooglePlayGamesManager").AddComponent<GooglePlayGamesManager>();
        new GameObject("Main Camera").AddComponent<Camera>();

        new GameObject("AuthenticationTestScreen").AddComponent<AuthenticationTestScreen>();
        new GameObject("UserDataTestScreen").AddComponent<UserDataTestScreen>();
        new GameObject("LobbyTestScreen").AddComponent<LobbyTestScreen>();
        new GameObject("ShopTestScreen").AddComponent<ShopTestScreen>();
        var statistic = new GameObject("StatisticTestScreen").AddComponent<StatisticTestScreen>();
        // The leaderboard ranges that the statistic service knows.
        statistic.GetComponentsInChildren<Dropdown>()[0].options = new List<Dropdown.OptionData>
        {
            new Dropdown.OptionData("ALL"), new Dropdown.OptionData("WEEK"), new Dropdown.OptionData("DAY"),
        };
        new GameObject("AdminTestScreen").AddComponent<AdminTestScreen>();
    }
}
