// Stand-in for the Unity Ads SDK (an ad network), UnityEngine.Advertisements: ready once initialised with a
// non-empty game id; a show displays the ad, closes it and reports the result to the callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static string _gameId;

        // A shown ad closes at once.
        public static bool isShowing { get { return false; } }

        public static void Initialize(string gameId, bool testMode) { _gameId = gameId; }
        public static bool IsReady() { return !string.IsNullOrEmpty(_gameId); }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ShowResult.Failed;
            if (IsReady())
            {
                Debug.Log("Advertisement: showing a Unity ad");
                result = ShowResult.Finished;
            }
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}
