/*
 * Test screen for per-player data requests on UserApiProvider: saving and loading progress, the
 * progress timestamp, referral, test segment, OneSignal id, nickname, test and logging flags, and
 * custom fields. Start wires each success event to a display method or to HandleSuccess, and each
 * error event to HandleError. Every button handler requires the player id field and stops with an
 * error when it is empty; some also require and parse a second field. Results are shown later in
 * the green info text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserDataTestScreen : WebServicesTestScreen
{
    [SerializeField]
    private InputField _progressInput;
    [SerializeField]
    private InputField _versionInput;
    [SerializeField]
    private InputField _oneSignalInput;
    [SerializeField]
    private InputField _nickNameInput;
    [SerializeField]
    private InputField _levelInput;

    protected override void Start()
    {
        base.Start();
        // Saving reports back a timestamp, so it reuses the same display as the timestamp query.
        UserApiProvider.UserProgressSavedEvent += UpdateProgressTimestampInfo;
        UserApiProvider.UserProgressSaveErrorEvent += HandleError;
        UserApiProvider.UserProgressLoadedEvent += UpdateProgressInfo;
        UserApiProvider.UserProgressLoadErrorEvent += HandleError;
        UserApiProvider.UserProgressTimestampReceivedEvent += UpdateProgressTimestampInfo;
        UserApiProvider.UserProgressTimestampErrorEvent += HandleError;
        UserApiProvider.ReferralReceivedEvent += UpdateReferralInfo;
        UserApiProvider.ReferralErrorEvent += HandleError;
        UserApiProvider.TestSegmentReceivedEvent += UpdateTestSegmentInfo;
        UserApiProvider.TestSegmentErrorEvent += HandleError;
        // Flag, OneSignal save and nickname results share HandleSuccess rather than a dedicated
        // display.
        UserApiProvider.LoggingFlagSetEvent += HandleSuccess;
        UserApiProvider.LoggingFlagErrorEvent += HandleError;
        UserApiProvider.TestFlagSetEvent += HandleSuccess;
        UserApiProvider.TestFlagErrorEvent += HandleError;
        UserApiProvider.OneSignalIdLoadedEvent += UpdateOneSignalInfo;
        UserApiProvider.OneSignalIdLoadErrorEvent += HandleError;
        UserApiProvider.OneSignalIdSavedEvent += HandleSuccess;
        UserApiProvider.OneSignalIdSaveErrorEvent += HandleError;
        UserApiProvider.UserNicknameSetEvent += HandleSuccess;
        UserApiProvider.UserNicknameErrorEvent += HandleError;
        // Custom field results go to UpdateUserInfo, the same handler the authentication screen
        // uses.
        UserApiProvider.CustomRequestSuccessEvent += UpdateUserInfo;
        UserApiProvider.CustomRequestErrorEvent += HandleError;
    }

    public void OnSaveUserProgress()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        if (string.IsNullOrEmpty(_versionInput.text))
        {
            HandleError("Version is required");
            return;
        }

        int version;
        // Version must parse as an int: "3" passes, while "v3" passes the empty check but fails
        // here. The progress text is not validated and may be sent empty.
        if (!int.TryParse(_versionInput.text, out version))
        {
            HandleError("Version must be a number");
            return;
        }

        // The parsed int is sent, not the text, so "03" and "3" send the same version.
        UserApiProvider.SaveUserProgress(_playerIdInput.text, version, _progressInput.text);
    }


    public void OnLoadUserProgress()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        // Loaded progress arrives with its timestamp and version in UpdateProgressInfo.
        UserApiProvider.LoadUserProgress(_playerIdInput.text);
    }

    public void OnGetUserProgressTimestamp()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        // Asks only for the last update time, which UpdateProgressTimestampInfo shows.
        UserApiProvider.GetUserProgressTimestamp(_playerIdInput.text);
    }

    public void OnGetReferral()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        // The referral comes back as a DTO to UpdateReferralInfo.
        UserApiProvider.GetReferral(_playerIdInput.text);
    }

    public void OnGetTestSegment()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        // The segment comes back as a plain string to UpdateTestSegmentInfo.
        UserApiProvider.GetTestSegment(_playerIdInput.text);
    }

    public void OnSetOneSignalID()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        if (string.IsNullOrEmpty(_oneSignalInput.text))
        {
            HandleError("OneSignal Id is required");
            return;
        }

        // Both ids are required here, while the get call below needs only the player id.
        UserApiProvider.SetOneSignalID(_playerIdInput.text, _oneSignalInput.text);
    }

    public void OnGetOneSignalID()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        // The result is shown by UpdateOneSignalInfo.
        UserApiProvider.GetOneSignalID(_playerIdInput.text);
    }

    public void OnSetNickname()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        // The nickname itself is not checked, so an empty field is sent as it is.
        UserApiProvider.SetUserNickname(_playerIdInput.text, _nickNameInput.text);
    }

    public void OnEnableTest()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        // The enable and disable buttons share one call and differ only in the flag value.
        UserApiProvider.SetTestFlag(_playerIdInput.text, true);
    }

    public void OnDisableTest()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        UserApiProvider.SetTestFlag(_playerIdInput.text, false);
    }

    public void OnEnableLog()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        // Same pairing as the test flag, but for the logging flag.
        UserApiProvider.SetLoggingFlag(_playerIdInput.text, true);
    }

    public void OnDisableLog()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        UserApiProvider.SetLoggingFlag(_playerIdInput.text, false);
    }

    public void OnLevelVipSubscription()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        if (string.IsNullOrEmpty(_levelInput.text))
        {
            HandleError("level is required");
            return;
        }

        int level;
        // Level goes through the same empty-then-number checks as version in OnSaveUserProgress.
        if (!int.TryParse(_levelInput.text, out level))
        {
            HandleError("Level must be a number");
            return;
        }

        // Only level and subscriptionVIP are set on the new DTO, and this button always sets
        // subscriptionVIP to true.
        UserApiProvider.SetCustomFields(_playerIdInput.text, new UserDTO() { level = level, subscriptionVIP = true });
    }

    private void UpdateProgressInfo(long updatedAt, int version, string progress)
    {
        _infoText.color = Color.green;
        // Raw values are printed, so the timestamp appears as its number rather than a formatted
        // date.
        _infoText.text = "Player progress:\nUpdated at: " + updatedAt + "\nVersion: " + version + "\nProgress: " + progress;
    }

    private void UpdateProgressTimestampInfo(long updatedAt)
    {
        _infoText.color = Color.green;
        _infoText.text = "Player progress updated at:\n" + updatedAt;
    }

    private void UpdateReferralInfo(ReferralDTO referral)
    {
        _infoText.color = Color.green;
        // The referral DTO is shown through its ToString.
        _infoText.text = "Referral info:\n" + referral;
    }

    private void UpdateTestSegmentInfo(string segment)
    {
        _infoText.color = Color.green;
        _infoText.text = "Player segment:\n" + segment;
    }

    private void UpdateOneSignalInfo(string oneSignalId)
    {
        _infoText.color = Color.green;
        _infoText.text = "OneSignal ID:\n" + oneSignalId;
    }

    public override void OnClearAllFields()
    {
        base.OnClearAllFields();
        _progressInput.text = null;
        _nickNameInput.text = null;
        _oneSignalInput.text = null;
    }
}
