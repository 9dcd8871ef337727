/*
 * Wraps Unity Ads for two placements. Awake initializes the SDK, and the Ready checks ask whether
 * a placement can show. The Show methods play an ad and call back once its result arrives. Either
 * path records the view in the profile unless the result is Failed, so a skipped ad is counted
 * too.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity Ads rewarded videos and interstitials. Each one shown is tracked in the profile, which caps
/// how many Unity ads a period may show.
/// </summary>
public class UnityAdsManager : MonoBehaviour
{
    private const string GameID = "UNITY_ADS_GAME_ID";
    private const string RewardedVideoPlacement = "rewardedVideo";
    private const string InterstitialPlacement = "video";

    private void Awake()
    {
        Advertisement.Initialize(GameID);
    }

    public bool IsRewardedVideoReady()
    {
        return Advertisement.IsReady(RewardedVideoPlacement);
    }

    public void ShowRewardedVideo(Action<bool> callback)
    {
        Advertisement.Show(RewardedVideoPlacement, new ShowOptions
        {
            resultCallback = result =>
            {
                if (result != ShowResult.Failed) Profile.Data.TrackUnityRewardedVideo();
                // Only Finished counts as earned, so a skipped video still reports false.
                callback(result == ShowResult.Finished);
            }
        });
    }

    public bool IsInterstitialReady()
    {
        return Advertisement.IsReady(InterstitialPlacement);
    }

    public void ShowInterstitial(Action callback)
    {
        Advertisement.Show(InterstitialPlacement, new ShowOptions
        {
            resultCallback = result =>
            {
                if (result != ShowResult.Failed) Profile.Data.TrackUnityInterstitial();
                callback();
            }
        });
    }
}
