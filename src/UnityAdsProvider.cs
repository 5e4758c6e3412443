/*
 * Adapts Unity Ads to AdProvider, taking readiness and showing state from Advertisement. Setup
 * initialises with the configured game ID, in test mode inside the editor. Loading does nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

public class UnityAdsProvider : AdProvider
{
    public override AdNetwork AdNetworkType { get { return AdNetwork.UnityAds; } }
    public override bool IsAvailable { get { return true; } } 
    public override bool HasAd { get { return Advertisement.IsReady(); } }
    public override bool IsShowingAd { get { return Advertisement.isShowing; } }

    public override void Setup()
    {
        Debug.Log("UnityAdsProvider::Setup()");

        Hashtable _params = AppConfigurator.Instance.GetAdProviderSettings(AdNetworkType);
        Advertisement.Initialize(_params["GameID"].ToString(), Application.isEditor);
    }

    protected override void LoadAdInternal(string extraParams = "")
    {
        Debug.Log("UnityAdsProvider::LoadInterstitialInternal() - WARNING: UnityAds don't use caching, this method won't do anything.");
    }

    protected override void ShowAdInternal(string extraParams = "")
    {
        Debug.Log("UnityAdsProvider::ShowInterstitialInternal()");

        ShowOptions _options = new ShowOptions();
        // Show reports both outcomes at once. A failed result calls only DidLoadAd(false); a
        // finished or skipped result calls DidLoadAd(true) and then DidDismissAd, which completes
        // the pending show.
        _options.resultCallback = delegate(ShowResult result)
        {
            DidLoadAd(result != ShowResult.Failed);
            if(result != ShowResult.Failed)
            {
                DidDismissAd();
            }
        };

        Advertisement.Show(null, _options);
    }

    protected override void SubscribeToAdEvents()
    {
    }

    protected override void UnsubscribeFromAdEvents()
    {
    }
}
