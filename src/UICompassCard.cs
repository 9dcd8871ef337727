/*
 * Shows a draggable compass whose arrow turns toward the current target card, and lights that
 * card's back panel more strongly the closer the compass gets. Show centres the compass inside a
 * rect inset by Border and subscribes to GameCardsDialog.CardChagedEvent so it follows target
 * changes. A null card ends the work: the compass fades out and EndWorkEvent fires. Each frame,
 * Update rotates and fades the arrow, sets the highlight alpha from the squared distance, and
 * fades the CanvasGroup in or out. At zero alpha HideImmideatly clears the highlight,
 * unsubscribes, restores the drag threshold and deactivates the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICompassCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public RectTransform RT;
    public Transform ArrowTM;
    public CanvasGroup CanvasGroup;
    public Image Arrow;

    public System.Action EndWorkEvent;

    private const float MaxDegreesPerSecond = 180;

    /// <summary>
    /// Inset, in world units, applied to every side of the rect given to Show.
    /// </summary>
    private const float Border = 80;
    /// <summary>
    /// Stored squared so they compare directly with sqrMagnitude, without a square root; the radii
    /// are 112 and 250 units.
    /// </summary>
    private const float MinDistance = 112 * 112;
    private const float MaxDistance = 250 * 250;

    private bool _Subscribed;
    private Vector3 _Min, _Max;
    private GameCardsCard _Card;
    private float _Angle;
    private bool _Hide;
    /// <summary>
    /// The EventSystem threshold saved in Awake; OnPointerDown sets it to zero and EndDrag puts
    /// this value back.
    /// </summary>
    private int _DragTreshold;
    /// <summary>
    /// Distance from the press point to the compass centre, kept while dragging so the compass does
    /// not jump under the pointer.
    /// </summary>
    private Vector3 _DragOffset;
    /// <summary>
    /// Depth captured in Show, so dragging only ever changes x and y.
    /// </summary>
    private float _Z;

    private Color _ArrowColor = Color.white;
    private Color _Color = new Color(0.0f, 1.0f, 2 / 255.0f);
    /// <summary>
    /// Caps the highlight alpha; Update multiplies its computed alpha by this.
    /// </summary>
    private float _ColorA = 0.8235294f;

    public bool IsVisible
    {
        get { return gameObject.activeSelf; }
    }

    void Awake()
    {
        _DragTreshold = EventSystem.current.pixelDragThreshold;
    }

    private void Update()
    {
        if (_Card != null)
        {
            Vector3 cardPos = _Card.BackPanel.transform.position;
            Vector3 dir = cardPos - transform.position;
            dir.z = 0.0f;
            float distance = dir.sqrMagnitude;

            // Between the radii the highlight fades linearly. At a distance of 181 (squared 32761)
            // it gets 1 - (32761 - 12544) / (62500 - 12544) ≈ 0.595, and at 250 or beyond it gets
            // 0.
            _Color.a = 0.0f;
            if (distance >= MinDistance)
            {
                // At 10 per second the arrow goes from hidden to full in 0.1 s; it is clamped
                // below.
                _ArrowColor.a += 10.0f * Time.deltaTime;
                // Atan2 measures from +x, so subtracting 90 makes a rotation of 0 mean pointing
                // along +y.
                float a = Mathf.Rad2Deg * Mathf.Atan2(dir.y, dir.x) - 90.0f;
                // LerpAngle takes the short way round, closing a 5·deltaTime fraction of the gap
                // each frame.
                _Angle = Mathf.LerpAngle(_Angle, a, 5.0f * Time.deltaTime);
                ArrowTM.localEulerAngles = new Vector3(0.0f, 0.0f, _Angle);

                if (distance < MaxDistance)
                {
                    _Color.a = 1 - (distance - MinDistance) / (MaxDistance - MinDistance);
                }
            }
            else
            {
                // Inside the inner radius the card is fully lit and the arrow fades out.
                _Color.a = 1;
                _ArrowColor.a -= 10.0f * Time.deltaTime;
            }

            _ArrowColor.a = Mathf.Clamp01(_ArrowColor.a);
            Arrow.color = _ArrowColor;

            _Color.a *= _ColorA;
            _Card.BackPanelHighlight.color = _Color;
        }

        if (_Hide)
        {
            // Fades at 5 per second, about 0.2 s; the exact zero test works because Clamp01 pins
            // the value to 0.
            CanvasGroup.alpha = Mathf.Clamp01(CanvasGroup.alpha - 5.0f * Time.deltaTime);
            if (CanvasGroup.alpha == 0.0f)
            {
                HideImmideatly();
            }
        }
        else
        {
            CanvasGroup.alpha = Mathf.Clamp01(CanvasGroup.alpha + 5.0f * Time.deltaTime);
        }
    }

    /// <summary>
    /// Sets the arrow alpha at once to 1 or 0 for a new target, so it does not fade from the
    /// previous card's state; the highlight starts at 0 and Update raises it.
    /// </summary>
    private void SetupArrowColor()
    {
        Vector3 cardPos = _Card.BackPanel.transform.position;
        Vector3 dir = cardPos - transform.position;
        dir.z = 0.0f;
        float distance = dir.sqrMagnitude;

        _Color.a = 0;
        if (distance >= MinDistance)
        {
            _ArrowColor.a = 1.0f;
        }
        else
        {
            _ArrowColor.a = 0.0f;
        }

        Arrow.color = _ArrowColor;
    }

    public void Show(RectTransform rt, GameCardsCard card)
    {
        gameObject.SetActive(true);
        _Hide = false;
        // Starts transparent; Update fades it in because _Hide is false.
        CanvasGroup.alpha = 0.0f;

        Subscribe();

        var rectCorners = new Vector3[4];
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 0 is the
        // minimum and index 2 the maximum.
        rt.GetWorldCorners(rectCorners);
        _Min = rectCorners[0];
        _Max = rectCorners[2];

        _Min.x += Border;
        _Min.y += Border;
        _Max.x -= Border;
        _Max.y -= Border;

        _Z = RT.position.z;
        var pos = 0.5f * (_Min + _Max);
        pos.z = _Z;
        RT.position = pos;
        ArrowTM.localEulerAngles = Vector3.zero;
        _Angle = 0;

        // Passing null here hides the compass and fires EndWorkEvent straight away.
        CardChangedHandler(card);
    }

    private void Subscribe()
    {
        // The flag keeps the handler from being added to the event twice.
        if (_Subscribed)
        {
            return;
        }

        _Subscribed = true;

        GameCardsDialog.Instance.CardChagedEvent += CardChangedHandler;
    }

    private void Unsubscribe()
    {
        if (!_Subscribed)
        {
            return;
        }

        _Subscribed = false;

        GameCardsDialog.Instance.CardChagedEvent -= CardChangedHandler;
    }

    private void CardChangedHandler(GameCardsCard card)
    {
        if (_Card != null)
        {
            // The previous target's highlight is switched off before any switch, including a
            // switch to null.
            _Card.BackPanelHighlight.gameObject.SetActive(false);
        }

        if (card == null)
        {
            Hide();
            if (EndWorkEvent != null)
            {
                EndWorkEvent.Invoke();
            }
            return;
        }

        _Card = card;
        _Card.BackPanelHighlight.gameObject.SetActive(true);
        _Color.a = 0.0f;
        _Card.BackPanelHighlight.color = _Color;

        SetupArrowColor();
    }

    /// <summary>
    /// Only sets the flag: Update does the fade and calls HideImmideatly.
    /// </summary>
    public void Hide()
    {
        _Hide = true;
    }

    public void HideImmideatly()
    {
        if (_Card != null)
        {
            _Card.BackPanelHighlight.gameObject.SetActive(false);
            _Card = null;
        }

        // Restores the drag threshold in case the compass is hidden while still pressed.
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
        // The threshold is restored first, then the final pointer position is applied.
        EndDrag();
        SetDraggedPosition(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A zero threshold makes dragging start on the first pointer movement.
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
        Vector3 p;
        // Projects the screen point onto RT's plane with the press camera; when the projection
        // fails, the compass stays put.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(RT, eventData.position, eventData.pressEventCamera, out p))
        {
            if (offset)
            {
                _DragOffset = RT.position - p;
            }

            Vector3 pos = p + _DragOffset;
            // Keeps the compass inside the inset bounds computed in Show.
            pos.x = Mathf.Clamp(pos.x, _Min.x, _Max.x);
            pos.y = Mathf.Clamp(pos.y, _Min.y, _Max.y);
            pos.z = _Z;
            RT.position = pos;
        }
    }
}
