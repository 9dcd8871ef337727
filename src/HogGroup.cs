/*
 * Holds one group of layered sprites and answers hit tests for it. Init allocates one slot per
 * LayerType and AddLayer fills them, taking the icon from the image layer. SetHitData supplies
 * either a box or a per-cell bit mask over a world rectangle. Check and GetSquareDistance answer
 * only when the object is active, has hit data and EnableCollision is true, and Show, Hide and
 * PlayPickAnimation all switch collision off. Highlighting adds a temporary copy of the image
 * layer using the highlight material.
 */
using UnityEngine;
using DORLAVEL;

public class HogGroup : MonoBehaviour
{
  private GameObject _HighlightGO;
  private SpriteRenderer _Renderer;

  // Estas variables son temporales para la primera animacion
  private bool _EnableCollision = false;

  // es para poder en el editor jugar con el hit data
  [SerializeField]
  private bool _HasCollision = false;

  [SerializeField]
  private PhotoshopHog.CollisionType _CollisionType;

  [SerializeField]
  private Rect _WorldRect;

  /// <summary>
  /// Row-major bit mask with _HitDataWidth cells per row and one cell per world unit, counted from
  /// the rect's corner.
  /// </summary>
  [HideInInspector]
  [SerializeField]
  private BitArrayN _HitData;
  [SerializeField]
  private int _HitDataWidth;

  [SerializeField]
  private GameObject[] _Layers;

  [SerializeField]
  private PhotoshopHog.GroupType _GroupType;
  [SerializeField]
  private int _Difficulty;
  [SerializeField]
  private int _Variant;

  private Vector3 _Position;
  [SerializeField]
  private Sprite _Icon;

  [SerializeField]
  private string _ID;
  
  /// <summary>
  /// Only valid while a highlight exists, since _Renderer is null before HighlightItem and after
  /// ClearHighlight.
  /// </summary>
  public Material HighlighMaterial
  {
    get { return _Renderer.material; }
  }
  
  public void HighlightItem()
  {
    if (_HighlightGO != null)
    {
      Debug.LogError("Already highlighted " + name);
      return;
    }

    GameObject image = GetLayer(PhotoshopHog.LayerType.Image);

    // The copy is parented to the image layer and offset 0.001 in local z, so it overlaps the
    // original.
    _HighlightGO = Instantiate(image);
    _HighlightGO.transform.SetParent(image.transform);
    _HighlightGO.transform.localPosition = new Vector3(0.0f, 0.0f, 0.001f);

    _Renderer = _HighlightGO.GetComponent<SpriteRenderer>();
    _Renderer.material = LocationAPI.Instance.HighlightMat;

    _HighlightGO.AddComponent<SpriteOutliner>();
  }

  public void ClearHighlight()
  {
    if (_HighlightGO == null)
    {
      Debug.LogError("No highlight: " + name);
      return;
    }
    _Renderer = null;

    Destroy(_HighlightGO);
    _HighlightGO = null;
  }

  // Esta funcion es transitoria
  public void PlayPickAnimation()
  {
    // Collision is switched off first so the group can no longer be hit while it animates. The
    // shadow and cover layers are optional.
    _EnableCollision = false;
    GameObject image = GetLayer(PhotoshopHog.LayerType.Image);
    HogPickAnimation animation = image.AddComponent<HogPickAnimation>();
    animation.PlayObjectPick();

    GameObject shadow = GetLayer(PhotoshopHog.LayerType.Shadow);
    if (shadow != null)
    {
      animation = shadow.AddComponent<HogPickAnimation>();
      animation.PlayObjectShadowDisappear();
    }

    GameObject cover = GetLayer(PhotoshopHog.LayerType.Cover);
    if (cover != null)
      cover.SetActive(false);
  }

  private void Awake()
  {
    _EnableCollision = false;
    // Index 0 is checked as the image layer, and when present its world position is cached here
    // and returned by Position.
    if (_Layers[0] == null)
    {
      if (_GroupType == PhotoshopHog.GroupType.Item)
        Debug.LogError(name + " no layer Image");
      else
        Debug.LogWarning(name + " no layer Image");
    }
    else
      _Position = _Layers[0].transform.position;
  }

  public void Validate()
  {
    if (_Layers[0] == null)
    {
      if (_GroupType == PhotoshopHog.GroupType.Item)
        Debug.LogError(name + " no layer Image");
      else
        Debug.LogError(name + " no layer Image");
    }
  }

  public void Init(PhotoshopHog.GroupType groupType, int difficulty, int variant, string groupID)
  {
    _GroupType = groupType;
    // Replaces any earlier layer array, so AddLayer calls must come after Init.
    _Layers = new GameObject[(int)PhotoshopHog.LayerType.Count];
    _Difficulty = difficulty;
    _Variant = variant;
    _ID = groupID;
  }

  public void AddLayer(PhotoshopHog.LayerType layerType, GameObject layerGO, string groupName)
  {
    // A second layer of the same type is logged and dropped, and the first one is kept.
    if (_Layers[(int)layerType] != null)
    {
      Debug.LogError("Duplicate layer in "+groupName);
      return;
    }
    if (layerType == PhotoshopHog.LayerType.Image)
      _Icon = layerGO.GetComponent<SpriteRenderer>().sprite;
    _Layers[(int)layerType] = layerGO;
  }

  public void SetHitData(PhotoshopHog.CollisionType collisionType,
      BitArrayN hitData, int hitDataWidth, Rect worldRect)
  {
    _HasCollision = true;
    _CollisionType = collisionType;
    _HitData = hitData;
    _HitDataWidth = hitDataWidth;
    _WorldRect = worldRect;
  }

  public void Show()
  {
    for (int i = 0 ; i < _Layers.Length ; ++i)
    {
      if (_Layers[i] != null)
      {
        _Layers[i].SetActive(true);
      }
    }
    gameObject.SetActive(true);
    // Showing does not enable hits, so EnableCollision must be set afterwards.
    _EnableCollision = false;
  }

  public void Hide()
  {
    gameObject.SetActive(false);
    _EnableCollision = false;
  }

  /// Esta propiedad es temporal para esconder los items encontrados,
  /// pero sin desactivarlos completamente
  [HideInInspector]
  public bool EnableCollision
  {
    set { _EnableCollision = value; }
    get { return _EnableCollision; }
  }

  public bool Check(Vector2 position)
  {
    if (!gameObject.activeSelf || !_HasCollision)
      return false;

    if (!_EnableCollision)
      return false;

    // Rect.Contains rejects points left of or below the corner, so rectX and rectY below are never
    // negative.
    if (!_WorldRect.Contains(position))
      return false;

    if (_CollisionType == PhotoshopHog.CollisionType.Box)
      return true;

    // Mask rows equal Length / width. With width 10 and Length 50 there are 5 rows, and a point
    // 3.7 right of and 2.2 above the corner truncates to cell (3,2), bit index 23. Offsets past
    // the last row or column are logged and clamped to it.
    int rectY = (int)(position.y - _WorldRect.y);
    if (rectY >= _HitData.Length / _HitDataWidth)
    {
      Debug.LogWarning(rectY + " out of range " + name);
      rectY = _HitData.Length / _HitDataWidth - 1;
    }

    int rectX = (int)(position.x - _WorldRect.x);
    if (rectX >= _HitDataWidth)
    {
      Debug.Log(rectX + " out of range " + name);
      rectX = _HitDataWidth - 1;
    }

    return _HitData[rectX + (rectY * _HitDataWidth)];
  }


  /// <summary>
  /// Returns false with distance float.MaxValue when the group cannot be hit. Otherwise distance is
  /// the squared distance to the rect centre, whatever the collision type.
  /// </summary>
  public bool GetSquareDistance(Vector2 position, out float distance)
  {
    distance = float.MaxValue;

    if (!gameObject.activeSelf || !_HasCollision)
      return false;

    if (!_EnableCollision)
      return false;

    Vector2 dir = position - _WorldRect.center;
    distance = dir.sqrMagnitude;

    return true;
  }

  public GameObject GetLayer(PhotoshopHog.LayerType layer)
  {
    // Returns null for a layer type that was never added.
    return _Layers[(int)layer];
  }

  public PhotoshopHog.GroupType GroupType
  {
    get { return _GroupType; }
  }
  public int Difficulty
  {
    get { return _Difficulty; }
  }
  public int Variant
  {
    get { return _Variant; }
  }
  public Vector3 Position { get { return _Position; } }
  public Sprite Icon { get { return _Icon; } }
  public string GroupID { get { return _ID; } }
}
