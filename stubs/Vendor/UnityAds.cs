// Stands in for Unity Ads (UnityEngine.Advertisements): once initialized an ad is ready, and a shown
// ad plays to its end at once. A test sets Advertisement.Filled to false to have no ad ready.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        internal static bool Filled = true;
        static bool _Initialized;

        public static void Initialize(string gameId) { _Initialized = true; }

        public static bool IsReady(string placementId) => _Initialized && Filled;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("[UnityAds] " + placementId + ": " + result);
            showOptions.resultCallback?.Invoke(result);
        }
    }
}
