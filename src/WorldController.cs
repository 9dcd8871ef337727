/*
 * Pans and zooms an orthographic world camera from UI pointer events and can steer a flashlight.
 * Pointer state lives in one slot, or two when HogRules.UseZoom is set; with one slot only the
 * first pointer taps and drags, with two a second held pointer turns drags into a pinch zoom.
 * Every camera move goes through SetCameraPosition, which clamps to the location bounds for the
 * current size and raises UpdateCameraEvent so another controller can mirror it through Sync.
 * Initialize must run first; pointer handlers return early until it has.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WorldController : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Clear frees the slot by setting Id to int.MaxValue and dropping the drag flag, while
    /// Position and Delta keep their old values.
    /// </summary>
    class PointerData
    {
        public bool Used;
        public int Id;
        public bool Drag;
        public Vector2 Position;
        public Vector2 Delta;

        public PointerData()
        {
            Clear();
        }

        public void Clear()
        {
            Used = false;
            Id = int.MaxValue;
            Drag = false;
        }
    }

    const float ZoomOutTime = 0.5f;

    public RectTransform RT;
    public Camera CameraWorld;

    public HogFlashlight Flashlight;
    public EmptyGraphics Graphics;

    // Camera position should be same on double screen
    public System.Action<Vector3, float> UpdateCameraEvent;

    // Members
    bool _Initialized;

    /// <summary>
    /// Wheel-zoom anchor: the mouse screen point and the world point under it when zooming began.
    /// </summary>
    bool _ZoomMode;
    Vector3 _ZoomMousePos;
    Vector3 _WorldZoomPos;
    float _DragSpeed;
    float _ScreenWidth;

    /// <summary>
    /// Two slots when zoom is allowed, otherwise one; sized in Initialize.
    /// </summary>
    PointerData[] _Pointers;

    bool _Flashlight;
    /// <summary>
    /// Whether the latest press landed outside the flashlight radius.
    /// </summary>
    bool _FlashlightOut;

    float _OrthographicSizeCurrent;
    float _OrthographicSizeMax;
    float _OrthographicSizeMin;

    const float BorderRelativeSizeLR = 0.33f;
    const float BorderRelativeSizeTop = 0.5f;
    const float BorderRelativeSizeBottom = 0.33f;

    float _AspectRatio;
    Vector2 _ScreenSize;

    bool _PointerIn;

    HogWorld _HogWorld;

    /// <summary>
    /// Location half-width as a multiple of the maximum orthographic size; with a single screen it
    /// is taken from RT's aspect.
    /// </summary>
    float _LocationAspect = 1.6f;

    /// <summary>
    /// Reads screen and camera metrics at call time: the camera's current orthographicSize becomes
    /// the most zoomed-out size, and the minimum is that times HogRules.InverseMaxZoom. The
    /// controller starts disabled.
    /// </summary>
    public void Initialize(bool flashlight, HogWorld world, bool doubleScreen = true)
    {
        int maxPointers = HogRules.UseZoom ? 2 : 1;
        _Pointers = new PointerData[maxPointers];
        for (int i = 0; i < _Pointers.Length; i++)
        {
            _Pointers[i] = new PointerData();
        }

        _AspectRatio = (float)Screen.width / Screen.height;
        // Half-extents of the view: orthographicSize is the half-height in world units, and the
        // aspect ratio gives the half-width.
        _ScreenSize = new Vector2(_AspectRatio * CameraWorld.orthographicSize, CameraWorld.orthographicSize);

        _OrthographicSizeCurrent = _OrthographicSizeMax = CameraWorld.orthographicSize;
        _OrthographicSizeMin = _OrthographicSizeMax * HogRules.InverseMaxZoom;
        _ScreenWidth = Screen.width;

        if (!doubleScreen)
        {
            _LocationAspect = RT.rect.width / RT.rect.height;
            _ScreenWidth = Screen.height * _LocationAspect;
        }

        _Flashlight = flashlight;
        if (_Flashlight)
        {
            Flashlight.gameObject.SetActive(true);
            Flashlight.Initialize(CameraWorld);
        }

        _HogWorld = world;

        Enabled = false;

        _DragSpeed = Screen.height * 1.6f;

        _Initialized = true;
    }

    // Use enabled for selecting / deselecting controller
    public bool Enabled
    {
        // Reuses Graphics.raycastTarget as the enabled flag; Tap does nothing while it is false.
        get { return Graphics.raycastTarget; }
        set { Graphics.raycastTarget = value; }
    }

    void Update()
    {
        // Wheel zoom needs a non-mobile platform, zoom allowed and the pointer inside, which is
        // tracked only in the editor and Windows player.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer &&
            HogRules.UseZoom && _PointerIn)
        {
            // Scrolling up gives a negative delta, shrinking orthographicSize and so zooming in.
            float delta = -100 * Input.GetAxis("Mouse ScrollWheel");
            if (delta != 0.0f)
            {
                float pixelDragThresholdSqr = EventSystem.current.pixelDragThreshold * EventSystem.current.pixelDragThreshold;

                // The anchor survives across wheel steps until the mouse moves past the drag
                // threshold, then is retaken at the new mouse position.
                if (_ZoomMode)
                {
                    Vector3 d = Input.mousePosition - _ZoomMousePos;
                    if (Vector3.SqrMagnitude(d) > pixelDragThresholdSqr)
                    {
                        _ZoomMode = false;
                    }
                }
                if (!_ZoomMode)
                {
                    _ZoomMode = true;
                    _ZoomMousePos = Input.mousePosition;
                    _WorldZoomPos = CameraWorld.ScreenToWorldPoint(_ZoomMousePos);
                }

                _OrthographicSizeCurrent = Mathf.Clamp(_OrthographicSizeCurrent + delta, _OrthographicSizeMin, _OrthographicSizeMax);
                CameraWorld.orthographicSize = _OrthographicSizeCurrent;

                // Dragging by the gap between the mouse and the anchor's new screen position keeps
                // the world point under the cursor in place.
                Vector3 d1 = _ZoomMousePos - CameraWorld.WorldToScreenPoint(_WorldZoomPos);
                DragCamera(d1);
            }
        }
     
        // Edge scrolling: while the first pointer is held, the camera moves toward the nearby
        // edge, and the flashlight center shifts by the movement actually applied after clamping.
        if (_Flashlight && !IsZoom() && _Pointers[0].Used)
        {
            Vector2 d = _DragSpeed * Time.deltaTime * GetBorderCoef(_Pointers[0].Position);
            if (d != Vector2.zero)
            {
                Vector2 delta = DragCamera(d);
                Flashlight.Center += delta;
            }
        }
    }

    public void OnPointerEnter(PointerEventData data)
    {
        // Mouse zoom allowed only on standalone, fake touch in other cases
        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            _PointerIn = true;
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        // Mouse zoom allowed only on standalone, fake touch in other cases
        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            _PointerIn = false;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!_Initialized)
            return;

        // Single touch
        if (!HogRules.UseZoom)
        {
            // In single-touch mode later presses are ignored until the slot is cleared; in zoom
            // mode a press takes the first free slot or is dropped when both are busy.
            if (_Pointers[0].Used)
                return;

            _Pointers[0].Used = true;
            _Pointers[0].Id = eventData.pointerId;
            return;
        }

        OnPointerDown_RememberPointer(eventData);
        OnPointerDown_UpdateFlashlight(eventData);
    }

    void OnPointerDown_RememberPointer(PointerEventData pointerData)
    {
        for (int i = 0; i < _Pointers.Length; i++)
        {
            if (!_Pointers[i].Used)
            {
                _Pointers[i].Used = true;
                _Pointers[i].Id = pointerData.pointerId;
                _Pointers[i].Position = pointerData.position;
                _Pointers[i].Delta = pointerData.delta;
                break;
            }
        }
    }

    void OnPointerDown_UpdateFlashlight(PointerEventData pointerData)
    {
        if (_Flashlight && !IsZoom())
        {
            // A press outside the radius moves the flashlight there, and its release then moves
            // the flashlight instead of tapping.
            _FlashlightOut = !Flashlight.InRadius(pointerData.position, 1f);
            if (_FlashlightOut)
            {
                Flashlight.SetPosition(pointerData.position);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!_Initialized)
            return;

        // Single touch
        if (!HogRules.UseZoom)
        {
            if (_Pointers[0].Id != eventData.pointerId)
                return;

            // An undragged release taps, but with the flashlight on only inside its radius; after
            // a drag the release delta moves the flashlight.
            if (!_Pointers[0].Drag)
            {
                if (_Flashlight)
                {
                    if (Flashlight.InRadius(eventData.position, 1f))
                    {
                        Tap(eventData.position);
                    }
                }
                else
                {
                    Tap(eventData.position);
                }
            }
            else if (_Flashlight)
            {
                Flashlight.SetDeltaPosition(eventData.delta);
            }

            // A dragged pointer stays registered here; OnEndDrag clears it.
            if (!_Pointers[0].Drag)
            {
                _Pointers[0].Clear();
            }

            return;
        }

        // Multi touch
        int index = GetPointerIndex(eventData.pointerId);
        if (index == -1)
            return;

        // Pointer used in drag event has already released earlier
        if (!_Pointers[index].Drag)
        {
            DragCamera(eventData.delta);

            if (!_Flashlight)
            {
                Tap(eventData.position);
            }
            else if (!_FlashlightOut)
            {
                Tap(eventData.position);
            }
            else
            {
                Flashlight.SetDeltaPosition(eventData.delta);
            }

            _Pointers[index].Clear();
        }
    }

    // Should work, only when controller is enabled
    public bool Tap(Vector2 pos)
    {
        // True only when enabled and the world picks an item at that screen position.
        if (!Enabled)
            return false;

        return _HogWorld.PickItemByPosition(pos) != null;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!_Initialized)
            return;

        // Single touch
        if (!HogRules.UseZoom)
        {
            // Drags from any pointer but the tracked one are ignored; the delta moves the
            // flashlight, when on, and pans the camera.
            if (_Pointers[0].Id != eventData.pointerId)
                return;

            _Pointers[0].Drag = true;

            if (_Flashlight)
            {
                Flashlight.SetDeltaPosition(eventData.delta);
            }
            DragCamera(eventData.delta);

            return;
        }

        // Multi touch
        Drag(eventData, true);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_Initialized)
            return;

        // Single touch
        if (!HogRules.UseZoom)
        {
            if (_Pointers[0].Id != eventData.pointerId)
                return;

            if (_Flashlight)
            {
                Flashlight.SetDeltaPosition(eventData.delta);
            }
            DragCamera(eventData.delta);

            return;
        }

        // Multi touch
        Drag(eventData, true);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_Initialized)
            return;

        // Single touch
        if (!HogRules.UseZoom)
        {
            if (_Pointers[0].Id != eventData.pointerId)
                return;

            _Pointers[0].Drag = false;

            if (_Flashlight)
            {
                Flashlight.SetDeltaPosition(eventData.delta);
            }
            DragCamera(eventData.delta);

            _Pointers[0].Clear();

            return;
        }

        // Multi touch
        Drag(eventData, false);
    }

    /// <summary>
    /// Stores the pointer's latest position and delta, then pinches when both slots are held or
    /// pans otherwise; the end-drag call passes false and frees the slot.
    /// </summary>
    void Drag(PointerEventData pointerData, bool drag)
    {
        int index = GetPointerIndex(pointerData.pointerId);
        if (index == -1)
            return;

        _Pointers[index].Drag = drag;
        _Pointers[index].Position = pointerData.position;
        _Pointers[index].Delta = pointerData.delta;

        if (IsZoom())
        {
            PerformZoom();
        }
        else
        {
            PerformDrag(pointerData.delta);
        }

        // Pointer dragged already released earlier
        if (!drag)
        {
            _Pointers[index].Clear();
        }
    }

    /// <summary>
    /// Returns per-axis edge-scroll weights in -1..1, rising linearly toward an edge inside bands
    /// sized from Screen.height: positive near bottom and left, negative near top and right, zero
    /// elsewhere. With height 1000 the bottom band is 330 px, so y = 165 gives 0.5; the top band is
    /// 500 px, so y = 750 gives -0.5.
    /// </summary>
    Vector2 GetBorderCoef(Vector2 pos)
    {
        float y = pos.y;
        float x = pos.x;

        Vector2 result = Vector2.zero;
        // Bottom
        float size = BorderRelativeSizeBottom * Screen.height;
        if (y < size)
        {
            result.y = 1.0f - y / size;
        }
        // Top
        size = BorderRelativeSizeTop * Screen.height;
        if (y > Screen.height - size)
        {
            result.y = -1.0f + (Screen.height - y) / size;
        }
        // Left-Right
        size = BorderRelativeSizeLR * Screen.height;
        if (x < size)
        {
            result.x = 1.0f - x / size;
        }
        else if (x > _ScreenWidth - size)
        {
            result.x = -1.0f + (_ScreenWidth - x) / size;
        }
        return result;
    }

    int GetPointerIndex(int pointerId)
    {
        for (int i = 0; i < _Pointers.Length; i++)
        {
            if (_Pointers[i].Used && _Pointers[i].Id == pointerId)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// True only when two slots exist and both hold a pointer.
    /// </summary>
    bool IsZoom()
    {
        return _Pointers.Length > 1 && _Pointers[0].Used && _Pointers[1].Used;
    }

    /// <summary>
    /// Stops this object's tweens, then animates to the maximum size and to worldPos, with y set to
    /// 0 and x clamped for maximum size. iTween calls UpdateZoomOut and UpdateCameraPosition by
    /// name, so renaming them breaks the animation.
    /// </summary>
    public void ZoomOut(Vector3 worldPos)
    {
        iTween.Stop(gameObject);

        if (_OrthographicSizeCurrent != _OrthographicSizeMax)
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", _OrthographicSizeCurrent, "to", _OrthographicSizeMax,
                "onupdatetarget", gameObject, "onupdate", "UpdateZoomOut", "time", ZoomOutTime, "easetype", iTween.EaseType.easeOutExpo));
        }

        worldPos.y = 0.0f;
        float rectWidth = CameraWorld.rect.width;
        float size = _LocationAspect * _OrthographicSizeMax - rectWidth * _AspectRatio * _OrthographicSizeMax;
        worldPos.x = Mathf.Clamp(worldPos.x, -size, size);

        iTween.ValueTo(gameObject, iTween.Hash(
                "from", CameraWorld.transform.localPosition, "to", worldPos,
                "onupdatetarget", gameObject, "onupdate", "UpdateCameraPosition", "time", ZoomOutTime, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Tweens the flashlight center to pos's x and y through UpdateFlashlightPosition, only while
    /// the flashlight is on.
    /// </summary>
    public void MoveFlashlight(Vector3 pos)
    {
        if (_Flashlight)
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", Flashlight.Center, "to", new Vector2(pos.x, pos.y),
                "onupdatetarget", gameObject, "onupdate", "UpdateFlashlightPosition", "time", ZoomOutTime, "easetype", iTween.EaseType.easeOutExpo));
        }
    }

    void UpdateFlashlightPosition(Vector2 pos)
    {
        Flashlight.Center = pos;
    }

    /// <summary>
    /// Applies the animated size and re-clamps the current position for it.
    /// </summary>
    void UpdateZoomOut(float value)
    {
        _OrthographicSizeCurrent = value;
        UpdateCamera();
    }

    void UpdateCameraPosition(Vector3 worldPos)
    {
        SetCameraPosition(worldPos);
    }

    void PerformZoom()
    {
        Vector2 p0 = _Pointers[0].Position - _Pointers[1].Position;
        Vector2 p1 = _Pointers[0].Position - _Pointers[0].Delta - (_Pointers[1].Position - _Pointers[1].Delta);
        // r is how much the pointer spacing grew this step, comparing current positions with
        // positions minus their deltas.
        float r = p0.magnitude - p1.magnitude;

        // World units per pixel: size 5 and height 1000 give 0.01, so spreading 50 px cuts the
        // size by 0.5, zooming in.
        float defaultHmsProportional = 2.0f * _OrthographicSizeCurrent / Screen.height;

        float hmsDelta = defaultHmsProportional * r;
        _OrthographicSizeCurrent = Mathf.Clamp(_OrthographicSizeCurrent - hmsDelta, _OrthographicSizeMin, _OrthographicSizeMax); // Zoom with clamping

        // The pointers' midpoint is the anchor; its world point is taken before the size change
        // and the camera dragged back so it stays under the midpoint.
        Vector3 p = (_Pointers[0].Position + _Pointers[1].Position) * 0.5f;
        Vector3 worldPosOld = CameraWorld.ScreenToWorldPoint(p);
        CameraWorld.orthographicSize = _OrthographicSizeCurrent;
        Vector3 d0 = p - CameraWorld.WorldToScreenPoint(worldPosOld);
        DragCamera(d0);
    }

    /// <summary>
    /// With the flashlight on, a drag moves only the flashlight and panning comes from edge
    /// scrolling in Update.
    /// </summary>
    void PerformDrag(Vector2 delta)
    {
        if (!_Flashlight)
        {
            DragCamera(delta);
        }

        if (_Flashlight)
        {
            Flashlight.SetDeltaPosition(delta);
        }
    }

    /// <summary>
    /// Differencing two ScreenToWorldPoint results cancels the camera offset and leaves a
    /// world-space delta; subtracting it moves the camera against the pointer so the world follows
    /// it. Returns the movement left after clamping.
    /// </summary>
    Vector2 DragCamera(Vector2 delta)
    {
        Vector3 pos = CameraWorld.transform.localPosition;

        pos -= CameraWorld.ScreenToWorldPoint(delta) - CameraWorld.ScreenToWorldPoint(Vector3.zero);

        return SetCameraPosition(pos);
    }

    void UpdateCamera()
    {
        CameraWorld.orthographicSize = _OrthographicSizeCurrent;
        Vector3 pos = CameraWorld.transform.localPosition;
        SetCameraPosition(pos);
    }

    public Vector2 SetCameraPosition(Vector3 pos)
    {
        pos.z = CameraWorld.transform.localPosition.z;

        // Vertical range is the maximum size minus the current one: at full zoom-out y is locked
        // to 0.
        float r = _ScreenSize.y - CameraWorld.orthographicSize;
        pos.y = Mathf.Clamp(pos.y, -r, r); // Clamp on vertical axis by screen size

        float rectWidth = CameraWorld.rect.width;
        // With _LocationAspect 1.6, maximum size 5, a full-width rect and aspect 1.5, x is held
        // within plus or minus 0.5 at size 5 and 4.25 at size 2.5.
        float size = _LocationAspect * _OrthographicSizeMax - rectWidth * _AspectRatio * CameraWorld.orthographicSize;
        pos.x = Mathf.Clamp(pos.x, -size, size);

        Vector2 delta = new Vector2(
            pos.x - CameraWorld.transform.localPosition.x,
            pos.y - CameraWorld.transform.localPosition.y);

        CameraWorld.transform.localPosition = pos;

        // Listeners get the clamped position and the current size; the applied movement is
        // returned to callers such as edge scrolling.
        if (UpdateCameraEvent != null)
        {
            UpdateCameraEvent(pos, CameraWorld.orthographicSize);
        }

        return delta;
    }

    /// <summary>
    /// Makes this controller follow the given one by copying each of its camera updates here.
    /// </summary>
    public void Sync(WorldController controller)
    {
        controller.UpdateCameraEvent += UpdateCameraHandler;
    }

    /// <summary>
    /// Sets position and size directly, without clamping or raising this controller's event, so two
    /// controllers synced to each other do not loop.
    /// </summary>
    void UpdateCameraHandler(Vector3 pos, float orthographicSize)
    {
        _OrthographicSizeCurrent = orthographicSize;
        CameraWorld.transform.localPosition = pos;
        CameraWorld.orthographicSize = _OrthographicSizeCurrent;
    }

    public float Zoom
    {
        // 1 when fully zoomed out, falling to HogRules.InverseMaxZoom at the closest zoom.
        get { return _OrthographicSizeCurrent / _OrthographicSizeMax; }
    }

    public bool FlashlightEnabled
    {
        // Only switches the flag; the Flashlight object is activated and initialized only in
        // Initialize.
        set { _Flashlight = value; }
    }

    public float OrthographicSizeMax
    {
        get { return _OrthographicSizeMax; }
    }
}
