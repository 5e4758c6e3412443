// Stand-in for the Chartboost ad SDK (an ad network): an interstitial caches only when the app was set up with a
// non-empty id and signature, and one shown closes after a moment through the Chartboost component's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public enum CBImpressionError
    {
        NoAdFound
    }

    public class CBLocation
    {
        private readonly string _name;

        private CBLocation(string name) { _name = name; }

        public static CBLocation locationFromName(string name) { return new CBLocation(name); }
        public override string ToString() { return _name; }
    }

    public class CBSettings
    {
        public static readonly CBSettings Instance = new CBSettings();

        private string _appId;
        private string _appSecret;

        internal bool IsSetUp { get { return !string.IsNullOrEmpty(_appId) && !string.IsNullOrEmpty(_appSecret); } }

        public void SetAndroidAppId(string appId) { _appId = appId; }
        public void SetAndroidAppSecret(string appSecret) { _appSecret = appSecret; }
    }

    public class Chartboost : MonoBehaviour
    {
        private const float _kAdSeconds = 1f;

        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;

        private static readonly HashSet<string> _cached = new HashSet<string>();
        private static CBLocation _showing;
        private static float _shownAt;

        // A new component is a new start of the SDK.
        private void Awake()
        {
            _cached.Clear();
            _showing = null;
        }

        public static bool hasInterstitial(CBLocation location) { return _cached.Contains(location.ToString()); }

        public static void cacheInterstitial(CBLocation location)
        {
            if (!CBSettings.Instance.IsSetUp)
            {
                if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
                return;
            }
            // Caching succeeds inside this call in the stub, whereas the real SDK reports
            // didCacheInterstitial later, after a network request.
            _cached.Add(location.ToString());
            if (didCacheInterstitial != null) didCacheInterstitial(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost: showing an interstitial at " + location);
            _cached.Remove(location.ToString());
            _showing = location;
            _shownAt = Time.time;
            if (didDisplayInterstitial != null) didDisplayInterstitial(location);
        }

        private void Update()
        {
            // The stub dismisses the ad by itself once _kAdSeconds of Time.time pass, while the
            // real SDK raises didDismissInterstitial when the user closes it.
            if (_showing == null || Time.time - _shownAt < _kAdSeconds) return;
            CBLocation location = _showing;
            _showing = null;
            Debug.Log("Chartboost: the interstitial at " + location + " closed");
            if (didDismissInterstitial != null) didDismissInterstitial(location);
        }
    }
}
