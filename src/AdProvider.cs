/*
 * Base for the network adapters. LoadAd and ShowAd store the caller's callback and hand off to the
 * subclass, which later reports back through DidLoadAd or DidDismissAd. Each callback fires once
 * and is then cleared. A new call replaces any pending one, so only the latest caller hears the
 * result. Subclasses attach to their SDK events while the component is enabled.
 */
using UnityEngine;

public abstract class AdProvider : MonoBehaviour
{
    public enum AdNetwork
    {
        Chartboost,
        UnityAds,
        iAds,
        AppLovin
    }

    public delegate void AdLoadedCallback(bool success);
    public delegate void AdShownCallback();

    public abstract AdNetwork AdNetworkType { get; }
    public abstract bool IsAvailable { get; }
    public abstract bool HasAd { get; }
    public abstract bool IsShowingAd { get; }

    protected AdLoadedCallback _adLoadedCallback;
    protected AdShownCallback _adShownCallback;

    public abstract void Setup();
    protected abstract void LoadAdInternal(string extraParams = "");
    protected abstract void ShowAdInternal(string extraParams = "");

    protected abstract void SubscribeToAdEvents();
    protected abstract void UnsubscribeFromAdEvents();

    protected void OnEnable()
    {
        SubscribeToAdEvents();
    }

    protected void OnDisable()
    {
        UnsubscribeFromAdEvents();
    }

    public void LoadAd(AdLoadedCallback callback, string extraParams="")
    {
        Debug.Log("AdProvider::LoadInterstitial()");

        _adLoadedCallback = callback;
        LoadAdInternal(extraParams);
    }

    public void ShowAd(AdShownCallback callback, string extraParams="")
    {
        Debug.Log("AdProvider::ShowInterstitial()");

        _adShownCallback = callback;
        ShowAdInternal(extraParams);
    }

    /// <summary>
    /// A result that arrives with no pending callback is ignored. Clearing the callback after the
    /// call means a repeated SDK event does not invoke it twice.
    /// </summary>
    protected void DidLoadAd(bool success)
    {
        if(_adLoadedCallback != null)
        {
            _adLoadedCallback(success);
            _adLoadedCallback = null;
        }
    }

    protected void DidDismissAd()
    {
        if(_adShownCallback != null)
        {
            _adShownCallback();
            _adShownCallback = null;
        }
    }
}
