/*
 * Builds the lobby screen from MetagameConfig.json. The map's buttons are laid out along a
 * horizontally scrolling content whose width grows with the level count. Top and Boosters are also
 * called by the Hog scene builder, so they build their parts on whatever canvas or dialog they are
 * given. Fields that Build.Fill has already created are repositioned, reparented and wired here,
 * so each method expects those parts to exist.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The Lobby scene: the map with a button for each configured level and challenge, the top bar, the
// dialogs that the lobby opens, and GameAPI, whose Start (after the dialogs' own) shows the lobby.
static class LobbyScene
{
    /// <summary>
    /// Horizontal distance between consecutive level buttons. Level i sits at x = 200 + 300·i from
    /// the content's left edge, so level 3 is at 1100.
    /// </summary>
    const float Step = 300;

    /// <summary>
    /// The order matters for drawing: the map first, then the top bar and dialogs. After the top
    /// bar is moved to the end, the common dialogs are appended after it, so the message box,
    /// loader and fade dialogs still sit above it.
    /// </summary>
    internal static void Create()
    {
        var config = Build.Data<MetagameConfig>("MetagameConfig.json");
        var canvas = Build.Canvas();
        Lobby(canvas, config);
        Top(canvas, config);
        Dialogs(canvas, config);
        // The top bar's panels (the shop, a resource to buy) open over the lobby's dialogs.
        canvas.GetComponentsInChildren<TopDialog>()[0].transform.SetAsLastSibling();
        Build.CommonDialogs(canvas);

        var fly = Build.Add<FlyingAnimationComponent>(canvas);
        var star = Build.Prefab("FlyingStar");
        star.AddComponent<CanvasGroup>();
        fly.Infos = new[] { new FlyingAnimationComponentInfo { Prefab = star } };

        // A root object outside the canvas. It reaches the canvas through the Canvas component
        // that Build.Canvas added.
        var api = Build.Add<GameAPI>(null);
        api.Canvas = canvas.GetComponent<Canvas>();
        api.UIAwardPrefab = Build.Prefab("UIAward");
        api.UIAwardPrefab.AddComponent<UIAward>();
    }

    static void Lobby(Transform canvas, MetagameConfig config)
    {
        var lobby = Build.Dialog<LobbyDialog>(canvas);
        Build.Place(lobby.Scroll.transform, 0, 0, Build.Width, Build.Height);
        // The content is anchored at the view's left edge: its anchored position counts from there.
        var left = Build.Object("LeftEdge", lobby.Scroll.transform, -Build.Width / 2, 0, 0, 0);
        // Content width leaves 200 px on each side of the level row. With 10 levels it is 400 +
        // 3000 = 3400, and the coming-soon button lands at 3200.
        var content = (RectTransform)Build.Object("Content", left.transform, 0, 0, 400 + Step * config.Levels.Length, Build.Height).transform;
        // With the pivot on the left edge, anchored position (0, 0) puts the content's left edge
        // on LeftEdge, which is x -640 of the view.
        content.pivot = new Vector2(0, 0.5f);
        lobby.Scroll.content = content;

        lobby.LevelButtons = Build.Many<UILevelButton>(content, "Level", config.Levels.Length, (b, i) =>
        {
            // Levels zigzag: even indexes at y -80 and odd ones at +80. Level 2, for example, is
            // at (800, -80).
            Build.Place(b.transform, 200 + Step * i, i % 2 == 0 ? -80 : 80, 120, 120);
            Build.Wire(b.Button, b.OnClick, 0, 0, 120, 120);
            // Three stars sit 80 px below each level button's centre, at x -40, 0 and 40.
            b.Stars = Build.Many<Image>(b.transform, "Star", 3, (s, k) => Build.Place(s.transform, -40 + 40 * k, -80, 36, 36));
        });
        lobby.ChallengeButtons = Build.Many<UIChallengeButton>(content, "Challenge", config.Challenges.Length, (b, i) =>
        {
            // Challenge i is placed four level steps after the previous one, starting just after
            // level 3. Challenge 0 is at x 350 + 900 = 1250, between levels 3 (1100) and 4 (1400),
            // and challenge 1 is at 2450. Both are raised to y 240, above the zigzag.
            Build.Place(b.transform, 350 + Step * (3 + 4 * i), 240, 140, 140);
            Build.Wire(b.Button, b.OnClick, 0, 0, 140, 140);
            // Both objects were created by Fill under the button. Passing false keeps the
            // counter's local placement when it moves into the star panel.
            b.StarsToUnlock.transform.SetParent(b.StarPanel.transform, false);
            // The frames take no raycasts, so a tap on them reaches the button beneath.
            b.Frames = Build.Many<Image>(b.transform, "Frame", 3, (f, k) => f.raycastTarget = false);
            b.GroundSprites = Build.Assets<Sprite>("Ground", 2);
            b.Anim.Anim.AddClip(new AnimationClip { name = "safe_opening" }, "safe_opening");
        });
        lobby.Clouds = new[] { Build.Object("Cloud0", lobby.transform).transform as RectTransform, Build.Object("Cloud1", lobby.transform).transform as RectTransform };
        lobby.CloudsDelta = Build.Width;
        lobby.Award.ResourceSprites = Build.Assets<Sprite>("Resource", (int)JourneyResourceName.Count);
        // The marker moves into the content, so it scrolls with the level buttons.
        lobby.PlayerMarker.transform.SetParent(content, false);
        // One step past the last level: with n levels the last is at 200 + 300·(n-1), and this is
        // at 200 + 300·n.
        var comingSoon = Build.Add<UICoomingSoonButton>(content, "ComingSoon", 200 + Step * config.Levels.Length, 0, 120, 120);
        Build.Wire(comingSoon.Btn, comingSoon.OnClick, 0, 0, 120, 120);

        // The bottom row runs at y -300 from x -560 to 560 in steps of 160. Wire takes the game
        // object and adds a Button when the component has none.
        Build.Wire(lobby.PlayerButton.gameObject, lobby.OnPlayer, -560, -300, 120, 120);
        Build.Wire(lobby.UpgradeButton.gameObject, lobby.UpgradeButton.OnUpgrage, -400, -300, 120, 120);
        Build.Wire(lobby.FortuneButton.gameObject, lobby.FortuneButton.OnClick, -240, -300, 120, 120);
        Build.Wire(lobby.BonusButton.gameObject, lobby.BonusButton.OnClick, -80, -300, 120, 120);
        Build.Wire(lobby.SaleButton.Button, lobby.OnSaleButtonClick, 80, -300, 120, 120);
        Build.Button(lobby.transform, "Vip", lobby.OnVipSubscription, 240, -300, 120, 120);
        Build.Place(lobby.VipPanel.transform, 0, 0, Build.Width, Build.Height);
        // Covers the whole VIP panel, so a tap anywhere on it reaches OnFullscreen.
        Build.Button(lobby.VipPanel.transform, "Fullscreen", lobby.VipPanel.OnFullscreen, 0, 0, Build.Width, Build.Height);
        Build.Button(lobby.transform, "Menu", lobby.OnMenu, 400, -300, 120, 120);
        Build.Button(lobby.transform, "Options", lobby.OnOptions, 560, -300, 120, 120);
    }

    /// <summary>The booster buttons of a dialog that starts a level, and the dialog about the boosters that they open.</summary>
    internal static UIBoosterButton[] Boosters(Transform canvas, Transform dialog)
    {
        // This order is shared by the info panels and the buttons, so panel i and button i
        // describe the same booster.
        var boosters = new[] { JourneyResourceName.Resistor, JourneyResourceName.MaxMultiplier, JourneyResourceName.StartMultiplier };
        // Each call adds its own info dialog to the canvas, so the level dialog here and any other
        // caller each get a separate one.
        var about = Build.Dialog<AboutBoosterDialog>(canvas);
        about.Panels = Build.Many<UIBoosterPanel>(about.transform, "BoosterInfo", boosters.Length, (p, i) => p.ResourceName = boosters[i]);
        Build.Button(about.transform, "Close", about.OnClose, 560, 300, 80, 80);
        return Build.Many<UIBoosterButton>(dialog, "Booster", boosters.Length, (b, i) =>
        {
            b.ResourceName = boosters[i];
            // Sized to every resource name, but only this booster's slot gets an image; the other
            // entries stay null.
            b.Icons = new Image[(int)JourneyResourceName.Count];
            b.Icons[(int)b.ResourceName] = Build.Add<Image>(b.transform, "Icon");
            // The three buttons sit at x -200, 0 and 200 of the dialog, each 160 px square.
            Build.Wire(b.gameObject, b.OnClick, -200 + 200 * i, 0, 160, 160);
        });
    }

    /// <summary>
    /// Also used by the Hog scene builder, which takes the lootbox panel from the bar it returns.
    /// </summary>
    internal static TopDialog Top(Transform canvas, MetagameConfig config)
    {
        var top = Build.Add<TopDialog>(canvas, "TopDialog", 0, 0, Build.Width, Build.Height);
        Build.Place(top.TopPanel.transform, 0, 310, Build.Width, 100);
        top.Elements = new[] { "Coins", "Gems", "Lives", "Stars" }.Select(n => Build.Object(n, top.TopPanel.transform)).ToArray();
        top.Panels = new TopDialogPanel[] { Build.Add<TopDialogPanel>(top.transform, "LifePanel"), Build.Add<ResourcePanel>(top.transform), Build.Add<ShopPanel>(top.transform) };
        // The Panels order must match TopDialog.PanelType's values. Otherwise the ShopPanel and
        // ResourcePanel casts below throw InvalidCastException.
        var life = top.Panels[(int)TopDialog.PanelType.Life];
        top.LivesTimer.transform.SetParent(life.transform, false);
        Build.Button(life.transform, "Close", life.OnClose, 560, 300, 80, 80);
        var shop = (ShopPanel)top.Panels[(int)TopDialog.PanelType.Shop];
        var products = config.ShopOffer.Items;
        shop.Offers = new GameObject[products.Length];
        for (int i = 0; i < products.Length; i++)
        {
            // Copied into a local so each lambda keeps its own ID. The for loop's i is one shared
            // variable, and it would read Length once the loop has ended.
            string id = products[i].ID;
            // Offers are spaced 300 px apart starting at x -300, so three fit at -300, 0 and 300.
            shop.Offers[i] = Build.Button(shop.transform, id, () => shop.OnBuy(id), -300 + 300 * i, 0, 240, 120).gameObject;
        }
        Build.Button(shop.transform, "Close", shop.OnClose, 560, 300, 80, 80);
        var resource = (ResourcePanel)top.Panels[(int)TopDialog.PanelType.Resource];
        Build.Button(resource.transform, "Buy", resource.OnBuy, 0, -100);
        Build.Wire(resource.FirstSlotButton, resource.OnBuyFirstSlot, -240, -100);
        // The first slot's count and cost are moved under its button, so they move with it.
        resource.FirstSlotCount.transform.SetParent(resource.FirstSlotButton.transform, false);
        resource.FirstSlotCost.transform.SetParent(resource.FirstSlotButton.transform, false);
        Build.Wire(resource.VideoButton, resource.OnVideo, 240, -100);
        Build.Wire(resource.ProductButton, resource.OnProduct, 0, -220);
        Build.Button(resource.transform, "Close", resource.OnClose, 560, 240, 80, 80);
        return top;
    }

    static void Dialogs(Transform canvas, MetagameConfig config)
    {
        var level = Build.Dialog<LevelDialog>(canvas);
        level.Stars = Build.Many<Image>(level.transform, "Star", 3);
        level.Buttons = Boosters(canvas, level.transform);
        Build.Button(level.transform, "Play", level.OnPlay, 0, -200);
        Build.Button(level.transform, "Close", level.OnClose, 560, 300, 80, 80);
        Build.Button(level.transform, "Info", level.OnInfo, -560, 300, 80, 80);

        var challenge = Build.Dialog<ChallengeDialog>(canvas);
        // One preview for each entry of the largest challenge group. An empty Challenges array
        // makes Max throw InvalidOperationException.
        challenge.LocationPreviews = Build.Many<UILocationPreview>(challenge.transform, "Location", config.Challenges.Max(c => c.Challenges.Length),
            (p, i) => p.MecanicIcons = Build.Assets<Sprite>("Mechanic", (int)LocationGameType.Count));
        Build.Button(challenge.transform, "Play", challenge.OnPlay, 0, -200);
        Build.Button(challenge.transform, "Close", challenge.OnClose, 560, 300, 80, 80);

        var bonus = Build.Dialog<BonusDialog>(canvas);
        bonus.Panels = Build.Many<UIBonusGiftPanel>(bonus.transform, "Gift", config.BonusConfig.Items.Length, (p, i) =>
        {
            p.Objects = new GameObject[0];
            // The gifts line up at y 0 from x -480, 120 px apart.
            Build.Wire(p.gameObject, p.OnClick, -480 + 120 * i, 0, 100, 100);
        });
        bonus.ResourceSprite = Build.Assets<Sprite>("Resource", (int)JourneyResourceName.Count);
        Build.Wire(bonus.FullscreenButton, bonus.OnFullscreen, 0, 0, Build.Width, Build.Height);
        bonus.FullscreenButton.transform.SetAsLastSibling(); // over the gifts: a tap anywhere takes the one picked
        Build.Button(bonus.transform, "Close", bonus.OnClose, 560, 300, 80, 80);

        var upgrade = Build.Dialog<UpgradeDialog>(canvas);
        // The hint's entry only times its button in a level: the dialog has no panel for it.
        var upgrades = config.UpgradesConfig.Where(u => u.Name != JourneyResourceName.Hint).ToArray();
        // One panel for each upgrade except the hint. The buy buttons start at x -480 and are
        // spaced 160 px.
        upgrade.Panels = Build.Many<UIUpgradePanel>(upgrade.transform, "Upgrade", upgrades.Length, (p, i) =>
        {
            p.ResourceName = upgrades[i].Name;
            Build.Wire(p.BuyButton, p.OnBuy, -480 + 160 * i, 0, 140, 80);
        });
        Build.Button(upgrade.transform, "Close", upgrade.OnClose, 560, 300, 80, 80);
        var options = Build.Dialog<OptionsDialog>(canvas);
        Build.Wire(options.SoundToggle.Button, options.OnSound, -200, 0);
        Build.Wire(options.MusicToggle.Button, options.OnMusic, 200, 0);
        Build.Button(options.transform, "Close", options.OnClose, 560, 300, 80, 80);
        var comingSoon = Build.Dialog<CoomingSoonDialog>(canvas);
        Build.Button(comingSoon.transform, "Info", comingSoon.OnInfo, 0, -200);
        Build.Button(comingSoon.transform, "Close", comingSoon.OnClose, 560, 300, 80, 80);
        var sale = Build.Dialog<SaleDialog>(canvas);
        // There is one page for each entry of the longest sale offer. Setup's i is a parameter, so
        // page 2's buy button always calls OnBuy(2).
        sale.Pages = Build.Many<UISalePage>(sale.transform, "Page", config.SaleOffers.Max(o => o.SaleConfigIDs.Length),
            (p, i) => Build.Button(p.transform, "BuyButton", () => sale.OnBuy(i), 0, -200));
        Build.Button(sale.transform, "Close", sale.OnClose, 560, 300, 80, 80);
        var vip = Build.Dialog<VipSubscriptionDialog>(canvas);
        Build.Button(vip.transform, "Buy", () => vip.OnBuy("vip"), 0, -200);
        Build.Button(vip.transform, "Close", vip.OnClose, 560, 300, 80, 80);
        var vipCase = Build.Dialog<VipDetectiveCaseDialog>(canvas);
        Build.Button(vipCase.transform, "Take", vipCase.OnTake, 0, -200);
        Build.Button(vipCase.transform, "Close", vipCase.OnClose, 560, 300, 80, 80);
        var tutorial = Build.Dialog<TutorialDialog>(canvas);
        // One object for each TutorialName from 0 through Completed, named after its value, so an
        // object's index equals its enum value.
        tutorial.Tutorials = Enumerable.Range(0, (int)TutorialName.Completed + 1).Select(i => Build.Object(((TutorialName)i).ToString(), tutorial.transform)).ToArray();
        Build.Button(tutorial.transform, "Next", tutorial.OnNext, 0, -200);
        var safe = Build.Dialog<Tutorial_Safe>(canvas);
        Build.Button(safe.transform, "Close", safe.OnClose, 560, 300, 80, 80);
    }
}
