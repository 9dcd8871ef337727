/*
 * Wraps the user service: authentication, social binding, profile edits, saved progress, referral
 * data and per-user flags. Each public method builds a URI from BaseUri, usually with the user id
 * as a path segment, and sends it through the inherited Get, Post or Delete with a private
 * handler. A 200 reply is parsed and raised on the matching success event. Other codes raise the
 * error event with the response text, except that a 404 on the progress timestamp counts as
 * success. Successful authentication and social binding store the returned id in PlayerId, but the
 * other request methods take the id as a parameter and none reads PlayerId.
 */
using System;
using UnityEngine;

public class UserServiceApiProvider : ApiProviderBase
{
    private const string BaseUri = "https://user.api.example/prod";
    private const string ApiKey = "YOUR_USER_API_KEY";

    /// <summary>
    /// Public provider names for callers; this class does not reference them itself and sends
    /// whatever socialNetwork string it is given.
    /// </summary>
    public const string Facebook = "FACEBOOK";
    public const string Google = "GOOGLE";

    protected override string ApiAccessKey
    {
        get
        {
            return ApiKey;
        }
    }

    /// <summary>
    /// Null until an auth or bind reply succeeds, then set from the returned user's id; nothing
    /// here clears it, not even UnbindSocial.
    /// </summary>
    public string PlayerId { get; private set; } 

    public Action<UserDTO> AuthSuccessEvent;
    public Action<string> AuthErrorEvent;
    public Action<UserDTO> SocialBindSuccessEvent;
    public Action<string> SocialBindErrorEvent;
    public Action<UserDTO> SocialUnbindSuccessEvent;
    public Action<string> SocialUnbindErrorEvent;
    public Action<UserDTO> ProfileReceivedEvent;
    public Action<string> ProfileErrorEvent;
    public Action UserNicknameSetEvent;
    public Action<string> UserNicknameErrorEvent;
    public Action<long> UserProgressSavedEvent;
    public Action<string> UserProgressSaveErrorEvent;
    public Action<long, int, string> UserProgressLoadedEvent;
    public Action<string> UserProgressLoadErrorEvent;
    public Action<long> UserProgressTimestampReceivedEvent;
    public Action<string> UserProgressTimestampErrorEvent;
    public Action<ReferralDTO> ReferralReceivedEvent;
    public Action<string> ReferralErrorEvent;
    public Action OneSignalIdSavedEvent;
    public Action<string> OneSignalIdSaveErrorEvent;
    public Action<string> OneSignalIdLoadedEvent;
    public Action<string> OneSignalIdLoadErrorEvent;
    public Action<UserDTO> CustomRequestSuccessEvent;
    public Action<string> CustomRequestErrorEvent;
    public Action TestFlagSetEvent;
    public Action<string> TestFlagErrorEvent;
    public Action LoggingFlagSetEvent;
    public Action<string> LoggingFlagErrorEvent;
    public Action<string> TestSegmentReceivedEvent;
    public Action<string> TestSegmentErrorEvent;

    /// <summary>
    /// The four sign-in methods differ only in which request fields they set. Guest creation sends
    /// just the referral key, social creation sends token and provider, id login sends the id, and
    /// social login sends all three; each ends in the same POST.
    /// </summary>
    public void CreateGuestAccount(string referralKey = null)
    {
        UserAuthRequest request = new UserAuthRequest()
        {
            referralKey = referralKey
        };

        Authenticate(request);
    }

    public void CreateAccountFromSocial(string socialNetwork, string token)
    {
        UserAuthRequest request = new UserAuthRequest()
        {
            token = token,
            provider = socialNetwork
        };

        Authenticate(request);
    }

    /// <summary>
    /// Only the id is sent, and PlayerId becomes whatever id the reply carries.
    /// </summary>
    public void LoginWithId(string id)
    {
        UserAuthRequest request = new UserAuthRequest()
        {
            id = id
        };

        Authenticate(request);
    }

    public void LoginWithSocial(string id, string socialNetwork, string token)
    {
        UserAuthRequest request = new UserAuthRequest()
        {
            id = id,
            token = token,
            provider = socialNetwork
        };

        Authenticate(request);
    }

    /// <summary>
    /// Shared by all four sign-in methods, so they share AuthSuccessEvent and AuthErrorEvent, and a
    /// subscriber cannot tell from the event which method started the request.
    /// </summary>
    private void Authenticate(UserAuthRequest request)
    {
        string uri = string.Format("{0}/user/auth", BaseUri);
        Post(uri, request.ToJson(), HandleAuthSuccess, AuthErrorEvent);
    }

    private void HandleAuthSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            UserDTO user = UserDTO.FromJson(responseText);
            // PlayerId is set before the event fires, so AuthSuccessEvent handlers already see the
            // new value.
            PlayerId = user.id;
            FireSuccessEvent(user, AuthSuccessEvent);
        }
        else
        {
            FireErrorEvent(responseText, AuthErrorEvent);
        }
    }

    /// <summary>
    /// Bind and unbind use the same social path, with POST attaching the account and DELETE
    /// removing it.
    /// </summary>
    public void BindSocial(string id, string socialNetwork, string token)
    {
        string uri = string.Format("{0}/user/{1}/social", BaseUri, id);
        AttachSocialAccountRequest request = new AttachSocialAccountRequest()
        {
            token = token,
            provider = socialNetwork
        };

        Post(uri, request.ToJson(), HandleBindSocialSuccess, SocialBindErrorEvent);
    }

    private void HandleBindSocialSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            UserDTO user = UserDTO.FromJson(responseText);
            // PlayerId is overwritten with the id in the reply, whatever id was sent in the path.
            PlayerId = user.id;
            FireSuccessEvent(user, SocialBindSuccessEvent);
        }
        else
        {
            FireErrorEvent(responseText, SocialBindErrorEvent);
        }
    }

    public void UnbindSocial(string id)
    {
        string uri = string.Format("{0}/user/{1}/social", BaseUri, id);
        Delete(uri, HandleUnbindSocialSuccess, SocialUnbindErrorEvent);
    }

    private void HandleUnbindSocialSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            // The unbind reply is parsed and passed on but leaves PlayerId unchanged.
            UserDTO user = UserDTO.FromJson(responseText);
            FireSuccessEvent(user, SocialUnbindSuccessEvent);
        }
        else
        {
            FireErrorEvent(responseText, SocialUnbindErrorEvent);
        }
    }

    public void GetProfile(string id)
    {
        string uri = string.Format("{0}/user/{1}", BaseUri, id);
        Get(uri, HandleProfileSuccess, ProfileErrorEvent);
    }

    private void HandleProfileSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            UserDTO user = UserDTO.FromJson(responseText);
            FireSuccessEvent(user, ProfileReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, ProfileErrorEvent);
        }
    }

    public void SetUserNickname(string id, string nickname)
    {
        // Shares the edit path with SetCustomFields. This variant sends only the nickname, and its
        // success event carries no data, while SetCustomFields returns the updated user.
        string uri = string.Format("{0}/user/{1}/edit", BaseUri, id);
        UserNicknameRequest request = new UserNicknameRequest()
        {
            nickname = nickname
        };

        Post(uri, request.ToJson(), HandleSetUserNicknameSuccess, UserNicknameErrorEvent);
    }

    private void HandleSetUserNicknameSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            FireSuccessEvent(UserNicknameSetEvent);
        }
        else
        {
            FireErrorEvent(responseText, UserNicknameErrorEvent);
        }
    }

    public void SaveUserProgress(string id, int version, string progress)
    {
        string uri = string.Format("{0}/user/{1}/progress", BaseUri, id);
        SaveUserProgressRequest request = new SaveUserProgressRequest()
        {
            version = version,
            progress = progress,
        };

        // version and progress are sent as given; only the updatedAt value from the reply reaches
        // UserProgressSavedEvent.
        Post(uri, request.ToJson(), HandleSaveUserProgressSuccess, UserProgressSaveErrorEvent);
    }

    private void HandleSaveUserProgressSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            UserProgressResponse response = UserProgressResponse.FromJson(responseText);
            FireSuccessEvent(response.updatedAt, UserProgressSavedEvent);
        }
        else
        {
            FireErrorEvent(responseText, UserProgressSaveErrorEvent);
        }
    }

    public void LoadUserProgress(string id)
    {
        // Same path as SaveUserProgress; the GET method distinguishes the read.
        string uri = string.Format("{0}/user/{1}/progress", BaseUri, id);
        Get(uri, HandleLoadUserProgressSuccess, UserProgressLoadErrorEvent);
    }

    private void HandleLoadUserProgressSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            UserProgressDTO response = UserProgressDTO.FromJson(responseText);
            // The body is read as UserProgressDTO rather than the UserProgressResponse used for
            // saves. Its three values are passed as separate event arguments in the order
            // updatedAt, version, progress.
            FireSuccessEvent(response.updatedAt, response.version, response.progress, UserProgressLoadedEvent);
        }
        else
        {
            FireErrorEvent(responseText, UserProgressLoadErrorEvent);
        }
    }

    public void GetUserProgressTimestamp(string id)
    {
        // The onlyUpdatedAt query is sent on the progress path, and a 200 reply is parsed with the
        // same UserProgressResponse shape as the save reply.
        string uri = string.Format("{0}/user/{1}/progress?onlyUpdatedAt=true", BaseUri, id);
        Get(uri, HandleGetUserProgressTimestampSuccess, UserProgressTimestampErrorEvent);
    }

    private void HandleGetUserProgressTimestampSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            UserProgressResponse response = UserProgressResponse.FromJson(responseText);
            FireSuccessEvent(response.updatedAt, UserProgressTimestampReceivedEvent);
        }
        else if (responseCode == ResponseCodes.HTTP404)
        {
            // A 404 reply is reported as success with timestamp 0 rather than as an error, so
            // subscribers receive 0 for that case. Other non-200 codes still reach
            // UserProgressTimestampErrorEvent.
            FireSuccessEvent(0L, UserProgressTimestampReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, UserProgressTimestampErrorEvent);
        }
    }

    public void GetReferral(string id)
    {
        string uri = string.Format("{0}/user/{1}/referral", BaseUri, id);
        Get(uri, HandleGetReferralSuccess, ReferralErrorEvent);
    }

    private void HandleGetReferralSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            ReferralDTO referral = ReferralDTO.FromJson(responseText);
            FireSuccessEvent(referral, ReferralReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, ReferralErrorEvent);
        }
    }

    /// <summary>
    /// Path and DTO are shared with GetOneSignalID: OneSignalDTO serves as the request body here
    /// and as the parsed reply there.
    /// </summary>
    public void SetOneSignalID(string id, string oneSignalId)
    {
        string uri = string.Format("{0}/user/{1}/onesignal", BaseUri, id);

        OneSignalDTO request = new OneSignalDTO()
        {
            oneSignalId = oneSignalId
        };

        Post(uri, request.ToJson(), HandleSaveOneSignalIdSuccess, OneSignalIdSaveErrorEvent);
    }

    private void HandleSaveOneSignalIdSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            FireSuccessEvent(OneSignalIdSavedEvent);
        }
        else
        {
            FireErrorEvent(responseText, OneSignalIdSaveErrorEvent);
        }
    }

    public void GetOneSignalID(string id)
    {
        string uri = string.Format("{0}/user/{1}/onesignal", BaseUri, id);
        Get(uri, HandleLoadOneSignalIdSuccess, OneSignalIdLoadErrorEvent);
    }

    private void HandleLoadOneSignalIdSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            // Only the oneSignalId string from the reply reaches OneSignalIdLoadedEvent.
            OneSignalDTO response = OneSignalDTO.FromJson(responseText);
            FireSuccessEvent(response.oneSignalId, OneSignalIdLoadedEvent);
        }
        else
        {
            FireErrorEvent(responseText, OneSignalIdLoadErrorEvent);
        }
    }

    /// <summary>
    /// Reads user's fields at once, so a null user throws NullReferenceException before any
    /// request. Only nickname, image, level, subscriptionVIP and avatarIndex are copied, and no
    /// other UserDTO field is sent.
    /// </summary>
    public void SetCustomFields(string id, UserDTO user)
    {
        string uri = string.Format("{0}/user/{1}/edit", BaseUri, id);
        CustomRequest request = new CustomRequest()
        {
            nickname = user.nickname,
            image = user.image,
            level = user.level,
            subscriptionVIP = user.subscriptionVIP,
            avatarIndex = user.avatarIndex
        };

        Post(uri, request.ToJson(), HandleSetCustomFieldsSuccess, CustomRequestErrorEvent);
    }

    private void HandleSetCustomFieldsSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            // The reply is parsed as the updated user but, unlike authentication, does not change
            // PlayerId.
            UserDTO user = UserDTO.FromJson(responseText);
            FireSuccessEvent(user, CustomRequestSuccessEvent);
        }
        else
        {
            FireErrorEvent(responseText, CustomRequestErrorEvent);
        }
    }

    /// <summary>
    /// The test and logging flags each post a one-field body to their own path, and both success
    /// events carry no data.
    /// </summary>
    public void SetTestFlag(string id, bool enabled)
    {
        string uri = string.Format("{0}/user/{1}/test", BaseUri, id);
        TestFlagRequest request = new TestFlagRequest()
        {
            test = enabled
        };

        Post(uri, request.ToJson(), HandleSetTestFlagSuccess, TestFlagErrorEvent);
    }

    private void HandleSetTestFlagSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            FireSuccessEvent(TestFlagSetEvent);
        }
        else
        {
            FireErrorEvent(responseText, TestFlagErrorEvent);
        }
    }

    public void SetLoggingFlag(string id, bool enabled)
    {
        string uri = string.Format("{0}/user/{1}/logEnabled", BaseUri, id);
        LoggingFlagRequest request = new LoggingFlagRequest()
        {
            logEnabled = enabled
        };

        Post(uri, request.ToJson(), HandleSetLoggingFlagSuccess, LoggingFlagErrorEvent);
    }

    private void HandleSetLoggingFlagSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            FireSuccessEvent(LoggingFlagSetEvent);
        }
        else
        {
            FireErrorEvent(responseText, LoggingFlagErrorEvent);
        }
    }

    public void GetTestSegment(string id)
    {
        string uri = string.Format("{0}/user/{1}/segment", BaseUri, id);
        Get(uri, HandleGetTestSegmentSuccess, TestSegmentErrorEvent);
    }

    private void HandleGetTestSegmentSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            TestSegmentDTO response = TestSegmentDTO.FromJson(responseText);
            // Only the segment string is raised, not the whole DTO.
            FireSuccessEvent(response.segment, TestSegmentReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, TestSegmentErrorEvent);
        }
    }
}
