using UnityEngine;
using UnityEngine.UI;

// The GameLoader scene (its GameLoader loads Hog and the level's location on top) and the Hog scene:
// LocationAPI with the world cameras and the effect prefabs, the hidden-object game dialog with its
// layouts, and the dialogs of the level's start, pause, miss block and end. The world camera sees
// one world unit as one screen pixel around the location's centre, so a location's item at (x, y)
// of its 1280x720 picture (y down) is tapped at screen point (x, 720 - y).
static class HogSceneBuilder
{
    internal static void CreateGameLoader()
    {
        Build.Object("GameLoader").AddComponent<GameLoader>();
    }

    internal static void Create()
    {
        // First, so that its Start finds the game dialog before StartDialog's Start asks for it.
        var api = Build.Add<LocationAPI>(null);
        api.CameraWorld = WorldCamera("CameraWorld");
        api.CameraWorld2 = WorldCamera("CameraWorld2");
        api.MissClickedPrefab = Effect("MissClicked");
        api.HintEffectPrefab = Effect("HintEffect");
        api.TakePrefab = Build.Prefab("Take");
        api.TakePrefab.AddComponent<ParticleAnimationComponent>();
        api.ScorePrefab = Build.Prefab("Score");
        api.ScorePrefab.AddComponent<ScoreCounterComponent>();

        var config = Build.Data<MetagameConfig>("MetagameConfig.json");
        var canvas = Build.Canvas();
        api.CanvasRect = (RectTransform)canvas;
        Build.CommonDialogs(canvas);
        ModesSceneBuilder.Create(canvas, api, config);
        Game(canvas, api);
        Dialogs(canvas);
        ModesSceneBuilder.ChallengeEnds(canvas);
        // The gold gift's box, after a won level, covers the result dialog under it.
        var lootbox = LobbyScene.Top(canvas, config).LootboxPanel;
        Build.Place(lootbox.transform, 0, 0, Build.Width, Build.Height);
        lootbox.gameObject.AddComponent<Image>();
        Build.Button(lootbox.transform, "Close", lootbox.OnClose, 560, 300, 80, 80);
        var tutorial = Build.Dialog<TutorialDialog>(canvas);
        tutorial.Tutorials = new GameObject[0];
        // A step covers the picture, which stands still with the clock, and leaves the item bar and helper buttons free.
        Build.Object("Cover", tutorial.transform, 0, 60, Build.Width, Build.Height - 120).AddComponent<Image>();
        Build.Button(tutorial.transform, "Next", tutorial.OnNext, 0, -200);
    }

    static Camera WorldCamera(string name)
    {
        var camera = Build.Object(name).AddComponent<Camera>();
        camera.orthographicSize = Build.Height / 2;
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    /// <summary>A particle effect that removes itself once played.</summary>
    static GameObject Effect(string name)
    {
        var effect = Build.Prefab(name);
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<AutodestroyParticleSystemComponent>();
        return effect;
    }

    static void Game(Transform canvas, LocationAPI api)
    {
        var game = Build.Dialog<GameHogDialog>(canvas);
        game.CameraUI = Camera.main;
        game.CameraWorld = api.CameraWorld;
        foreach (var layout in new[] { game.NormalScreenLayout, game.WideScreenLayout })
            Layout(layout, api.CameraWorld);
        Build.Place(game.Compass.transform, 0, 0, 120, 120);
        game.Compass.RT = (RectTransform)game.Compass.transform;
        Build.Button(game.transform, "Pause", game.OnPause, 580, 320, 80, 80);

        var start = Build.Dialog<StartDialog>(canvas);
        Build.Wire(start.Button, start.OnPlay, 0, 0, Build.Width, Build.Height);
    }

    /// <summary>The play area over the whole screen, the item slots along its bottom and the helper buttons.</summary>
    static void Layout(GameHogLayout layout, Camera world)
    {
        Build.Place(layout.transform, 0, 0, Build.Width, Build.Height);
        // The play area's right edge sits on its parent's anchor, as a stretched area with no inset;
        // drawn first, under the slots and helper buttons.
        var edge = Build.Object("RightEdge", layout.transform, Build.Width / 2, 0, 0, 0);
        edge.transform.SetSiblingIndex(0);
        var controller = layout.Controller;
        controller.transform.SetParent(edge.transform, false);
        controller.RT = (RectTransform)controller.transform;
        controller.RT.pivot = new Vector2(1, 0.5f);
        Build.Place(controller.transform, 0, 0, Build.Width, Build.Height);
        Build.Place(controller.Graphics.transform, -Build.Width / 2, 0, Build.Width, Build.Height);
        controller.CameraWorld = world;
        controller.Flashlight.gameObject.AddComponent<MeshRenderer>();
        controller.Flashlight.gameObject.AddComponent<MeshFilter>();
        controller.Flashlight.gameObject.SetActive(false);

        layout.WordItems = Slots(layout.WordPanel.transform, "Word", HogConfig.WordCount);
        layout.IconItems = Slots(layout.IconPanel.transform, "Icon", HogConfig.IconCount);
        var helpers = new[] { layout.HintButton, layout.CompassButton, layout.DecoderButton, layout.LightButton };
        var names = new[] { JourneyResourceName.Hint, JourneyResourceName.Compass, JourneyResourceName.Decoder, JourneyResourceName.Light };
        for (int i = 0; i < helpers.Length; i++)
        {
            helpers[i].ResourceName = names[i];
            Build.Wire(helpers[i].Button, helpers[i].OnClick, 280 + 100 * i, -300, 80, 80);
        }
    }

    /// <summary>The slots of the items to find; each slot's shrink clip ends by swapping in its next item.</summary>
    static UIItemControl[] Slots(Transform panel, string name, int count)
    {
        return Build.Many<UIItemControl>(panel, name, count, (slot, i) =>
        {
            Build.Place(slot.transform, -560 + 160 * i, -300, 150, 60);
            slot.gameObject.AddComponent<Animator>().endEvents["shrink"] = (0.25f, "OnShrinkEnded");
        });
    }

    static void Dialogs(Transform canvas)
    {
        var pause = Modal<PauseDialog>(canvas);
        Build.Button(pause.transform, "Resume", pause.OnResume, 0, 100);
        Build.Button(pause.transform, "Quit", pause.OnQuit, 0, -100);
        Build.Wire(pause.SoundToggle.Button, pause.OnSound, -200, 0);
        Build.Wire(pause.MusicToggle.Button, pause.OnMusic, 200, 0);
        Modal<BlockDialog>(canvas);

        var result = Build.Dialog<ResultDialog>(canvas);
        result.StarsAnim = Build.Many<Animation>(result.transform, "Star", 3);
        result.Anim.Anim.AddClip(new AnimationClip { name = "scale_anim" }, "scale_anim");
        result.UIAwardPrefab = Build.Prefab("UIAward");
        result.UIAwardPrefab.AddComponent<UIAward>();
        Build.Wire(result.SkipButton, result.OnSkip, 0, 0, Build.Width, Build.Height);
        Build.Wire(result.OkButton, result.OnOK, -150, -250);
        Build.Wire(result.AdButton, result.OnAd, 150, -250);

        var loose = Modal<LooseDialog>(canvas);
        Build.Button(loose.transform, "Use", loose.OnUse, 0, -150);
        Build.Button(loose.transform, "Close", loose.OnClose, 560, 300, 80, 80);
        var replay = Modal<ReplayDialog>(canvas);
        replay.Buttons = LobbyScene.Boosters(canvas, replay.transform);
        Build.Button(replay.transform, "Replay", replay.OnReplay, 0, -200);
        Build.Button(replay.transform, "Info", replay.OnInfo, -560, 300, 80, 80);
        Build.Button(replay.transform, "Close", replay.OnClose, 560, 300, 80, 80);
    }

    /// <summary>A dialog whose back image takes every tap on the screen while it is open.</summary>
    static T Modal<T>(Transform canvas) where T : Dialog
    {
        var dialog = Build.Dialog<T>(canvas);
        dialog.gameObject.AddComponent<Image>();
        return dialog;
    }
}
