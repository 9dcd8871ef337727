using System.Linq;
using UnityEngine;

// The other game modes in the Hog scene (differences, mosaic, cards), the challenge's end dialogs,
// and the Challenge scene that runs between a challenge's stages. The differences dialog gives each
// picture half the screen: the left half shows World through CameraWorld, the right half World2
// through CameraWorld2, and a drag in either half pans both.
static class ModesSceneBuilder
{
    /// <summary>The mode dialogs go before the hidden-object one and StartDialog, whose Start shows the level's dialog.</summary>
    internal static void Create(Transform canvas, LocationAPI api, MetagameConfig config)
    {
        var modes = config.Levels.Select(l => l.Config).Concat(config.ChallengeStages.Select(s => s.Config)).ToArray();
        Differences(canvas, api);
        Mozaic(canvas, modes.Max(c => Mathf.Clamp(c.MozaicRowCount, 2, 6) * Mathf.Clamp(c.MozaicColumnCount, 2, 6)));
        Cards(canvas, modes.Max(c => c.CardsRowCount * c.CardsColumnCount));
    }

    /// <summary>The challenge's end dialogs, over the game dialogs like the level's own.</summary>
    internal static void ChallengeEnds(Transform canvas)
    {
        var win = Build.Dialog<ChallengeWinDialog>(canvas);
        Build.Button(win.transform, "OK", win.OnClose, 0, -200);
        var loose = Build.Dialog<ChallengeLooseDialog>(canvas);
        Build.Button(loose.transform, "Replay", loose.OnReplay, 0, -200);
        Build.Button(loose.transform, "Close", loose.OnClose, 560, 300, 80, 80);
    }

    static void Differences(Transform canvas, LocationAPI api)
    {
        var game = Build.Dialog<GameDifferencesDialog>(canvas);
        Half(game.Controller, api.CameraWorld, -Build.Width / 4);
        Half(game.Controller2, api.CameraWorld2, Build.Width / 4);
        Common(game.Layout, false);
        foreach (var hint in new[] { game.HintButton, game.HintButton_iPad })
        {
            hint.ResourceName = JourneyResourceName.Hint;
            Build.Wire(hint.Button, hint.OnClick, 280, -300, 80, 80);
        }
        game.CompassButton.ResourceName = game.CompassButton_iPad.ResourceName = JourneyResourceName.Compass;
        game.Compass.RT = (RectTransform)game.Compass.transform;
        Build.Button(game.transform, "Pause", game.OnPause, 580, 320, 80, 80);
    }

    static void Half(WorldController controller, Camera camera, float x)
    {
        Build.Place(controller.transform, x, 0, Build.Width / 2, Build.Height);
        Build.Place(controller.Graphics.transform, 0, 0, Build.Width / 2, Build.Height);
        controller.RT = (RectTransform)controller.transform;
        controller.CameraWorld = camera;
    }

    /// <summary>
    /// A mode's layout: the hint and compass buttons, or none where the dialog brings its own; the decoder
    /// and the flashlight are the hidden-object level's alone.
    /// </summary>
    static void Common(GameCommonLayout layout, bool helpers = true)
    {
        var drop = helpers ? new[] { layout.DecoderButton, layout.LightButton } : new[] { layout.HintButton, layout.CompassButton, layout.DecoderButton, layout.LightButton };
        foreach (var button in drop) Object.DestroyImmediate(button.gameObject);
        layout.DecoderButton = layout.LightButton = null;
        if (!helpers)
        {
            layout.HintButton = layout.CompassButton = null;
            return;
        }
        layout.HintButton.ResourceName = JourneyResourceName.Hint;
        layout.CompassButton.ResourceName = JourneyResourceName.Compass;
        Build.Wire(layout.HintButton.Button, layout.HintButton.OnClick, 280, -300, 80, 80);
        Build.Wire(layout.CompassButton.Button, layout.CompassButton.OnClick, 380, -300, 80, 80);
    }

    /// <summary>The picture's field in the middle of the screen; each piece is dragged by its rectangle.</summary>
    static void Mozaic(Transform canvas, int count)
    {
        var game = Build.Dialog<GameMozaicDialog>(canvas);
        Build.Place(game.FieldPanelRT, 0, 0, 900, 540);
        game.Back.Camera = Camera.main;
        foreach (var layout in new[] { game.NormalScreenLayout, game.WideScreenLayout })
            Common(layout);
        game.Cards = Build.Many<GameMozaicCard>(game.CardsPanelRT, "Card", count, (card, i) => card.RT = (RectTransform)card.transform);
        Build.Button(game.transform, "Pause", game.OnPause, 580, 320, 80, 80);
    }

    /// <summary>The cards lie face down in a grid round the screen's centre; each is a button.</summary>
    static void Cards(Transform canvas, int count)
    {
        var game = Build.Dialog<GameCardsDialog>(canvas);
        game.UICamera = Camera.main;
        foreach (var layout in new[] { game.NormalScreenLayout, game.WideScreenLayout })
            Common(layout);
        game.Sprites = Build.Assets<Sprite>("Picture", count / 2);
        game.Cards = Build.Many<GameCardsCard>(game.CardsPanelRT, "Card", count, (card, i) =>
        {
            card.RT = (RectTransform)card.transform;
            Build.Place(card.RT, 0, 0, game.CardSizeX, game.CardSizeY);
            Build.Wire(card.Button, card.OnClick, 0, 0, game.CardSizeX, game.CardSizeY);
        });
        Build.Button(game.transform, "Pause", game.OnPause, 580, 320, 80, 80);
    }

    /// <summary>The Challenge scene: the progress between stages, which then loads the next stage's level.</summary>
    internal static void CreateChallenge()
    {
        var config = Build.Data<MetagameConfig>("MetagameConfig.json");
        var canvas = Build.Canvas();
        Build.CommonDialogs(canvas);
        var progress = Build.Dialog<ChallengeProgressDialog>(canvas);
        progress.LocationPreviews = Build.Many<UILocationPreview>(progress.transform, "Location", config.Challenges.Max(c => c.Challenges.Length),
            (p, i) => p.MecanicIcons = Build.Assets<Sprite>("Mechanic", (int)LocationGameType.Count));
    }
}
