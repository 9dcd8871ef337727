/*
 * Wraps leaderboard endpoints for listing metrics, reading a ranked board, posting a score and
 * deleting entries. Each public method builds a URI from BaseUri and issues Get, Post or Delete
 * through the base class with a private handler. A 200 reply raises the success event, carrying a
 * parsed DTO for reads and no payload for writes. Any other status raises the error event with the
 * response text.
 */
using System;
using UnityEngine;

public class StatisticServiceApiProvider : ApiProviderBase
{
    private const string BaseUri = "https://statistic.api.example/prod";
    private const string ApiKey = "YOUR_STATISTIC_API_KEY";

    protected override string ApiAccessKey
    {
        get
        {
            return ApiKey;
        }
    }

    public Action<LeaderboardMetricDTO[]> LeaderboardMetricsReceivedEvent;
    public Action<string> LeaderboardMetricsErrorEvent;
    public Action<LeaderboardDTO> LeaderboardReceivedEvent;
    public Action<string> LeaderboardErrorEvent;
    /// <summary>
    /// Write results carry no data, so a subscriber learns only that the server answered 200.
    /// </summary>
    public Action LeaderboardUpdateSuccessEvent;
    public Action<string> LeaderboardUpdateErrorEvent;
    public Action RemoveUserSuccessEvent;
    public Action<string> RemoveUserErrorEvent;

    public void GetLeaderboardMetrics()
    {
        string uri = string.Format("{0}/statistic/leaderboard/metrics", BaseUri);
        Get(uri, HandleGetLeaderboardMetricsSuccess, LeaderboardMetricsErrorEvent);
    }

    private void HandleGetLeaderboardMetricsSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            LeaderboardMetricDTO[] metricsArray = LeaderboardMetricDTO.FromJsonArray(responseText);
            FireSuccessEvent(metricsArray, LeaderboardMetricsReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, LeaderboardMetricsErrorEvent);
        }
    }

    public void GetLeaderboard(string playerId, string metricId, string region, string range, int topLimit)
    {
        // String arguments are escaped and topLimit is formatted as an integer. For example,
        // metric "score", top 10 and region "EU West" give id=score&top=10&region=EU%20West. A
        // null string makes Uri.EscapeDataString throw ArgumentNullException before anything is
        // sent.
        string uri = string.Format("{0}/statistic/leaderboard?id={1}&top={2}&region={3}&playerId={4}&range={5}", BaseUri, Uri.EscapeDataString(metricId), topLimit, Uri.EscapeDataString(region), Uri.EscapeDataString(playerId), Uri.EscapeDataString(range));
        Get(uri, HandleGetLeaderboardSuccess, LeaderboardErrorEvent);
    }

    private void HandleGetLeaderboardSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            LeaderboardDTO leaderboard = LeaderboardDTO.FromJson(responseText);
            FireSuccessEvent(leaderboard, LeaderboardReceivedEvent);
        }
        else
        {
            FireErrorEvent(responseText, LeaderboardErrorEvent);
        }
    }

    public void UpdateLeaderboard(string playerId, string metricId, string region, long score)
    {
        string uri = string.Format("{0}/statistic/leaderboard", BaseUri);
        // The metric id travels as the body's id field, and score is a long, so values beyond int
        // range are kept.
        UpdateLeaderboardRequest request = new UpdateLeaderboardRequest()
        {
            id = metricId,
            playerId = playerId,
            region = region,
            score = score
        };

        Post(uri, request.ToJson(), HandleUpdateLeaderboardSuccess, LeaderboardUpdateErrorEvent);
    }

    private void HandleUpdateLeaderboardSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            FireSuccessEvent(LeaderboardUpdateSuccessEvent);
        }
        else
        {
            FireErrorEvent(responseText, LeaderboardUpdateErrorEvent);
        }
    }

    public void RemoveUser(string playerId, string metricId, string region)
    {
        string uri = string.Format("{0}/statistic/leaderboard", BaseUri);
        // Metric, player and region identify the entry to remove; the path matches
        // UpdateLeaderboard, and the DELETE method selects removal.
        uri += "?id=" + metricId + "&playerId=" + playerId + "&region=" + region;
        Delete(uri, HandleRemoveUserSuccess, RemoveUserErrorEvent);
    }

    private void HandleRemoveUserSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            FireSuccessEvent(RemoveUserSuccessEvent);
        }
        else
        {
            FireErrorEvent(responseText, RemoveUserErrorEvent);
        }
    }

    public void DeleteAll()
    {
        string uri = string.Format("{0}/statistic/leaderboard/all", BaseUri);
        // Reports through RemoveUserSuccessEvent and RemoveUserErrorEvent, so subscribers to those
        // events cannot tell a full deletion from a single removal.
        Delete(uri, HandleDeleteSuccess, RemoveUserErrorEvent);
    }

    private void HandleDeleteSuccess(long responseCode, string responseText)
    {
        if (responseCode == ResponseCodes.HTTP200)
        {
            FireSuccessEvent(RemoveUserSuccessEvent);
        }
        else
        {
            FireErrorEvent(responseText, RemoveUserErrorEvent);
        }
    }
}
