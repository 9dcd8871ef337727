// Stands in for the Google Mobile Ads SDK (GoogleMobileAds.Api): a requested ad loads at once, and a
// shown ad plays to its end at once, a rewarded video with its reward. A test sets MobileAds.Filled
// to false to have no ad loaded.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    internal static class MobileAds
    {
        internal static bool Filled = true;
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        bool _Requested;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId) { _Requested = true; }

        public bool IsLoaded() => _Requested && MobileAds.Filled;

        public void Show()
        {
            if (!IsLoaded())
                return;
            _Requested = false;
            Debug.Log("[AdMob] rewarded video played");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        bool _Requested;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request) { _Requested = true; }

        public bool IsLoaded() => _Requested && MobileAds.Filled;

        public void Show()
        {
            if (!IsLoaded())
                return;
            _Requested = false;
            Debug.Log("[AdMob] interstitial played");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { _Requested = false; }
    }
}
