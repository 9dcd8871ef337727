/*
 * Test screen for leaderboard requests. Start hooks the statistic provider's events; the buttons
 * then validate the player id, metric id and score fields before sending metric, leaderboard or
 * score-update requests. Leaderboard results are printed as a ranked top list followed by the
 * player's own place and score.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StatisticTestScreen : WebServicesTestScreen
{
    private StatisticServiceApiProvider _statisticApiProvider;

    [SerializeField]
    private InputField _metricIdInput;
    [SerializeField]
    private InputField _regionInput;
    [SerializeField]
    private InputField _scoreInput;
    [SerializeField]
    private Dropdown _rangeDropdown;

    protected override void Start()
    {
        base.Start();
        _statisticApiProvider = WebServicesManager.Instance.StatisticService;
        _statisticApiProvider.LeaderboardMetricsReceivedEvent += UpdateMetricsInfo;
        _statisticApiProvider.LeaderboardMetricsErrorEvent += HandleError;
        _statisticApiProvider.LeaderboardReceivedEvent += UpdateLeaderboardInfo;
        _statisticApiProvider.LeaderboardErrorEvent += HandleError;
        // A score update reports back only through HandleSuccess; no leaderboard data is shown.
        _statisticApiProvider.LeaderboardUpdateSuccessEvent += HandleSuccess;
        _statisticApiProvider.LeaderboardUpdateErrorEvent += HandleError;
    }

    private void UpdateMetricsInfo(LeaderboardMetricDTO[] metrics)
    {
        _infoText.color = Color.green;
        _infoText.text = "Metrics:\n" + string.Join("\n", metrics.Select(i => i.id).ToArray());
    }

    private void UpdateLeaderboardInfo(LeaderboardDTO leaderboard)
    {
        _infoText.color = Color.green;
        // Both ranks are zero-based in the data and shown one-based. The first top entry prints as
        // "1. name : score", and a currentUserPlace of 4 prints "5. : score".
        _infoText.text = "Leaderboard:\n" + "\nTop:\n" + string.Join("\n", leaderboard.top.Select((e, i) => (i + 1) + ". " + e.user.name + " : " + e.score).ToArray()) + "\nPlayer:" + "\n" + (leaderboard.currentUserPlace + 1) + ". : " + leaderboard.currentUserScore;
    }

    public void OnGetMetrics()
    {
        // Metrics take no input; their ids come back to UpdateMetricsInfo.
        _statisticApiProvider.GetLeaderboardMetrics();
    }

    public void OnGetLeaderboard()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        if (string.IsNullOrEmpty(_metricIdInput.text))
        {
            HandleError("Metric Id is required");
            return;
        }

        // The range is the selected dropdown option's text, the region may be empty, and the last
        // argument is fixed at 10.
        _statisticApiProvider.GetLeaderboard(_playerIdInput.text, _metricIdInput.text, _regionInput.text, _rangeDropdown.options[_rangeDropdown.value].text, 10);
    }

    public void OnUpdateLeaderboard()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        if (string.IsNullOrEmpty(_metricIdInput.text))
        {
            HandleError("Metric Id is required");
            return;
        }

        var region = _regionInput.text;
        if (region == null)
        {
            region = string.Empty;
            return;
        }

        if (string.IsNullOrEmpty(_scoreInput.text))
        {
            HandleError("Score is required");
            return;
        }

        long score;
        // Score is parsed as a long. "abc", or a value beyond the long range, fails here and the
        // request is not sent.
        if (!long.TryParse(_scoreInput.text, out score))
        {
            HandleError("Score must be a number");
            return;
        }

        _statisticApiProvider.UpdateLeaderboard(_playerIdInput.text, _metricIdInput.text, _regionInput.text, score);
    }

    public override void OnClearAllFields()
    {
        base.OnClearAllFields();
        // Resets the range to its first option instead of keeping the last choice.
        _rangeDropdown.value = 0;
        _metricIdInput.text = null;
        _regionInput.text = null;
        _scoreInput.text = null;
    }
}
