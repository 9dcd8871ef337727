using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Facebook set-up, log-in and app events. OnInitialized fires once the SDK is ready, and OnLogined
/// after each log-in attempt with whether the player is logged in.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    public static Action OnInitialized;
    public static Action<bool> OnLogined;

    public static FacebookManager Instance { get; private set; }

    public bool IsLoggedIn
    {
        get { return FB.IsLoggedIn; }
    }

    public string Token
    {
        get { return FB.IsLoggedIn ? AccessToken.CurrentAccessToken.TokenString : null; }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void Initialize()
    {
        FB.Init(InitCallback);
    }

    private void InitCallback()
    {
        if (OnInitialized != null) OnInitialized();
    }

    public void Login()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile" }, LoginCallback);
    }

    private void LoginCallback(ILoginResult result)
    {
        if (OnLogined != null) OnLogined(FB.IsLoggedIn);
    }

    public void Logout()
    {
        FB.LogOut();
    }

    /// <summary>
    /// Events logged before the SDK is ready are dropped.
    /// </summary>
    public void LogAppEvent(string name, float? valueToSum = null, Dictionary<string, object> values = null)
    {
        if (FB.IsInitialized) FB.LogAppEvent(name, valueToSum, values);
    }
}
