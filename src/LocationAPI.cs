/*
 * A per-scene hub that holds cameras, prefabs and effect assets and exposes itself through a
 * static Instance. Awake sets Instance and enables multi-touch only when zoom is allowed. Start
 * picks the active game dialog from the level's game type. The class also maps screen points to
 * canvas coordinates and sets up the top dialog to sell a resource.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class LocationAPI : MonoBehaviour
{
	private static LocationAPI _Instance;

	public Camera CameraWorld;
    public Camera CameraWorld2;
    public RectTransform CanvasRect;
    public GameObject MissClickedPrefab;
    public GameObject HintEffectPrefab;
    public GameObject ScorePrefab;
    public GameObject TakePrefab;
    public Material HighlightMat;
    public AudioSource AudioTimer;
    public AnimationClip ObjectPick;
	public AnimationClip ObjectShadowDisappear;

	GameDialog _GameDialog;

	public static LocationAPI Instance
	{
		get
		{
			return _Instance;
		}
	}


	void Awake()
	{
		// Instance is null before Awake runs; the most recent Awake sets it.
		_Instance = this;

		Input.multiTouchEnabled = HogRules.UseZoom;
	}
	void OnDestroy()
	{
		// Clears the static reference so it does not outlive the scene object.
		_Instance = null;
	}
	void Start()
	{
		// GameDialog stays null until Start runs, and stays null for any game type not listed
		// here.
		switch (GameOptions.LevelBaseConfig.GameType)
		{
			case LocationGameType.Words:
			case LocationGameType.WordsShuffle:
			case LocationGameType.Icons:
			case LocationGameType.Pairs:
				_GameDialog = GameHogDialog.Instance;
				break;
			case LocationGameType.Differences:
				_GameDialog = GameDifferencesDialog.Instance;
				break;
			case LocationGameType.Mozaic:
				_GameDialog = GameMozaicDialog.Instance;
				break;
			case LocationGameType.Cards:
				_GameDialog = GameCardsDialog.Instance;
				break;
		}

	}

	public GameDialog GameDialog
	{
		get
		{
			return _GameDialog;
		}
	}

	/// <summary>
	/// The result is measured from the canvas centre in canvas units. Example: a 1920x1080 screen,
	/// canvas size 1000x500 and screen point (960,270) give sp (0.5,0.25), so the result is
	/// (0,-125).
	/// </summary>
	public Vector2 ScreenToCanvas(Vector2 screenPos)
	{
		Vector2 sp = new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height);

		return new Vector2(sp.x * CanvasRect.sizeDelta.x - 0.5f * CanvasRect.sizeDelta.x, sp.y * CanvasRect.sizeDelta.y - 0.5f * CanvasRect.sizeDelta.y);
	}

	/// <summary>
	/// Stars and lives are always hidden. Gem cost is checked before coin cost, so only one
	/// currency is shown. When both costs are zero, neither currency element is toggled.
	/// </summary>
	public void ShowBuyResourcePanel(JourneyResourceName resourceName)
    {
        TopDialog.Instance.GetElement(TopDialog.ElementName.Stars).SetActive(false);
        TopDialog.Instance.GetElement(TopDialog.ElementName.Lives).SetActive(false);

        JourneyResourceShopConfig config = DataBase.MetagameConfig.GetResourceShopConfig(resourceName);
        if (config.GemCost > 0)
        {
            TopDialog.Instance.GetElement(TopDialog.ElementName.Coins).SetActive(false);
            TopDialog.Instance.GetElement(TopDialog.ElementName.Gems).SetActive(true);

            GameObject element = TopDialog.Instance.GetElement(TopDialog.ElementName.Gems);
            var rectTransform = element.GetComponent<RectTransform>();
            // Both anchors move to the top-left and x is set to 0, pinning the element to the left
            // edge while it keeps its vertical position.
            rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0, 1);
            var pos = rectTransform.anchoredPosition;
            pos.x = 0;
            rectTransform.anchoredPosition = pos;

        }
        else if (config.CoinCost > 0)
        {
            TopDialog.Instance.GetElement(TopDialog.ElementName.Gems).SetActive(false);
            TopDialog.Instance.GetElement(TopDialog.ElementName.Coins).SetActive(true);

            GameObject element = TopDialog.Instance.GetElement(TopDialog.ElementName.Coins);
            var rectTransform = element.GetComponent<RectTransform>();
            rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0, 1);
            var pos = rectTransform.anchoredPosition;
            pos.x = 0;
            rectTransform.anchoredPosition = pos;
        }

        // The shop and top dialog are configured before Show. ResourcePanel is set up before the
        // resource panel is displayed, so it opens with the right resource.
        ShopPanel.Instance.MakeCenterAligned();
        TopDialog.Instance.GetPanel(TopDialog.PanelType.Shop).OnlyHidePanelOnClose = true;
        TopDialog.Instance.Show();

        ResourcePanel.Instance.Setup(resourceName, false);
        TopDialog.Instance.ShowPanel(TopDialog.PanelType.Resource, false, true);
    }
}
