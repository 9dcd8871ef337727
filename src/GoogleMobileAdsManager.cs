/*
 * A rewarded video and an interstitial are each shown with a callback, which the class keeps until
 * the matching closed event. When that event arrives, the handler takes the callback, clears the
 * field, requests the next ad and only then calls it. The rewarded video runs on the SDK's shared
 * instance, whose handlers are added in Start and removed in OnDestroy. The interstitial is an
 * object of this class, replaced on each new request.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// AdMob rewarded videos and interstitials. Ads are requested ahead, and again after each one closes,
/// so that one is ready next time.
/// </summary>
public class GoogleMobileAdsManager : MonoBehaviour
{
    private const string RewardedVideoUnitID = "ADMOB_REWARDED_VIDEO_UNIT_ID";
    private const string InterstitialUnitID = "ADMOB_INTERSTITIAL_UNIT_ID";

    private InterstitialAd _Interstitial;
    private Action<bool> _RewardedVideoCallback;
    private Action _InterstitialCallback;
    private bool _Rewarded;

    private void Start()
    {
        // The reward event comes before the closed event, so the flag it sets is ready when the
        // closed handler reports it.
        RewardBasedVideoAd.Instance.OnAdRewarded += RewardedHandler;
        RewardBasedVideoAd.Instance.OnAdClosed += RewardedVideoClosedHandler;
        RequestIfNeededRewardedVideo();
        RequestIfNeededInterstitial();
    }

    private void OnDestroy()
    {
        // The shared instance outlives this component, so without these removals it would still
        // call a destroyed manager.
        RewardBasedVideoAd.Instance.OnAdRewarded -= RewardedHandler;
        RewardBasedVideoAd.Instance.OnAdClosed -= RewardedVideoClosedHandler;
    }

    public bool IsRewardedVideoReady()
    {
        return RewardBasedVideoAd.Instance.IsLoaded();
    }

    public void RequestIfNeededRewardedVideo()
    {
        if (!IsRewardedVideoReady())
        {
            RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), RewardedVideoUnitID);
        }
    }

    public void ShowRewardedVideo(Action<bool> callback)
    {
        _RewardedVideoCallback = callback;
        // Reset on each show, so a reward from an earlier video is not carried over to this one.
        _Rewarded = false;
        RewardBasedVideoAd.Instance.Show();
    }

    private void RewardedHandler(object sender, Reward reward)
    {
        _Rewarded = true;
    }

    private void RewardedVideoClosedHandler(object sender, EventArgs args)
    {
        // The field is cleared before the callback runs, so a callback that shows another video
        // keeps its new callback.
        Action<bool> callback = _RewardedVideoCallback;
        _RewardedVideoCallback = null;
        RequestIfNeededRewardedVideo();
        // A video closed before the reward event passes false.
        if (callback != null) callback(_Rewarded);
    }

    public bool IsInterstitialReady()
    {
        return _Interstitial != null && _Interstitial.IsLoaded();
    }

    /// <summary>
    /// An interstitial shows once, so a new one is made for each request.
    /// </summary>
    public void RequestIfNeededInterstitial()
    {
        if (IsInterstitialReady()) return;

        // The spent or unloaded ad is released before its replacement is made.
        if (_Interstitial != null) _Interstitial.Destroy();
        _Interstitial = new InterstitialAd(InterstitialUnitID);
        // The handler is attached to each new ad, since every request makes a fresh object.
        _Interstitial.OnAdClosed += InterstitialClosedHandler;
        _Interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowInterstitial(Action callback)
    {
        _InterstitialCallback = callback;
        _Interstitial.Show();
    }

    private void InterstitialClosedHandler(object sender, EventArgs args)
    {
        Action callback = _InterstitialCallback;
        _InterstitialCallback = null;
        RequestIfNeededInterstitial();
        if (callback != null) callback();
    }
}
