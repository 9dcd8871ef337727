using UnityEngine;
using TMPro;

/// <summary>
/// The bar over the screen with the player's coins, gems, lives and stars, and the panels that open
/// from it (lives, a resource to buy, the shop) plus the lootbox. Hiding it hides its panels and
/// raises HidedEvent.
/// </summary>
public class TopDialog : Dialog
{
	public enum PanelType
	{
		Life,
		Resource,
		Shop
	}

	public enum ElementName
	{
		Coins,
		Gems,
		Lives,
		Stars
	}

	/// <summary>
	/// Indexed by PanelType.
	/// </summary>
	public TopDialogPanel[] Panels;
	/// <summary>
	/// Indexed by ElementName.
	/// </summary>
	public GameObject[] Elements;
	public GameObject TopPanel;
	public LootboxPanel LootboxPanel;
	public RectTransform StarOriginRT;
	public TextMeshProUGUI StarsCount;
	public TextMeshProUGUI CoinsCount;
	public TextMeshProUGUI GemsCount;
	public TextMeshProUGUI LivesCount;
	/// <summary>
	/// On the life panel: the time until the next life comes.
	/// </summary>
	public TextMeshProUGUI LivesTimer;

	#region Private Members

	private static TopDialog _Instance;

	#endregion

	#region Public Members

	public static TopDialog Instance
	{
		get { return _Instance; }
	}

	#endregion

	#region Unity Methods

	protected override void Awake()
	{
		base.Awake();
		_Instance = this;
	}

	private void OnDestroy()
	{
		_Instance = null;
	}

	/// <summary>
	/// The counters follow the profile's changes while the dialog is shown.
	/// </summary>
	private void OnEnable()
	{
		Profile.CoinsChangedEvent += ResourceChangedHandler;
		Profile.DiamondsChangedEvent += ResourceChangedHandler;
		Profile.StarsChangedEvent += ResourceChangedHandler;
		Profile.ChangedLivesEvent += UpdateCounters;
	}

	private void OnDisable()
	{
		Profile.CoinsChangedEvent -= ResourceChangedHandler;
		Profile.DiamondsChangedEvent -= ResourceChangedHandler;
		Profile.StarsChangedEvent -= ResourceChangedHandler;
		Profile.ChangedLivesEvent -= UpdateCounters;
	}

	private void ResourceChangedHandler(int oldValue, int newValue, string contentType, string contentID)
	{
		UpdateCounters();
	}

	private void UpdateCounters()
	{
		CoinsCount.text = Profile.Coins.ToString();
		GemsCount.text = Profile.Gems.ToString();
		LivesCount.text = Profile.Lives.ToString();
		LivesTimer.text = Utils.TimeToStringClever(Profile.Data.NextLifeTimer);
		StarsCount.text = Profile.Stars.ToString();
	}

	/// <summary>
	/// Hidden in Start rather than Awake, so the panels inside it get their Awake first.
	/// </summary>
	private void Start()
	{
		Hide();
	}

	#endregion

	#region Public Methods

	public override void Show()
	{
		base.Show();

		UpdateCounters();
	}

	/// <summary>
	/// Shows the dialog with the bar itself on or off.
	/// </summary>
	public void Show(bool topPanel)
	{
		Show();

		TopPanel.SetActive(topPanel);
	}

	public override void Hide()
	{
		base.Hide();

		HidePanels();

		if (HidedEvent != null)
		{
			HidedEvent();
		}
	}

	/// <summary>
	/// Closes every open panel and leaves the bar.
	/// </summary>
	public void HidePanels()
	{
		for (int i = 0; i < Panels.Length; ++i)
		{
			Panels[i].Hide();
		}
	}

	/// <summary>
	/// keepOthers leaves the panels already open under this one; hideDialogOnClose closes the whole
	/// dialog with the panel, for screens that showed the dialog only for it.
	/// </summary>
	public void ShowPanel(PanelType type, bool keepOthers = false, bool hideDialogOnClose = false)
	{
		TopDialogPanel panel = GetPanel(type);

		for (int i = 0; i < Panels.Length; ++i)
		{
			if (keepOthers == false && Panels[i] != panel)
			{
				Panels[i].Hide();
			}
		}

		panel.HideDialogOnClose = hideDialogOnClose;
		panel.Show();
	}

	public TopDialogPanel GetPanel(PanelType type)
	{
		return Panels[(int)type];
	}

	public GameObject GetElement(ElementName name)
	{
		return Elements[(int)name];
	}

	#endregion
}
