/*
 * Registers with Host, under each scene name, the method that builds that scene's root objects.
 * GamePlayer's constructor calls RegisterAll, so a scene name passed to Start or loaded later can
 * be resolved.
 */
using StubEngine;

// The scene table: for each scene that the game loads, the builder that creates its root objects.
public static class SceneTable
{
    public static void RegisterAll()
    {
        // Loader and WebServicesTest are keyed by literal strings; the other entries take their
        // names from SceneName.
        Host.RegisterScene("Loader", LoaderScene.Create);
        Host.RegisterScene(SceneName.PrivacyPolicy, PrivacyPolicyScene.Create);
        Host.RegisterScene(SceneName.CleanupLoader, CleanupLoaderScene.Create);
        Host.RegisterScene(SceneName.Lobby, LobbyScene.Create);
        Host.RegisterScene(SceneName.GameLoader, HogSceneBuilder.CreateGameLoader);
        Host.RegisterScene(SceneName.Hog, HogSceneBuilder.Create);
        // The location scenes register through LocationScene's own method instead of a single
        // entry here.
        LocationScene.Register();
        Host.RegisterScene(SceneName.Fortune, FortuneScene.Create);
        Host.RegisterScene(SceneName.ProfileLoader, ProfileLoaderScene.Create);
        Host.RegisterScene(SceneName.Challenge, ModesSceneBuilder.CreateChallenge);
        Host.RegisterScene("WebServicesTest", WebServicesTestScene.Build);
    }
}
