/*
 * Builds a mesh that covers the camera view, with an inner square of half-side _Radius that
 * follows a movable centre, and fades the material's opacity in or out. Initialize sizes the mesh
 * from the orthographic camera. SetPosition, SetDeltaPosition and Center then move the inner
 * square, and each rebuilds the vertex positions. Grow and Shrink start a half-second opacity ramp
 * that Update drives through the State machine. InRadius tests screen points against the square's
 * centre.
 */
using UnityEngine;

public class HogFlashlight : MonoBehaviour
{
  private const float RelativeRadius = 0.3f;
  private const float AnimTime = 0.5f;

  private MeshRenderer _Renderer;

  private int _OpacityID;

  private enum State
  {
    Normal,
    Grow,
    Shrink,
    Big
  }

  /// <summary>
  /// Defaults to Normal. Grow and Shrink are the only animating states, and Update ignores the
  /// other two.
  /// </summary>
  private State _State;

  private float _AnimTimer;

  /// <summary>
  /// World-space shift added after converting the pointer position, so the centre sits 0.3 times
  /// the orthographic size higher in world y than the pointer.
  /// </summary>
  private Vector3 _Offset;

  private Camera _WorldCamera;

  private Vector3 _Min;
  private Vector3 _Max;

  private Vector2 _UICenter;
  private Vector3 _Center;
  private float _Radius;

  private Mesh _Mesh;
  private Vector3[] _Vertices;
  private Color[] _VertColors;

  private void Awake()
  {
    _Renderer = GetComponent<MeshRenderer>();
    _OpacityID = Shader.PropertyToID("_Opacity");
  }

  public void Grow()
  {
    _AnimTimer = 0.0f;
    _State = State.Grow;
  }

  public void Shrink()
  {
    _AnimTimer = 0.0f;
    _State = State.Shrink;
  }

  private void Update()
  {
    if (_State == State.Normal || _State == State.Big)
      return;

    // The timer is capped at AnimTime so opacity never passes 1. With 0.1s frames it reads 0.1,
    // 0.2 … 0.5, so Grow gives opacity 0.2, 0.4 … 1 and Shrink gives the reverse.
    _AnimTimer = Mathf.Min(Time.deltaTime + _AnimTimer, AnimTime);

    float opacity = _AnimTimer / AnimTime;
    if (_State == State.Shrink)
      opacity = 1.0f - opacity;

    _Renderer.material.SetFloat(_OpacityID, opacity);

    if (_AnimTimer >= AnimTime)
    {
      if (_State == State.Grow)
        _State = State.Big;
      else if (_State == State.Shrink)
        _State = State.Normal;
    }
  }

  public void Initialize(Camera worldCamera)
  {
    _WorldCamera = worldCamera;

    // The bounds assume a 16:9 view centred on the origin. OrthographicSize 5 gives height 10,
    // width 17.78, _Min (-8.89,-5), _Max (8.89,5), offset 1.5 and radius 3.
    float height = 2.0f * _WorldCamera.orthographicSize;
    float width = height * 1.7777778f;

    _Min = new Vector3(-0.5f * width, -0.5f * height, 0.0f);
    _Max = new Vector3(0.5f * width, 0.5f * height, 0.0f);

    _Offset = new Vector3(0.0f, _WorldCamera.orthographicSize * RelativeRadius);

    // GenerateMesh must run before SetRaidus because UpdateMesh writes into the arrays and mesh it
    // creates.
    GenerateMesh();
    SetRaidus(RelativeRadius);
    // Converting minus the offset to screen space and letting SetPosition add it back puts the
    // centre's x and y at the world origin, unless clamping to the screen moves the point.
    _UICenter = _WorldCamera.WorldToScreenPoint(-_Offset);
    SetPosition(_UICenter);
  }

  public void SetPosition(Vector2 center)
  {
    // Clamping keeps the stored screen point on screen, so repeated deltas cannot push it past the
    // edge.
    _UICenter.x = Mathf.Clamp(center.x, 0, Screen.width);
    _UICenter.y = Mathf.Clamp(center.y, 0, Screen.height);

    _Center = _WorldCamera.ScreenToWorldPoint(_UICenter);
    _Center += _Offset;

    UpdateMesh();
  }

  public Vector2 Center
  {
    get { return _Center; }
    // Sets the world centre directly, without clamping or updating _UICenter, so a later
    // SetDeltaPosition still starts from the last screen position.
    set
    {
      _Center = value;
      UpdateMesh();
    }
  }

  public void SetDeltaPosition(Vector2 delta)
  {
    SetPosition(_UICenter + delta);
  }

  /// <summary>
  /// Outside Normal the test always succeeds. Otherwise the squared world distance is compared with
  /// multiplier times the squared radius, so multiplier 4 with radius 3 accepts points up to 6
  /// units away.
  /// </summary>
  public bool InRadius(Vector2 pos, float multiplier = 1.0f)
  {
    // in zoom, logica empieza a fallar
    if (_State != State.Normal)
      return true;

    Vector2 camPos = _WorldCamera.ScreenToWorldPoint(pos);

    Vector2 dir = new Vector2(camPos.x - _Center.x, camPos.y - _Center.y);

    return (dir.sqrMagnitude <= (multiplier * _Radius * _Radius));
  }

  private void SetRaidus(float relativeAmount)
  {
    // The radius is a fraction of the view height: 0.3 * 2 * orthographicSize.
    _Radius = relativeAmount * 2.0f * _WorldCamera.orthographicSize;
    UpdateMesh();
  }

  /// <summary>
  /// Outer corners 0, 1, 6 and 7 stay at the view bounds, while 2 to 5 form the square around
  /// _Center.
  /// </summary>
  private void UpdateMesh()
  {
    _Vertices[0] = new Vector3(_Min.x, _Min.y, 0);
    _Vertices[1] = new Vector3(_Max.x, _Min.y, 0);

    _Vertices[6] = new Vector3(_Min.x, _Max.y, 0);
    _Vertices[7] = new Vector3(_Max.x, _Max.y, 0);

    Vector2 circleMin = new Vector2(_Center.x - _Radius, _Center.y - _Radius);
    Vector2 circleMax = new Vector2(_Center.x + _Radius, _Center.y + _Radius);

    _Vertices[2] = new Vector3(circleMin.x, circleMin.y, 0);
    _Vertices[3] = new Vector3(circleMax.x, circleMin.y, 0);

    _Vertices[4] = new Vector3(circleMin.x, circleMax.y, 0);
    _Vertices[5] = new Vector3(circleMax.x, circleMax.y, 0);

    _Mesh.vertices = _Vertices;
  }

  private void UpdateColors(float alpha)
  {
    Color gray = new Color(0.0f, 0.0f, 0.0f, alpha);
    for(int i = 0; i < _VertColors.Length; i++)
    {
      _VertColors[i] = gray;
    }

    _Mesh.colors = _VertColors;
  }

  private void GenerateMesh()
  {
    MeshFilter filter = gameObject.GetComponent<MeshFilter>();
    _Mesh = new Mesh();
    _Mesh.name = gameObject.name;

    _Vertices = new Vector3[8];

    _Vertices[0] = new Vector3(_Min.x, _Min.y, 0);
    _Vertices[1] = new Vector3(_Max.x, _Min.y, 0);

    _Vertices[6] = new Vector3(_Min.x, _Max.y, 0);
    _Vertices[7] = new Vector3(_Max.x, _Max.y, 0);

    // Eight triangles fill the frame between the view rectangle and the inner square, and the last
    // two fill the inner square itself.
    int[] triangles = 
    {
      0,1,2, 1,2,3,

      0,2,6, 6,2,4,
      6,4,7, 7,4,5,

      1,7,3, 3,7,5,

      2,3,4, 3,5,4,
    };

    // The inner square's corners get UVs from 0 to 1, and each outer corner reuses the UV of its
    // matching inner corner, so vertices 0 and 2 both map to (0,0).
    Vector2[] uv = new Vector2[_Vertices.Length];
    uv[0] = uv[2] = new Vector2(0.0f, 0.0f);
    uv[1] = uv[3] = new Vector2(1.0f, 0.0f);
    uv[4] = uv[6] = new Vector2(0.0f, 1.0f);
    uv[5] = uv[7] = new Vector2(1.0f, 1.0f);

    _VertColors = new Color[_Vertices.Length];
    for(int i = 0; i < _VertColors.Length; i++)
    {
      _VertColors[i] = Color.black;
    }

    _Mesh.vertices = _Vertices;
    _Mesh.colors = _VertColors;
    _Mesh.uv = uv;
    _Mesh.triangles = triangles;

    _Mesh.normals = new Vector3[_Vertices.Length];
    _Mesh.RecalculateNormals();
    _Mesh.RecalculateBounds();

    filter.sharedMesh = _Mesh;
  }

}
