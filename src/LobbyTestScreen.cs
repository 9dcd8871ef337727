/*
 * Test screen for lobby requests. Start caches the lobby provider from WebServicesManager and
 * hooks its result events, so a button press only sends a request and the reply repaints the info
 * text. Every success handler sets the text green and prints a label followed by the data, and
 * every error event goes to HandleError. The news and claim requests validate the input fields
 * first; the initial values, rewarded video and feature requests take no input.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LobbyTestScreen : WebServicesTestScreen
{
    private LobbyServiceApiProvider _lobbyApiProvider;

    [SerializeField]
    private InputField _localeInput;
    [SerializeField]
    private InputField _levelInput;
    [SerializeField]
    private InputField _versionInput;
    [SerializeField]
    private InputField _newsEntryIdInput;

    protected override void Start()
    {
        base.Start();
        // This must be set before any button handler runs, since they all call through this field.
        _lobbyApiProvider = WebServicesManager.Instance.LobbyService;
        _lobbyApiProvider.NewsReceivedEvent += UpdateNewsInfo;
        _lobbyApiProvider.NewsErrorEvent += HandleError;
        _lobbyApiProvider.NewsRewardClaimedEvent += UpdateNewsRewardInfo;
        // A refused claim (an unknown news id, or a second claim) shows its error like the others.
        _lobbyApiProvider.NewsRewardErrorEvent += HandleError;
        _lobbyApiProvider.InitialUserValuesReceivedEvent += UpdateInitialValuesInfo;
        _lobbyApiProvider.InitialUserValuesErrorEvent += HandleError;
        _lobbyApiProvider.RewardedVideoReceivedEvent += UpdateRewardedVideoInfo;
        _lobbyApiProvider.RewardedVideoErrorEvent += HandleError;
        _lobbyApiProvider.AvailableFeaturesReceivedEvent += UpdateAvailableFeaturesInfo;
        _lobbyApiProvider.AvailableFeaturesErrorEvent += HandleError;
    }

    private void UpdateNewsInfo(NewsEntryDTO[] newsEntries)
    {
        _infoText.color = Color.green;
        // Each entry becomes one line of id and title; for example, id 7 titled Sale gives "7
        // Sale". An empty array prints only the header.
        _infoText.text = "News:\n" + string.Join("\n", newsEntries.Select(n => n.id + " " + n.title).ToArray());
    }

    private void UpdateNewsRewardInfo(NewsEntryDTO newsEntry)
    {
        _infoText.color = Color.green;
        // The DTO is appended through its ToString, so what is shown depends on that type.
        _infoText.text = "Claimed reward:\n" + newsEntry;
    }

    private void UpdateInitialValuesInfo(InitialUserValuesDTO initialUserValues)
    {
        _infoText.color = Color.green;
        _infoText.text = "Initial user values:\n" + initialUserValues;
    }

    private void UpdateRewardedVideoInfo(RewardedVideoDTO rewardedVideo)
    {
        _infoText.color = Color.green;
        _infoText.text = "Rewarded video:\n" + rewardedVideo;
    }

    private void UpdateAvailableFeaturesInfo(string[] features)
    {
        _infoText.color = Color.green;
        _infoText.text = "Features:\n" + string.Join("\n", features);
    }

    public void OnGetNews()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        if (string.IsNullOrEmpty(_localeInput.text))
        {
            HandleError("Locale is required");
            return;
        }

        if (string.IsNullOrEmpty(_levelInput.text))
        {
            HandleError("Level is required");
            return;
        }

        int level;
        // Level is the only field converted to a number: "12" passes, while "12a" passes the empty
        // check but fails here. Locale and version are sent as typed.
        if (!int.TryParse(_levelInput.text, out level))
        {
            HandleError("Level must be a number");
            return;
        }

        if (string.IsNullOrEmpty(_versionInput.text))
        {
            HandleError("Version is required");
            return;
        }

        _lobbyApiProvider.GetNews(_playerIdInput.text, _localeInput.text, level, _versionInput.text);
    }

    public void OnClaimNewsReward()
    {
        if (string.IsNullOrEmpty(_playerIdInput.text))
        {
            HandleError("Player Id is required");
            return;
        }

        if (string.IsNullOrEmpty(_newsEntryIdInput.text))
        {
            HandleError("News Entry Id is required");
            return;
        }

        // The news entry id is sent as text; no numeric check is made.
        _lobbyApiProvider.ClaimNewsReward(_playerIdInput.text, _newsEntryIdInput.text);
    }

    public void OnGetInitialValues()
    {
        // No player id is passed for this request, unlike the news calls.
        _lobbyApiProvider.GetInitialUserValues();
    }

    public void OnGetRewardedVideo()
    {
        _lobbyApiProvider.GetRewardedVideo();
    }

    public void OnGetAvailableFeatures()
    {
        _lobbyApiProvider.GetAvailableFeatures();
    }

    public override void OnClearAllFields()
    {
        base.OnClearAllFields();
        // Clears the lobby inputs after the base reset.
        _localeInput.text = null;
        _levelInput.text = null;
        _versionInput.text = null;
        _newsEntryIdInput.text = null;
    }
}
