/*
 * Adapts Chartboost interstitials to AdProvider, using the extraParams string as the Chartboost
 * location name for caching and showing. SDK delegates are attached while the component is
 * enabled. Cache and failure events complete the pending load, and display and dismiss events
 * track whether an interstitial is on screen. Setup copies the app ID and signature from the
 * config into the Android settings.
 */
using UnityEngine;
using System.Collections;
using ChartboostSDK;

public class ChartboostProvider : AdProvider
{
    public override AdNetwork AdNetworkType { get { return AdNetwork.Chartboost; } }
    public override bool IsAvailable { get { return true; } }
    /// <summary>
    /// Readiness is checked for the location of the last cached interstitial, which starts as
    /// "Startup", not for the location of the next request.
    /// </summary>
    public override bool HasAd { get { return Chartboost.hasInterstitial(CBLocation.locationFromName(_lastLocationRequested)); } }
    public override bool IsShowingAd { get { return _isShowingInterstitial; } }

    protected bool _isShowingInterstitial;
    protected string _lastLocationRequested = "Startup";

    protected override void SubscribeToAdEvents()
    {
        Chartboost.didCacheInterstitial += DidCacheInterstitial;
        Chartboost.didFailToLoadInterstitial += DidFailToLoadInterstitial;
        Chartboost.didDisplayInterstitial += DidDisplayInterstitial;
        Chartboost.didDismissInterstitial += DidDismissInterstitial;
    }

    protected override void UnsubscribeFromAdEvents()
    {
        Chartboost.didCacheInterstitial -= DidCacheInterstitial;
        Chartboost.didFailToLoadInterstitial -= DidFailToLoadInterstitial;
        Chartboost.didDisplayInterstitial -= DidDisplayInterstitial;
        Chartboost.didDismissInterstitial -= DidDismissInterstitial;
    }

    private void DidCacheInterstitial(CBLocation obj)
    {
        Debug.Log("ChartboostProxy::DidCacheInterstitial()");

        // Remembering the cached location lets HasAd ask about that same location later. A cache
        // for another location changes which location HasAd checks.
        _lastLocationRequested = obj.ToString();
        DidLoadAd(true);
    }

    private void DidFailToLoadInterstitial(CBLocation arg1, CBImpressionError arg2)
    {
        Debug.Log("ChartboostProxy::DidFailToLoadInterstitial()");

        DidLoadAd(false);
    }

    private void DidDismissInterstitial(CBLocation obj)
    {
        Debug.Log("ChartboostProxy::DidDismissInterstitial()");

        _isShowingInterstitial = false;
        DidDismissAd();
    }

    private void DidDisplayInterstitial(CBLocation obj)
    {
        Debug.Log("ChartboostProxy::DidDisplayInterstitial()");

        // Set on display and cleared on dismissal, so IsShowingAd covers only the time the
        // interstitial is on screen.
        _isShowingInterstitial = true;
    }

    public override void Setup()
    {
        Debug.Log("ChartboostProxy::Setup()");

        Hashtable _params = AppConfigurator.Instance.GetAdProviderSettings(AdNetworkType);

        CBSettings.Instance.SetAndroidAppId(_params["AppID"].ToString());
        CBSettings.Instance.SetAndroidAppSecret(_params["AppSignature"].ToString());
    }

    protected override void LoadAdInternal(string extraParams = "")
    {
        Debug.Log("ChartboostProvider::LoadInterstitialInternal("+extraParams+")");
        Chartboost.cacheInterstitial(CBLocation.locationFromName(extraParams));
    }

    protected override void ShowAdInternal(string extraParams = "")
    {
        Debug.Log("ChartboostProvider::ShowInterstitialInternal("+extraParams+")");
        Chartboost.showInterstitial(CBLocation.locationFromName(extraParams));
    }
}
