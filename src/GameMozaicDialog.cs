/*
 * Runs the mosaic minigame. The scene background image is cut into a grid of cards, which are
 * shuffled so that none starts in its home slot; the player drags one card onto another to swap
 * them. Show hides the 3D worlds and picks the normal or widescreen layout. PrePlay sizes the grid
 * from the level config. Play slices the image and plays the field animation, whose end starts the
 * Shuffle coroutine that finally calls base.Play. Each card reports its landing through
 * CardOnPlaceEvent, which counts down _Remaining and wins at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameMozaicDialog : GameDialog
{
  /// <summary>
  /// Start delays fall in 0.1 to 0.6 s and each move takes 0.5 s, so the last card lands by 1.1 s,
  /// the wait used in Shuffle.
  /// </summary>
  public const float ShuffleMinTime = 0.1f;
  public const float ShuffleMaxTime = 0.6f;
  public const float ShuffleMoveTime = 0.5f;
  public const float CardMoveTime = 0.4f;

  public SimpleAnimationComponent FieldAnim;
  public RectTransform FieldPanelRT;
  public CanvasGroup FieldCanvasGroup; 
  public Image FieldPanelBlack;
  public UIBackImage Back;
  public RectTransform WideScreenRightPanelRT;
  public RectTransform CardsPanelRT;
  public GameMozaicLayout NormalScreenLayout;
  public GameMozaicLayout WideScreenLayout;
  public GameMozaicCard[] Cards;
  public RectTransform RightPanelBack;
  public RectTransform BottomPanelBack;
  private static GameMozaicDialog _Instance;

  private GameMozaicLayout _Layout;
  private Vector2 _BackSize;
  private Vector2 _BackSizeBig;

  /// <summary>
  /// Field panel size captured in Show; SetupSlice divides it into grid cells.
  /// </summary>
  private Vector2 _MaxSize;
  private int _SizeX;
  private int _SizeY;
  private int _Count;

  private GameMozaicCard _SelectedCard;

  private const int MinRowCount = 2;
  private const int MaxRowCount = 6;
  private const int MinColumnCount = 2;
  private const int MaxColumnCount = 6;

  private int _Remaining;

  public static GameMozaicDialog Instance
  {
    get { return _Instance; }
  }

  public GameMozaicLayout Layout
  {
    get { return _Layout; }
  }

  protected override void Awake()
  {
    base.Awake();
    _Instance = this;
  }

  private void OnDestroy()
  {
    _Instance = null;
  }

  private void Localize()
  {
    _Layout.Description.text = Localization.Get(StringName.MozaicDescription);
    _Layout.RemainingCaption.text = Localization.Get(StringName.RemainingCaption);
  }

  public override void Show()
  {
    base.Show();

    // Single touch and a zero drag threshold let a card follow the first touch at once.
    Input.multiTouchEnabled = false;
    EventSystem.current.pixelDragThreshold = 0;

    _MaxSize = FieldPanelRT.sizeDelta;

    CardsPanelRT.gameObject.SetActive(true);

    // The background size is read before and after it is set to the world sprite, and the
    // widescreen tweens move between these two sizes.
    _BackSize = Back.Picture.rectTransform.sizeDelta;
    Back.Setup(HogScene.Instance.World.BackSprite);
    _BackSizeBig = Back.Picture.rectTransform.sizeDelta;

    HogScene.Instance.World.gameObject.SetActive(false);
    HogScene.Instance.World2.gameObject.SetActive(false);
    LocationAPI.Instance.CameraWorld.gameObject.SetActive(false);
    LocationAPI.Instance.CameraWorld2.gameObject.SetActive(false);

    FieldCanvasGroup.alpha = 0f;
    FieldPanelBlack.enabled = false;
    if (Globals.WideScreen)
    {
      _Layout = WideScreenLayout;
      NormalScreenLayout.gameObject.SetActive(false);
      WideScreenLayout.gameObject.SetActive(true);

      // In widescreen the cards panel stops at the right panel's width from the right edge.
      CardsPanelRT.offsetMax = new Vector2(-RightPanelBack.sizeDelta.x, 0f);
    }
    else
    {
      _Layout = NormalScreenLayout;
      NormalScreenLayout.gameObject.SetActive(true);
      WideScreenLayout.gameObject.SetActive(false);

      FieldPanelRT.anchoredPosition = new Vector2(0f, 30f);
    }

    SetGameCommonLayout(_Layout);

    Localize();
  }

  public override void PrePlay()
  {
    base.PrePlay();

    LevelBaseConfig config = GameOptions.LevelBaseConfig;
    Setup(config.MozaicRowCount, config.MozaicColumnCount);

    _Layout.RemainingValue.text = _Count.ToString();

    // Input stays blocked from here until Shuffle finishes.
    UIManager.Instance.Block(false);
    _Layout.Anim.PlayForward(0f);

    ForwardBackAnim();
  }

  public override void Play()
  {
    SetupSlice();
    FieldAnim.ForwardEndedEvent = FieldForwardEndedHandler;
    FieldAnim.PlayForward(0f);
  }

  private void ForwardBackAnim()
  {
    if (!Globals.WideScreen)
    {
      return;
    }

    Vector2 delta = Back.Picture.rectTransform.sizeDelta;
    // One Vector3 carries x position, width and height for the tween, unpacked again in
    // UpdateImage.
    Vector3 from = new Vector3(0, delta.x, delta.y);

    // Shifts the picture left by half the right panel so it centers in the remaining area.
    float posX = -0.5f * WideScreenRightPanelRT.sizeDelta.x;
    Vector3 to = new Vector3(posX, _BackSize.x, _BackSize.y);

    iTween.ValueTo(this.gameObject, iTween.Hash("from", from,
                                                "to", to,
                                                "onupdatetarget", this.gameObject,
                                                "onupdate", "UpdateImage",
                                                "time", 0.8f * _Layout.Anim.LengthForward,
                                                "easetype", iTween.EaseType.easeInOutSine));
  }

  private void BackwardBackAnim()
  {
    if (!Globals.WideScreen)
    {
      return;
    }

    // Cards are hidden so only the full picture grows back.
    CardsPanelRT.gameObject.SetActive(false);

    Vector2 delta = Back.Picture.rectTransform.sizeDelta;
    float posX = Back.Picture.transform.localPosition.x;
    Vector3 from = new Vector3(posX, delta.x, delta.y);
    Vector3 to = new Vector3(0f, _BackSizeBig.x, _BackSizeBig.y);

    iTween.ValueTo(this.gameObject, iTween.Hash("from", from,
                                                "to", to,
                                                "onupdatetarget", this.gameObject,
                                                "onupdate", "UpdateImage",
                                                "time", 0.8f * _Layout.Anim.LengthForward,
                                                "easetype", iTween.EaseType.easeInOutSine));
  }

  private void UpdateImage(Vector3 value)
  {
    Back.Picture.rectTransform.anchoredPosition = new Vector2(value.x, 0f);
    Back.Picture.rectTransform.sizeDelta = new Vector2(value.y, value.z);
  }

  public override void ContinueGame()
  {
    base.ContinueGame();

    // Only the first _Count cards are in play; the rest were deactivated in SetupSlice.
    for(int i = 0; i < _Count; i++)
    {
      Cards[i].ContinueGame();
    }
  }

  protected override void Loose()
  {
    base.Loose();

    if(_SelectedCard != null)
    {
      _SelectedCard.Deselect();
      _SelectedCard = null;
    }

    for(int i = 0; i < _Count; i++)
    {
      Cards[i].CancelDrag();
    }
  }

  private void FieldForwardEndedHandler()
  {
    // Cleared so the shuffle starts only once.
    FieldAnim.ForwardEndedEvent = null;
    FieldPanelBlack.enabled = true;
    StartCoroutine(Shuffle());
  }

  private void RandomSwap(List<int> list, int index)
  {
    int value = list[index];
    // index2 can equal index, in which case the swap leaves the list unchanged.
    int index2 = Random.Range(0, list.Count);
    list[index] = list[index2];
    list[index2] = value;
  }

  private IEnumerator Shuffle()
  {
    List<int> list = new List<int>(_Count);
    for(int i = 0; i < _Count; i++)
    {
      list.Add(i);
    }

    for(int i = 0; i < _Count; i++)
    {
      RandomSwap(list, i);
    }

    // Repeats until list[i] differs from i for every i, so every card starts out of place; each
    // pass swaps the first fixed point it finds, then scans again.
    bool extraSwap = true;
    do
    {
      int i = 0;
      for(; i < _Count; i++)
      {
        if(list[i] == i)
        {
          RandomSwap(list, i);
          break;
        }
      }

      if(i == _Count)
      {
        extraSwap = false;
      }
    }
    while(extraSwap);
    
    for (int i = 0; i < _Count; i++)
    {
      int index = list[i];
      float time = Random.Range(ShuffleMinTime, ShuffleMaxTime);
      // Card i goes to slot list[i], taking its target from that card's current local position.
      Cards[i].CardOnPlaceEvent = CardOnPlaceEvent;
      Cards[i].CurrentIndex = index;
      Cards[i].MoveTo(time, Cards[index].RT.localPosition, ShuffleMoveTime, false);
    }

    yield return new WaitForSeconds(1.1f);

    UIManager.Instance.Unblock();
    base.Play();
  }

  private void CardOnPlaceEvent(GameMozaicCard card, bool rightPosition)
  {
    // The first landing after a swap or hint lifts the input block set for that move.
    if(_WaitLastMove)
    {
      UIManager.Instance.Unblock();
      _WaitLastMove = false;
    }

    var pos3D = card.RT.position;
    Vector2 pos = new Vector2(pos3D.x, pos3D.y); 

    if (!rightPosition)
    {
      Miss(pos, true);
      return;
    }

    Take(pos);

    _Remaining--;

    _Layout.RemainingValue.text = _Remaining.ToString();
    // Example: 12 cards with 3 left gives progress 1 - 3/12 = 0.75.
    _Progress = 1f - (float)_Remaining / (float)_Count;

    if (_Remaining == 0)
    {
      // Input is blocked while the layout animation and background tween reverse; WaitCoroutine
      // calls Win one second later.
      BeforeWin();
      UIManager.Instance.Block(false);
      StartCoroutine(WaitCoroutine());
      _Layout.Anim.PlayBackward();
      BackwardBackAnim();
    }
  }

  private IEnumerator WaitCoroutine()
  {
    yield return new WaitForSeconds(1f);
    UIManager.Instance.Unblock();
    Win();
  }

  private void Setup(int cardsRowCount, int cardsColumnCount)
  {
    // Config values are clamped to 2..6, so the grid holds 4 to 36 cards, and Cards must have at
    // least that many entries.
    _SizeX = Mathf.Clamp(cardsColumnCount, MinColumnCount, MaxColumnCount);
    _SizeY = Mathf.Clamp(cardsRowCount, MinRowCount, MaxRowCount);
    _Count = _SizeX * _SizeY;

    _Remaining = _Count;
  }

  private void SetupSlice()
  {
    int index = 0;

    Vector2 fieldSize = new Vector2(_MaxSize.x / _SizeX, _MaxSize.y / _SizeY);
    Vector2 cardSize = fieldSize;
    Vector2 backSize = Back.Picture.rectTransform.sizeDelta;
    // Each card shows a window of the background sprite. For example, a 600-wide field in 3
    // columns over a 1200-wide background gives a cell width of 200 and a UV width of 200/1200 ≈
    // 0.167.
    Vector2 uvSize = new Vector2(cardSize.x / backSize.x, cardSize.y / backSize.y);

    // Center of the top-left cell, measured from the field center.
    Vector2 firstPos = new Vector2(-0.5f * _MaxSize.x + 0.5f * fieldSize.x, 
                                  0.5f * _MaxSize.y - 0.5f * fieldSize.y);

    if (!Globals.WideScreen)
    {
      // Adds the 30-unit offset that Show gives the field in the normal layout.
      firstPos.y += FieldPanelRT.anchoredPosition.y;
    }
    
    for (int j = 0; j < _SizeY; j++)
    {
      for (int i = 0; i < _SizeX; i++)
      {
        // Row-major order, so a card's index is j * _SizeX + i.
        Vector2 pos = firstPos + new Vector2(fieldSize.x * i, -fieldSize.y * j);

        Cards[index].RT.anchoredPosition = pos;
        Cards[index].RT.sizeDelta = cardSize;

        Cards[index].Image.sprite = Back.Picture.sprite;
        Cards[index].Image.sizeUV = uvSize;
        // Turns the card's position into a UV center, with the background's center at UV 0.5.
        Cards[index].Image.centerUV = new Vector2(pos.x / backSize.x, pos.y / backSize.y) + 0.5f * Vector2.one;

        Cards[index].Setup(index);
        Cards[index].MoveEvent = MoveHandler;
        Cards[index].ReleaseEvent = ReleaseHandler;
        index++;
      }
    }

    // Unused cards stay hidden so they cannot be dragged or hit-tested.
    for(int i = index; i < Cards.Length; i++)
    {
      Cards[i].gameObject.SetActive(false);
    }
  }

  private void MoveHandler(GameMozaicCard card, PointerEventData eventData)
  {
    // The other interactable card under the pointer becomes the highlighted drop target.
    GameMozaicCard selectedCard = GetCard(card, eventData);

    if(_SelectedCard != null)
    {
      _SelectedCard.Deselect();
    }

    if(selectedCard != null)
    {
      _SelectedCard = selectedCard;
      _SelectedCard.Select();
    }
  }

  private void ReleaseHandler(GameMozaicCard card, PointerEventData eventData)
  {
    GameMozaicCard prevCard = GetCard(card, eventData);

    if(_SelectedCard != null)
    {
      _SelectedCard.Deselect();
    }

    // Input stays blocked until a moved card reports back through CardOnPlaceEvent.
    UIManager.Instance.Block(false);
    _WaitLastMove = true;

    if(prevCard == null)
    {
      // return card to place
      card.MoveTo(0f, card.OriginPos, CardMoveTime, true);
    }
    else
    {
      // The two cards exchange CurrentIndex, and each moves to the other's OriginPos.
      int prevIndex = prevCard.CurrentIndex;

      prevCard.CurrentIndex = card.CurrentIndex;
      prevCard.MoveTo(0f, card.OriginPos, CardMoveTime, false);

      card.CurrentIndex = prevIndex;
      card.MoveTo(0f, prevCard.OriginPos, CardMoveTime, true);
    }
  }

  private GameMozaicCard GetCard(GameMozaicCard original, PointerEventData eventData)
  {
    for(int i = 0; i < _Count; i++)
    {
      // The dragged card itself and non-interactable cards are never drop targets.
      if(Cards[i] == original || !Cards[i].Interactable)
      {
        continue;
      }

      bool contain = RectTransformUtility.RectangleContainsScreenPoint(Cards[i].RT, eventData.position, 
                                                                       eventData.pressEventCamera);

      if(contain)
      {
        return Cards[i];
      }
    }

    return null;
  }

  /// <summary>
  /// A hint takes the first unplaced card and finds the card holding its home slot (CurrentIndex
  /// equal to card.Index). It then swaps the two so the first card lands home.
  /// </summary>
  protected override void UseHint()
  {
    base.UseHint();

    if (_Remaining == 0)
    {
      Debug.LogError("No mozaic card");
      return;
    }

    for(int i = 0; i < _Count; i++)
    {
      GameMozaicCard card = Cards[i];

      if (card.IsPlaced || !card.Interactable)
      {
        continue;
      }

      GameMozaicCard cardFromIndex = null;
      for(int j = 0; j < _Count; j++)
      {
        cardFromIndex = Cards[j];

        if(cardFromIndex.IsPlaced || !cardFromIndex.Interactable)
        {
          // Reset so a scan that finds no match leaves null.
          cardFromIndex = null;
          continue;
        }

        if(cardFromIndex.CurrentIndex == card.Index)
        {
          break;
        }
      }

      if(cardFromIndex == null)
      {
        continue;
      }

      UIManager.Instance.Block(false);
      _WaitLastMove = true;

      int index = cardFromIndex.CurrentIndex;

      cardFromIndex.CurrentIndex = card.CurrentIndex;
      cardFromIndex.MoveTo(0f, card.OriginPos, CardMoveTime, false);

      card.CurrentIndex = index;
      card.MoveTo(0f, cardFromIndex.OriginPos, CardMoveTime, true);
      break;
    }
  }
}
