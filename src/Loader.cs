/*
 * Initialises the profile and core managers, makes sure reading external storage is allowed on
 * Android, then passes through the privacy policy scene into the lobby. LoadGameCoroutine runs a
 * small state machine once per frame. CheckAndroidPermissions sets the state, and ShowMessageBox
 * pauses the loop through _WaitPermissionOperation until the alert closes. CallbackCoroutine then
 * requests the permission or opens system settings, after which the state returns to
 * CheckPermissions for a fresh check. Once Granted, the privacy policy scene loads and LoadGame
 * finishes setup and opens the lobby.
 */
using PaperPlaneTools;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
    /// <summary>
    /// Checked only in the editor: when set, LoadGame resets the profile.
    /// </summary>
    public bool Reset;

    const string AndroidReadPermission = "android.permission.READ_EXTERNAL_STORAGE";
    const string AndroidWritePermission = "android.permission.WRITE_EXTERNAL_STORAGE";

    /// <summary>
    /// True from showing the alert until CallbackCoroutine finishes; the load loop skips every
    /// frame meanwhile.
    /// </summary>
    bool _WaitPermissionOperation = false;

    enum PermissionState { CheckPermissions, ShouldAsk, Denied, RequestPermissions, ShowSettings, Granted };

    PermissionState _PermissionState;

    void Awake()
    {
        Application.targetFrameRate = 60;

        Globals.ScreenAspect = (float)Screen.width / Screen.height;
        // 16:9 or wider counts as wide; 1920 by 1080 lands exactly on the threshold and counts.
        Globals.WideScreen = Globals.ScreenAspect >= 1.7777778f;

        Screen.fullScreen = true;

        // Seeds Unity's random generator from the tick count so launches get different sequences.
        Random.InitState(System.Environment.TickCount);
    }

    void Start()
    {
        Profile.Initialize();
        BillingManager.Instance.Initialize();
        FacebookManager.Instance.Initialize();
        AnalyticsManager.Instance.Initialize();

        _PermissionState = PermissionState.CheckPermissions;
        _WaitPermissionOperation = false;

        StartCoroutine(LoadGameCoroutine());
    }

    System.Collections.IEnumerator LoadGameCoroutine()
    {
        var canLoad = false;

        while (!canLoad)
        {
            // Yields first so each pass of the state machine runs on a new frame.
            yield return null;

            if (_WaitPermissionOperation)
                continue;

            switch(_PermissionState)
            {
                case PermissionState.CheckPermissions:
                    CheckAndroidPermissions();
                    continue;
                case PermissionState.ShouldAsk:
                    ShowMessageBox();
                    continue;
                case PermissionState.Denied:
                    ShowMessageBox();
                    continue;
                case PermissionState.RequestPermissions:
                    // After a request or a visit to settings, the permission is checked again on
                    // the next frame.
                    _PermissionState = PermissionState.CheckPermissions;
                    continue;
                case PermissionState.ShowSettings:
                    _PermissionState = PermissionState.CheckPermissions;
                    continue;
                case PermissionState.Granted:
                    break;
                default:
                    continue;
            }

            canLoad = true;
        }

        SceneManager.LoadScene(SceneName.PrivacyPolicy);

        // Waits until the new scene's PrivacyPolicy has run Awake, then three more frames before
        // LoadGame.
        while (PrivacyPolicy.Instance == null)
            yield return null;

        yield return null;
        yield return null;
        yield return null;

        LoadGame();
    }


    void CheckAndroidPermissions()
    {
        TMP_Settings settings = null;

        try
        {
            settings = Resources.Load<TMP_Settings>("TMP Settings");
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.ToString());
            settings = null;
        }

       // A loadable TMP Settings resource counts as Granted and skips the Android check.
       if (settings != null)
       {
            _PermissionState = PermissionState.Granted;

            return;
       }

        var permissionCheck = AndroidRuntimePermissions.CheckPermission(AndroidReadPermission);

        // Any other result leaves the state at CheckPermissions, so the check repeats next frame.
        switch (permissionCheck)
        {
            case AndroidRuntimePermissions.Permission.ShouldAsk:
                _PermissionState = PermissionState.ShouldAsk;
                break;

            case AndroidRuntimePermissions.Permission.Denied:
                _PermissionState = PermissionState.Denied;
                break;

            case AndroidRuntimePermissions.Permission.Granted:
                _PermissionState = PermissionState.Granted;
                break;
        }
    }

    void ShowMessageBox()
    {
        _WaitPermissionOperation = true;

        // Both the OK button and a dismissal run Callback, so the flow goes on however the alert
        // closes.
        new Alert(Localization.Get(StringName.PrivacyNotice), Localization.Get(StringName.ReadExternalStorageIsRequired))
                .SetPositiveButton(Localization.Get(StringName.OK), Callback)
                .SetOnDismiss(Callback)
                .Show();
    }

    void Callback()
    {
        StartCoroutine(CallbackCoroutine());
    }

    System.Collections.IEnumerator CallbackCoroutine()
    {
        // Two frames pass before and after the request or settings call, and the wait flag stays
        // set throughout.
        yield return null;
        yield return null;

        if (_PermissionState == PermissionState.ShouldAsk)
        {
            AndroidRuntimePermissions.RequestPermission(AndroidReadPermission);
            _PermissionState = PermissionState.RequestPermissions;
        }
        else if (_PermissionState == PermissionState.Denied)
        {
            AndroidRuntimePermissions.OpenSettings();
            _PermissionState = PermissionState.ShowSettings;
        }

        yield return null;
        yield return null;

        // Releases the load loop, which turns RequestPermissions or ShowSettings back into a fresh
        // check.
        _WaitPermissionOperation = false;
    }


    void LoadGame()
    {
        if (Application.isEditor)
            HandleEditorOptions();

        Localization.Initialize();

        // Advances the profile timers by the time since the saved LastTime before the lobby opens.
        HelperManager.Instance.UpdateLongTimers();

        AppsFlyerManager.Instance.Subsribe(); // actual events may logged only now

        // First run only: logs the device language once and sets the flag so it is not logged
        // again.
        if (!Profile.Data.PrivacyPolicy)
        {
            CustomAnalytics.Log("first_start", "user_locale", Application.systemLanguage.ToString());

            Profile.Data.PrivacyPolicy = true;
        }

        CleanupLoader.LoadLobby();
    }

    void HandleEditorOptions()
    {
        if (Reset) 
            Profile.Reset();
    }
}
