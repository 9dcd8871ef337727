using System;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Google Play Games sign-in. Token is the signed-in player's id token, or null when signed out.
/// </summary>
public class GooglePlayGamesManager : MonoBehaviour
{
    public static GooglePlayGamesManager Instance { get; private set; }

    public bool IsLoggedIn
    {
        get { return PlayGamesPlatform.Instance.IsAuthenticated(); }
    }

    public string Token
    {
        get { return PlayGamesPlatform.Instance.GetIdToken(); }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void Login(Action<bool, string> callback)
    {
        PlayGamesPlatform.Instance.Authenticate(callback);
    }

    public void Logout()
    {
        PlayGamesPlatform.Instance.SignOut();
    }
}
