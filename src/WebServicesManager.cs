using UnityEngine;

/// <summary>
/// Reaches the game's web services: one provider component of each service sits on this object.
/// </summary>
public class WebServicesManager : MonoBehaviour
{
    /// <summary>
    /// When set, WebRequestHelper logs each request and its answer.
    /// </summary>
    public static bool LogEnabled;
    public static string Segment;

    public static WebServicesManager Instance { get; private set; }

    public UserServiceApiProvider UserService { get { return GetComponent<UserServiceApiProvider>(); } }
    public LobbyServiceApiProvider LobbyService { get { return GetComponent<LobbyServiceApiProvider>(); } }
    public ShopServiceApiProvider ShopService { get { return GetComponent<ShopServiceApiProvider>(); } }
    public StatisticServiceApiProvider StatisticService { get { return GetComponent<StatisticServiceApiProvider>(); } }
    public AdminServiceApiProvider AdminService { get { return GetComponent<AdminServiceApiProvider>(); } }

    private void Awake()
    {
        Instance = this;
    }
}
