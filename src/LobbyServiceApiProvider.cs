/*
 * Wraps lobby endpoints of a web service behind public request methods and matching event fields.
 * Each public method builds a URI from BaseUri and sends it through the inherited Get or Post. It
 * passes a private handler, plus the error event, which the base receives as the failure callback.
 * The handler checks for status 200, parses the body into a DTO and raises the success event. Any
 * other status raises the error event with the raw response text. Requests complete through
 * callbacks, so results reach callers only via these events.
 */
using System;
using UnityEngine;

public class LobbyServiceApiProvider : ApiProviderBase
{
    private const string BaseUri = "*";
    private const string ApiKey = "*";
    /// <summary>
    /// Exposes ApiKey through the member the base class declares.
    /// </summary>
    protected override string ApiAccessKey
    {
        get
        {
            return ApiKey;
        }
    }

    /// <summary>
    /// Event fields come in success/error pairs, and each pair belongs to one request method below.
    /// </summary>
    public Action<NewsEntryDTO[]> NewsReceivedEvent;
    public Action<string> NewsErrorEvent;
    public Action<NewsEntryDTO> NewsRewardClaimedEvent;
    public Action<string> NewsRewardErrorEvent;
    public Action<InitialUserValuesDTO> InitialUserValuesReceivedEvent;
    public Action<string> InitialUserValuesErrorEvent;
    public Action<RewardedVideoDTO> RewardedVideoReceivedEvent;
    public Action<string> RewardedVideoErrorEvent;
    public Action<string[]> AvailableFeaturesReceivedEvent;
    public Action<string> AvailableFeaturesErrorEvent;

    public void GetNews(string playerId, string locale, int level, string clientVersion)
    {
        string uri = string.Format("{0}/lobby/user/{1}/news?locale={2}&level={3}&clientVersion={4}", BaseUri,
                                    playerId, locale, level, clientVersion);
        // NewsErrorEvent is read when Get is called, so the base gets the invocation list as it
        // stands at that moment. Handlers added later are not called for this request's failures,
        // and a null field is passed as null.
        Get(uri, HandleGetNewsSuccess, NewsErrorEvent);
    }

    private void HandleGetNewsSuccess(long responseCode, string responseText)
    {
        // Only exactly 200 counts as success; any other code, including other 2xx codes, goes to
        // NewsErrorEvent with the body text.
        if (responseCode == ResponseCodes.HTTP200)
        {
            NewsEntryDTO[] news = NewsEntryDTO.FromJsonArray(responseText);
            FireSuccessEvent(news, NewsReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, NewsErrorEvent);
        }
    }

    /// <summary>
    /// Posts the entry id in a JSON body to the same news path that GetNews reads, and the reply is
    /// parsed as a single entry rather than an array.
    /// </summary>
    public void ClaimNewsReward(string playerId, string newsEntryId)
    {
        string uri = string.Format("{0}/lobby/user/{1}/news", BaseUri, playerId);
        ClaimNewsRewardRequest request = new ClaimNewsRewardRequest()
        {
            newsId = newsEntryId,
        };

        Post(uri, request.ToJson(), HandleClaimNewsRewardSuccess, NewsRewardErrorEvent);
    }

    private void HandleClaimNewsRewardSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            NewsEntryDTO newsEntry = NewsEntryDTO.FromJson(responseText);
            FireSuccessEvent(newsEntry, NewsRewardClaimedEvent);
        }
        else
        {
            FireErrorEvent(responseText, NewsRewardErrorEvent);
        }
    }

    public void GetInitialUserValues()
    {
        string uri = string.Format("{0}/lobby/initial_user_values", BaseUri);
        Get(uri, HandleGetInitialUserValuesSuccess, InitialUserValuesErrorEvent);
    }

    private void HandleGetInitialUserValuesSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            InitialUserValuesDTO userValues = InitialUserValuesDTO.FromJson(responseText);
            FireSuccessEvent(userValues, InitialUserValuesReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, InitialUserValuesErrorEvent);
        }
    }

    public void GetRewardedVideo()
    {
        string uri = string.Format("{0}/lobby/rewarded_video", BaseUri);
        Get(uri, HandleGetRewardedVideoSuccess, RewardedVideoErrorEvent);
    }

    private void HandleGetRewardedVideoSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            RewardedVideoDTO rewardedVideo = RewardedVideoDTO.FromJson(responseText);
            FireSuccessEvent(rewardedVideo, RewardedVideoReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, RewardedVideoErrorEvent);
        }
    }

    public void GetAvailableFeatures()
    {
        string uri = string.Format("{0}/lobby/available_features", BaseUri);
        Get(uri, HandleGetAvailableFeaturesSuccess, AvailableFeaturesErrorEvent);
    }

    private void HandleGetAvailableFeaturesSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            AvailableFeaturesResponse availableFeaturesResponse = AvailableFeaturesResponse.FromJson(responseText);
            // A null or empty string yields an empty array. Otherwise the comma-separated string
            // is split with empty pieces dropped: "chat,,shop" gives ["chat","shop"], while "chat,
            // shop" keeps the leading space in " shop".
            string[] features = string.IsNullOrEmpty(availableFeaturesResponse.availableFeatures) ? new string[0] : availableFeaturesResponse.availableFeatures.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
            FireSuccessEvent(features, AvailableFeaturesReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, AvailableFeaturesErrorEvent);
        }
    }
}
