/*
 * Adapts AppLovin interstitials to AdProvider, taking readiness and showing state straight from
 * the SDK. Setup sets the SDK key from the config and initialises the SDK. Results arrive as
 * string events for this object's name, which SubscribeToAdEvents registers as the listener.
 */
using UnityEngine;
using System.Collections;

public class AppLovinProvider : AdProvider 
{
	public override AdNetwork AdNetworkType { get { return AdNetwork.AppLovin; } }
    public override bool IsAvailable { get { return true; } }
    public override bool HasAd { get { return AppLovin.HasPreloadedInterstitial(); } }
    public override bool IsShowingAd { get { return AppLovin.IsInterstitialShowing(); } }

    protected override void SubscribeToAdEvents()
    {
        AppLovin.SetUnityAdListener(name);
    }

    protected override void UnsubscribeFromAdEvents()
    {
    }

    /// <summary>
    /// Load results and dismissal are matched separately, so each event is treated as a load
    /// outcome or a hide. Any other event string is only logged.
    /// </summary>
    private void onAppLovinEventReceived(string eventType)
    {
        Debug.Log("AppLovinProvider::onAppLovinEventReceived("+eventType+")");

        if(eventType.Equals("LOADEDINTER"))
        {
            DidLoadAd(true);
        }
        else if(eventType.Equals("LOADINTERFAILED"))
        {
            DidLoadAd(false);
        }

        if(eventType.Equals("HIDDENINTER"))
        {
            DidDismissAd();
        }
    }

    public override void Setup()
    {
        Debug.Log("AppLovinProvider::Setup()");

        Hashtable _params = AppConfigurator.Instance.GetAdProviderSettings(AdNetworkType);

        AppLovin.SetSdkKey(_params["AppKey"].ToString());
        AppLovin.InitializeSdk();
    }

    protected override void LoadAdInternal(string extraParams = "")
    {
        Debug.Log("AppLovinProvider::LoadInterstitialInternal()");
        AppLovin.PreloadInterstitial();
    }

    protected override void ShowAdInternal(string extraParams = "")
    {
        Debug.Log("AppLovinProvider::ShowInterstitialInternal()");
        AppLovin.ShowInterstitial();
    }
}
