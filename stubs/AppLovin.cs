// Stand-in for the AppLovin ad SDK (an ad network): an interstitial preloads only when the SDK key is non-empty;
// the events go by SendMessage to the listener object, as the SDK sends them.
using UnityEngine;

public static class AppLovin
{
    private static string _sdkKey;
    private static string _listener;
    private static bool _preloaded;

    public static void SetSdkKey(string sdkKey) { _sdkKey = sdkKey; }
    public static void InitializeSdk() { _preloaded = false; }
    public static void SetUnityAdListener(string gameObjectName) { _listener = gameObjectName; }
    public static bool HasPreloadedInterstitial() { return _preloaded; }
    // A shown interstitial closes at once.
    public static bool IsInterstitialShowing() { return false; }

    public static void PreloadInterstitial()
    {
        _preloaded = !string.IsNullOrEmpty(_sdkKey);
        Send(_preloaded ? "LOADEDINTER" : "LOADINTERFAILED");
    }

    public static void ShowInterstitial()
    {
        if (!_preloaded) return;
        _preloaded = false;
        Debug.Log("AppLovin: showing an interstitial");
        Send("HIDDENINTER");
    }

    private static void Send(string eventType)
    {
        GameObject listener = GameObject.Find(_listener);
        if (listener != null) listener.SendMessage("onAppLovinEventReceived", eventType);
    }
}
