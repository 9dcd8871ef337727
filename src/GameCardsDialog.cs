/*
 * Runs a memory card-matching mini-game: Show picks a wide or normal layout, shrinks the card
 * panel beside that layout's side panel, wires card events, reserves safe-area margins and then
 * Setup deals sprite pairs onto a grid scaled to fit. ClickHandler tracks clicks and
 * RotatedFrontHandler checks each pair once the second card has turned face up. A match locks both
 * cards and advances progress, and a mismatch turns both back. _FirstCard, _FirstClicked and
 * _CanUseHint carry the state of the current pair between these handlers, and UseHint, UseCompass
 * and GetCard read it to find the partner of the open card or the next open pair.
 */
using UnityEngine;

public class GameCardsDialog: GameDialog
{
	public Camera UICamera;
	[Header("Content")]
	public Sprite[] Sprites;
	public GameCardsCard[] Cards;
	[Header("UI")]
	public RectTransform RightPanelBack;
	public RectTransform BottomPanelBack;
	public RectTransform CardsPanelRT;
	public GameCardsLayout WideScreenLayout;
	public GameCardsLayout NormalScreenLayout;
	public UICompassCard Compass;
	public float CardSizeX = 167;
	public float CardSizeY = 208;
	public System.Action<GameCardsCard> CardChagedEvent;
	GameCardsLayout _Layout;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so other code sees null once the dialog is destroyed.
	/// </summary>
	static GameCardsDialog _Instance;
	public static GameCardsDialog Instance
	{
		get
		{
			return _Instance;
		}
	}

	bool _CanUseHint;
	/// <summary>
	/// True once one card of the current pair has been clicked and the second click has not yet
	/// arrived.
	/// </summary>
	bool _FirstClicked;
	float _MarginTop;
	float _MarginBottom;
	float _MarginLeft;
	float _MarginRight;
	/// <summary>
	/// Pairs still unmatched, not cards; progress and the win check both use it.
	/// </summary>
	int _Remaining;
	int _TotalCards;
	/// <summary>
	/// The face-up card waiting for its partner; it is set only after that card's turn animation
	/// ends.
	/// </summary>
	GameCardsCard _FirstCard;

	protected override void Awake()
	{
		base.Awake();
		_Instance = this;
	}

	void OnDestroy()
	{
		_Instance = null;
	}

	void Start()
	{
		Hide();
	}

	public override void Show()
	{
		base.Show();
		Input.multiTouchEnabled = false;
		LocationAPI.Instance.CameraWorld.gameObject.SetActive(false);
		LocationAPI.Instance.CameraWorld2.gameObject.SetActive(false);
		if(Globals.WideScreen)
		{
			_Layout = WideScreenLayout;
			NormalScreenLayout.gameObject.SetActive(false);
			// посчитать размер доступной для раскладки области
			CardsPanelRT.offsetMax = new Vector2(-RightPanelBack.sizeDelta.x, 0.0f);
		}
		else
		{
			_Layout = NormalScreenLayout;
			WideScreenLayout.gameObject.SetActive(false);
			// посчитать размер доступной для раскладки области
			CardsPanelRT.offsetMin = new Vector2(0, BottomPanelBack.sizeDelta.y);
		}
		SetGameCommonLayout(_Layout);

		for(int i = 0; i < Cards.Length; ++i)
		{
			Cards[i].RotatedFrontEvent = RotatedFrontHandler;
			Cards[i].ClickEvent = ClickHandler;
		}
		_FirstCard = null;
		_FirstClicked = false;
		_CanUseHint = true;

		// Base margin is 4% of screen height, rounded up: a height of 1080 gives 43.2, which
		// becomes 44 pixels on every side.
		_MarginTop = _MarginBottom = _MarginLeft = _MarginRight = Mathf.Ceil(Screen.height * 0.04f);
		var safeArea = Screen.safeArea;
		// Only the left margin absorbs the larger side inset, but Setup subtracts left and right
		// together, so the width still loses both base margins plus that inset.
		_MarginLeft += Mathf.Max(safeArea.xMin, Screen.width - safeArea.xMax);
		_MarginTop += Screen.height - safeArea.yMax;
		_MarginBottom += safeArea.yMin;

		Localize();
		Setup();
		Compass.gameObject.SetActive(false);
	}

	void Localize()
	{
		_Layout.Description.text = Localization.Get(StringName.GameCardDescription);
		_Layout.RemainingCaption.text = Localization.Get(StringName.RemainingCaption);
	}

	public override void PrePlay()
	{
		base.PrePlay();
		_Layout.Anim.PlayForward();
	}

	public override void Play()
	{
		base.Play();
	}

	void Setup()
	{
		int rows = GameOptions.LevelBaseConfig.CardsRowCount;
		int cols = GameOptions.LevelBaseConfig.CardsColumnCount;
		// Integer division drops an odd card: a 3 by 3 grid gives 9 cards and 4 pairs, so only 8
		// cards get a face.
		_TotalCards = rows * cols;
		_Remaining = _TotalCards / 2;
		_Layout.Remaining.text = _Remaining.ToString();
		// Sprite ids 0 to _Remaining minus 1 form the pool from which each pair draws its face.
		Set<int> uniqueIndexes = new Set<int>(Sprites.Length);
		for(int i = 0; i < _Remaining; ++i)
		{
			uniqueIndexes.Add(i);
		}

		Set<int> indexes = new Set<int>(2 * _Remaining);
		for(int i = 0; i < 2 * _Remaining; ++i)
		{
			indexes.Add(i);
		}

		// Cards past the dealt pairs are hidden; the deal loop below reactivates the ones it uses.
		for(int i = 2 * _Remaining; i < Cards.Length; ++i)
		{
			Cards[i].gameObject.SetActive(false);
		}

		// размер раскладки
		Vector2 layoutSize = new Vector2(CardSizeX * cols, CardSizeY * rows);
		// размер доступной области
		float height = 2.0f * UICamera.orthographicSize;
		// World units per screen pixel, used to turn the pixel margins into the camera's units; a
		// size of 5 on a 1000 pixel screen gives 0.01.
		float pixel = height / Screen.height;
		float left = _MarginLeft * pixel;
		float right = _MarginRight * pixel;
		float top = _MarginTop * pixel;
		float bottom = _MarginBottom * pixel;
		Vector2 availableSize = new Vector2(Screen.width * height / Screen.height - left - right, height - top - bottom);
		if(Globals.WideScreen)
		{
			availableSize.x -= RightPanelBack.sizeDelta.x;
		}
		else
		{
			availableSize.y -= BottomPanelBack.sizeDelta.y;
		}

		// коэффициент масштабирования
		float scale = 1.0f;
		// The axis with the larger overflow ratio decides the scale: 835 by 832 into 700 by 900
		// gives ratios 1.19 and 0.92, so width wins and the scale is about 0.84.
		if(layoutSize.x / availableSize.x >= layoutSize.y / availableSize.y)
		{
			scale = availableSize.x / layoutSize.x;
		}
		else
		{
			scale = availableSize.y / layoutSize.y;
		}
		// The grid is only shrunk, never enlarged past its natural card size.
		scale = Mathf.Min(scale, 1.0f);

		int index = 0;
		// Centres the grid on the panel: with 4 columns the first card sits at minus 250.5 and the
		// last at plus 250.5. Row 0 gets the smallest y.
		Vector2 offset = new Vector2(-CardSizeX * (cols * 0.5f - 0.5f), -CardSizeY * (rows * 0.5f - 0.5f));
		offset *= scale;
		for(int r = 0; r < rows; ++r)
		{
			for(int c = 0; c < cols; ++c)
			{
				Cards[index].RT.localScale = new Vector3(scale, scale, 1.0f);
				Cards[index].RT.anchoredPosition = offset + new Vector2(c * CardSizeX * scale, r * CardSizeY * scale);
				index++;
			}
		}

		// Each pass takes a random sprite id and two random slots, so every sprite appears on
		// exactly two cards.
		for(int i = 0; i < _Remaining; ++i)
		{
			int spriteIndex = UnityEngine.Random.Range(0, uniqueIndexes.Count);
			int sprite = uniqueIndexes.ExtractAt(spriteIndex);

			int randomCardIndex1 = UnityEngine.Random.Range(0, indexes.Count);
			int cardIndex1 = indexes.ExtractAt(randomCardIndex1);
			Cards[cardIndex1].gameObject.SetActive(true);
			Cards[cardIndex1].Show(sprite, Sprites[sprite]);

			int randomCardIndex2 = UnityEngine.Random.Range(0, indexes.Count);
			int cardIndex2 = indexes.ExtractAt(randomCardIndex2);
			Cards[cardIndex2].gameObject.SetActive(true);
			Cards[cardIndex2].Show(sprite, Sprites[sprite]);
		}
	}

	void ClickHandler(GameCardsCard card)
	{
		// The second click blocks UI input until RotatedFrontHandler sees that card face up, so a
		// third card can't be opened mid-check.
		card.BackPanelHighlight.gameObject.SetActive(false);
		if(!_FirstClicked)
		{
			_CanUseHint = false;
			_FirstClicked = true;
		}
		else
		{
			_WaitLastMove = true;
			UIManager.Instance.Block();
		}
	}

	protected override bool CanUseHint()
	{
		return _CanUseHint;
	}

	void RotatedFrontHandler(GameCardsCard card)
	{
		if(_Remaining == 0)
		{
			// последнюю карту не переворачиваем, так как уже завершили игру
			return;
		}
		// Hints were turned off by the click and come back only once the card faces up.
		_CanUseHint = true;
		if(_FirstCard == null)
		{
			_FirstCard = card;
		}
		else
		{
			_FirstClicked = false;
			_WaitLastMove = false;
			UIManager.Instance.Unblock();
			// Cards are equal when they carry the same sprite index given by Setup.
			if(_FirstCard.Index == card.Index)
			{
				_FirstCard.Button.interactable = false;
				card.Button.interactable = false;
				_FirstCard = null;
				_Remaining--;
				_Layout.Remaining.text = _Remaining.ToString();
				// With 20 cards and 7 pairs left, progress is 1 minus 14/20, which is 0.3.
				_Progress = 1.0f - 2.0f * _Remaining / _TotalCards;
				Take(card.transform.position);
				if(_Remaining == 0)
				{
					BeforeWin();
					// Input stays blocked during WaitCoroutine's one-second delay and is released
					// just before Win.
					UIManager.Instance.Block();
					StartCoroutine(WaitCoroutine());
					_Layout.Anim.PlayBackward();
				}
			}
			else
			{
				Miss(card.transform.position, false);
				_FirstCard.TurnToBack();
				card.TurnToBack();
				_FirstCard = null;
			}
		}
		// Listeners get the card GetCard would now point at, after this pair's outcome is applied.
		if(CardChagedEvent != null)
		{
			CardChagedEvent(GetCard());
		}
	}

	System.Collections.IEnumerator WaitCoroutine()
	{
		Compass.Hide();
		yield return new WaitForSeconds(1.0f);
		UIManager.Instance.Unblock();
		Win();
	}

	protected override void UseHint()
	{
		base.UseHint();
		if(_Remaining == 0)
		{
			Debug.LogError("nothing to hint");
			return;
		}
		if(_FirstCard != null)
		{
			// With one card open, the hint clicks its partner. Otherwise the else branch takes the
			// first interactable card and the next interactable card with the same index, and
			// clicks both.
			for(int i = 0; i < _TotalCards; ++i)
			{
				var c = Cards[i];
				if(_FirstCard == c)
				{
					continue;
				}
				if(_FirstCard.Index == c.Index)
				{
					c.OnClick();
					break;
				}
			}
		}
		else
		{
			GameCardsCard first = null;
			for(int i = 0; i < _TotalCards; ++i)
			{
				if(first == null)
				{
					if(Cards[i].Interactable)
					{
						first = Cards[i];
					}
				}
				else
				{
					if(Cards[i].Interactable && Cards[i].Index == first.Index)
					{
						first.OnClick();
						Cards[i].OnClick();
						break;
					}
				}
			}
		}
	}

	protected override void UseCompass()
	{
		base.UseCompass();
		// The handler removes itself when the compass button's work ends, so each use adds only
		// one short-lived subscription.
		_Layout.CompassButton.WorkEndEvent += CompassWordEndHandler;
		var card = GetCard();
		Compass.Show(CardsPanelRT, card);
	}

	GameCardsCard GetCard()
	{
		// Prefers the unmatched partner of the open card, else the first interactable card. It
		// returns null when no card is interactable.
		GameCardsCard card = null;
		for(int i = 0; i < _TotalCards; ++i)
		{
			if(_FirstCard == null)
			{
				if(Cards[i].Interactable)
				{
					card = Cards[i];
					break;
				}
			}
			else
			{
				if(_FirstCard != Cards[i] && Cards[i].Interactable)
				{
					if(Cards[i].Index == _FirstCard.Index)
					{
						card = Cards[i];
						break;
					}
				}
			}
		}
		if(card == null)
		{
			for(int i = 0; i < _TotalCards; ++i)
			{
				if(Cards[i].Interactable)
				{
					card = Cards[i];
					break;
				}
			}
		}
		return card;
	}

	void CompassWordEndHandler()
	{
		_Layout.CompassButton.WorkEndEvent -= CompassWordEndHandler;
		Compass.Hide();
	}

}
