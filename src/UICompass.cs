/*
 * A draggable compass that points toward a randomly chosen remaining item. Show picks a target,
 * highlights it, and centers the compass inside the given rect, inset by Border. Update turns the
 * arrow toward the target, fades the arrow out and the target's outline in as the compass nears
 * it, and fades the whole widget in or out. When the target is picked in either world a new one is
 * chosen; when none remain, the compass hides and raises EndWorkEvent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICompass : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
  private const float MaxDegreesPerSecond = 180f;
  private const float Border = 80f;
  /// <summary>
  /// Both limits are squared distances, compared with sqrMagnitude: 112 and 250 units.
  /// </summary>
  private const float MinDistance = 112f * 112f;
  private const float MaxDistance = 250f * 250f;

  public RectTransform RT;
  public Transform ArrowTM;
  public CanvasGroup CanvasGroup;
  public Image Arrow;
  public GameObject DifferencePanel;
  public Transform DifferenceIconTM;

  private int _PropertyID;
  public System.Action EndWorkEvent;
  private bool _Subscribed;

  private Vector3 _Min;
  private Vector3 _Max;

  private ItemWorldPair _Item;
  private HogGroup _HogGroup;
  private float _Angle;
  private Color _ArrowColor = Color.white;
  /// <summary>
  /// Outline color of the target; its alpha is recomputed each frame, then scaled by _ColorA.
  /// </summary>
  private Color _Color = new Color(0f, 1f, 0.007843138f);
  private float _ColorA = 0.8235294f;
  private bool _Hide;
  private int _DragTreshold;
  private Vector3 _DragOffset;
  private float _Z;

  public bool IsVisible
  {
    get { return gameObject.activeSelf; }
  }

  private void Awake()
  {
    // Saved so EndDrag can restore the threshold that OnPointerDown sets to zero.
    _DragTreshold = EventSystem.current.pixelDragThreshold;
    _PropertyID = Shader.PropertyToID("_OutlineColor");
    DifferencePanel.SetActive(GameOptions.LevelBaseConfig.GameType == LocationGameType.Differences);
  }

  void Update()
  {
    if (_HogGroup != null)
    {
      Vector3 pos = _Item.World.GetItemPosition(_HogGroup);
      Vector3 delta = pos - transform.position;
      // Only x and y count toward the distance.
      delta.z = 0f;

      float distance = delta.sqrMagnitude;

      _Color.a = 0f;

      if (distance >= MinDistance)
      {
        _ArrowColor.a += 10f * Time.deltaTime;

        // Atan2 measures from the +x axis; subtracting 90 gives the rotation for an arrow that
        // points up at angle zero.
        float angle = 180 / Mathf.PI * Mathf.Atan2(delta.y, delta.x) - 90f;
        // LerpAngle takes the short way round, so the arrow does not spin through 360 at the wrap.
        _Angle = Mathf.LerpAngle(_Angle, angle, 5f * Time.deltaTime);
        ArrowTM.localEulerAngles = new Vector3(0f, 0f, _Angle);

        if (distance < MaxDistance)
        {
          // Example: at distance 150 (22500) the alpha is 1 - (22500 - 12544) / (62500 - 12544) ≈
          // 0.80, before scaling by _ColorA.
          _Color.a = 1f - (distance - MinDistance) / (MaxDistance - MinDistance);
        }
      }
      else
      {
        // Inside MinDistance the outline is fully lit and the arrow fades out.
        _Color.a = 1f;
        _ArrowColor.a -= 10f * Time.deltaTime;
      }

      _ArrowColor.a = Mathf.Clamp01(_ArrowColor.a);
      Arrow.color = _ArrowColor;
      _Color.a *= _ColorA;
      _HogGroup.HighlighMaterial.SetColor(_PropertyID, _Color);
    }

    if (_Hide)
    {
      CanvasGroup.alpha = Mathf.Clamp01(CanvasGroup.alpha - 5f * Time.deltaTime);

      // HideImmideatly runs only once the fade-out reaches zero.
      if (CanvasGroup.alpha == 0f)
      {
        HideImmideatly();
      }
    }
    else
    {
      CanvasGroup.alpha = Mathf.Clamp01(CanvasGroup.alpha + 5f * Time.deltaTime);
    }
  }

  /// <summary>
  /// Sets the arrow alpha at once, skipping Update's fade, so a new target does not start from the
  /// old value.
  /// </summary>
  private void SetupArrowColor()
  {
    Vector3 pos = _Item.World.GetItemPosition(_HogGroup);
    Vector3 delta = pos - transform.position;
    delta.z = 0f;

    float distance = delta.sqrMagnitude;

    _Color.a = 0f;

    if (distance >= MinDistance)
    {
      _ArrowColor.a = 1f;
    }
    else
    {
      _ArrowColor.a = 0f;
    }

    Arrow.color = _ArrowColor;
  }

  public void Show(RectTransform rt)
  {
    // With no items left, SetupNearstItem has already hidden the compass and raised EndWorkEvent.
    if (!SetupNearstItem())
    {
      return;
    }

    gameObject.SetActive(true);

    _Hide = false;
    CanvasGroup.alpha = 0f;

    Subscribe();

    Vector3[] corners = new Vector3[4];
    // Corner 0 is bottom-left and corner 2 is top-right, in world space.
    rt.GetWorldCorners(corners);

    _Min = corners[0];
    _Max = corners[2];

    _Min.x += Border;
    _Min.y += Border;

    _Max.x -= Border;
    _Max.y -= Border;

    _Z = RT.position.z;

    Vector3 pos = 0.5f * (_Min + _Max);
    pos.z = _Z;
    RT.position = pos;

    ArrowTM.localEulerAngles = Vector3.zero;
    _Angle = 0f;
  }

  private void Subscribe()
  {
    // The guard stops handlers being added twice when Show is called again.
    if(_Subscribed)
    {
      return;
    }

    _Subscribed = true;
    HogScene.Instance.World.ItemPickedEvent += ItemPickedHandler;
    HogScene.Instance.World2.ItemPickedEvent += ItemPickedHandler;
  }

  private void Unsubscribe()
  {
    if (!_Subscribed)
    {
      return;
    }

    _Subscribed = false;
    HogScene.Instance.World.ItemPickedEvent -= ItemPickedHandler;
    HogScene.Instance.World2.ItemPickedEvent -= ItemPickedHandler;
  }

  private void ItemPickedHandler(HogGroup group, Vector2 pos)
  {
    // Only picking the current target triggers a new pick; other items are ignored.
    if(group.GroupID == _Item.ID)
    {
      _Item = null;
      _HogGroup.ClearHighlight();
      _HogGroup = null;
      SetupNearstItem();
    }
  }

  private bool SetupNearstItem()
  {
    // An existing target is kept, so repeated Show calls do not change it.
    if (_HogGroup != null)
    {
      return true;
    }

    int count = 0;
    for (int i = 0; i < HogScene.Instance.UIItems.Count; i++)
    {
      if (HogScene.Instance.UIItems[i] != null)
        count++;
    }

    if (count == 0)
    {
      _Item = null;
      Hide();

      if (EndWorkEvent != null)
      {
        EndWorkEvent();
      }

      return false;
    }

    // Picks the rndn-th non-null entry; for example, with [A, null, B] the count is 2, and rndn 1
    // selects B.
    int rndn = Random.Range(0, count);
    count = 0;

    for (int i = 0; i < HogScene.Instance.UIItems.Count; i++)
    {
      if (HogScene.Instance.UIItems[i] != null)
      {
        if (count == rndn)
        {
          _Item = HogScene.Instance.UIItems[i];
        }
        count++;
      }
    }

    // The highlight and arrow setup run only when the world returns a group for the item ID.
    if(_Item.World.TryGetItem(_Item.ID, out _HogGroup))
    {
      _HogGroup.HighlightItem();
      _Color.a = 0f;
      _HogGroup.HighlighMaterial.SetColor(_PropertyID, _Color);

      if (GameOptions.LevelBaseConfig.GameType == LocationGameType.Differences)
      {
        // A target in the second world mirrors the difference icon horizontally.
        DifferenceIconTM.localScale = _Item.WorldIndex == 0 ? Vector3.one : new Vector3(-1f, 1f, 1f);
      }

      SetupArrowColor();
    }

    return true;
  }

  public void Hide()
  {
    _Hide = true;
  }

  public void HideImmideatly()
  {
    if (_HogGroup != null)
    {
      _HogGroup.ClearHighlight();
      _HogGroup = null;
    }

    _Item = null;
    EndDrag();
    Unsubscribe();
    gameObject.SetActive(false);
    _Hide = false;
  }

  public void OnBeginDrag(PointerEventData eventData)
  {
    SetDraggedPosition(eventData);
  }

  public void OnDrag(PointerEventData eventData)
  {
    SetDraggedPosition(eventData);
  }

  public void OnEndDrag(PointerEventData eventData)
  {
    EndDrag();
    SetDraggedPosition(eventData);
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    // A zero threshold starts the drag on the first pixel moved, and the offset recorded here
    // keeps the grab point under the pointer.
    EventSystem.current.pixelDragThreshold = 0;
    SetDraggedPosition(eventData, true);
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    // A press released without a drag gets no OnEndDrag, so the threshold is put back here too.
    EndDrag();
  }

  private void EndDrag()
  {
    EventSystem.current.pixelDragThreshold = _DragTreshold;
  }

  private void SetDraggedPosition(PointerEventData eventData, bool offset = false)
  {
    Vector3 pos;
    if (RectTransformUtility.ScreenPointToWorldPointInRectangle(RT, eventData.position, eventData.pressEventCamera,
                                                out pos))
    {
      if (offset)
      {
        _DragOffset = RT.position - pos;
      }

      Vector3 newPos = pos + _DragOffset;
      // Keeps the compass inside the rect given to Show, inset by Border.
      newPos.x = Mathf.Clamp(newPos.x, _Min.x, _Max.x);
      newPos.y = Mathf.Clamp(newPos.y, _Min.y, _Max.y);
      newPos.z = _Z;
      RT.position = newPos;
    }
  }
}
