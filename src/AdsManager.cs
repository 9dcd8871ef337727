/*
 * Chooses which of two ad providers shows a rewarded video or an interstitial, and exposes itself
 * through a static instance set in Awake and cleared in OnDestroy. Each show method tries the
 * Unity provider first when the profile allows it, then AdMob, then Unity again without the
 * profile check. The caller's callback runs even when nothing is shown. After a Unity ad is shown,
 * AdMob is asked to request its own ad if needed.
 */
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public UnityAdsManager UnityAds;
	public GoogleMobileAdsManager AdMob;
	/// <summary>
	/// Holds the most recently awakened instance and becomes null after OnDestroy, so callers must
	/// check Instance for null.
	/// </summary>
	private static AdsManager _Instance;

	public static AdsManager Instance {
		get {
			return _Instance;
		}
	}

	void Awake ()
	{
		_Instance = this;
	}
	
	void OnDestroy()
	{
		_Instance = null;
	}

	/// <summary>
	/// Uses the same order as ShowRewardedVideo, and the profile limit applies only to the first
	/// Unity check.
	/// </summary>
	public bool IsRewardedVideoReady ()
	{
		if (Profile.Data.CanShowUnityRewardedVideo() && UnityAds.IsRewardedVideoReady()) {
			return true;
		}
		if (AdMob.IsRewardedVideoReady()) {
			return true;
		}
		if (UnityAds.IsRewardedVideoReady()) {
			return true;
		}
		return false;
	}

	public void ShowRewardedVideo (System.Action<bool> callback)
	{
		Debug.Log("UnityRewardedVideos: " + Profile.Data.FyberAd.Count);
		// In the editor the Unity provider is called directly, skipping the readiness and profile
		// checks.
		if (Application.isEditor) {
			UnityAds.ShowRewardedVideo(callback);
			return;
		}

		if (Profile.Data.CanShowUnityRewardedVideo() && UnityAds.IsRewardedVideoReady()) {
			UnityAds.ShowRewardedVideo(callback);
			AdMob.RequestIfNeededRewardedVideo();
		}
		else if (AdMob.IsRewardedVideoReady()) {
			AdMob.ShowRewardedVideo(callback);
		}
		else if (UnityAds.IsRewardedVideoReady()) {
			UnityAds.ShowRewardedVideo(callback);
			AdMob.RequestIfNeededRewardedVideo();
		}
		else {
			// No provider is ready, so the caller still gets an answer, with false.
			callback(false);
		}
	}

	public void ShowInterstitial (System.Action callback)
	{
		// Interstitials are skipped when the profile disables them or play is in the Challenge
		// location, and the callback then runs at once so the caller's flow continues.
		bool showInterstitial = Profile.IsInterstitialEnabled() && GameOptions.PlayLocationType != PlayLocationType.Challenge;
		Debug.Log("ShowInterstitial <" + showInterstitial + ">");
		if (!showInterstitial) {
			callback();
			return;
		}

		Debug.Log("UnityInterstitialAds: " + Profile.Data.UnityInterstitialAds.Count);
		if (Profile.Data.CanShowUnityIntersitial() && UnityAds.IsInterstitialReady()) {
			UnityAds.ShowInterstitial(callback);
			AdMob.RequestIfNeededInterstitial();
		} else if (AdMob.IsInterstitialReady()) {
			AdMob.ShowInterstitial(callback);
		} else if (UnityAds.IsInterstitialReady()) {
			UnityAds.ShowInterstitial(callback);
			AdMob.RequestIfNeededInterstitial();
		} else {
			// Nothing is ready, so the callback runs immediately rather than leaving the caller
			// waiting.
			callback();
		}
	}
}
