/*
 * Chooses which ad network loads and shows the ad for each placement, and rotates between
 * networks. Init runs on the application-configured event. It creates one provider component per
 * configured network, then reads the placement blocks, limits and enabled flag from the config.
 * LoadAd, ShowAd and IsAdReady each find the placement's block, take its active network and look
 * up the provider of that type. A block moves on to its next network after its set number of shown
 * ads, or after enough failures counted on one fail counter shared by all placements.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdManager : SingletonBehavior<AdManager>
{
	public enum AdPlacement
	{
		Boot,
		Interstitial,
		Reward
	}

	/// <summary>
	/// Keeps three parallel lists that AddNetwork fills together. With network A (count 3) and
	/// network B (count 2), A serves three shown ads, then B serves two, then A again.
	/// </summary>
	public class AdBlock
	{
		public readonly AdPlacement adPlacement;
		public readonly bool isEnabled;

		protected List<AdProvider.AdNetwork> adNetworks;
		protected List<int> adNetworksTimeCount;
		protected List<string> adNetworkExtraParams;
		protected int adsDisplayedCount;
		protected int currentAdNetworkIndex;

		public AdBlock(AdPlacement _placement, bool _isEnabled)
		{
			adPlacement = _placement;
			isEnabled = _isEnabled;

			adNetworks = new List<AdProvider.AdNetwork>();
			adNetworksTimeCount = new List<int>();
			adNetworkExtraParams = new List<string>();
		}

		public void AddNetwork(AdProvider.AdNetwork network, int timeCount, string extraParams="")
		{
			adNetworks.Add(network);
			adNetworksTimeCount.Add(timeCount);
			adNetworkExtraParams.Add(extraParams);
		}

		public AdProvider.AdNetwork GetActiveNetworkType()
		{
			return adNetworks[currentAdNetworkIndex];
		}

		public string GetActiveNetworkExtraParams()
		{
			return adNetworkExtraParams[currentAdNetworkIndex];
		}

		public void IncreaseAdsDisplayedCount()
		{
			adsDisplayedCount++;
			// Equality is checked after every show, and SwitchToNextNetwork resets the count, so
			// each network starts again from zero.
			if(adsDisplayedCount == adNetworksTimeCount[currentAdNetworkIndex])
			{
				SwitchToNextNetwork();
			}
		}

		public void SwitchToNextNetwork()
		{
			adsDisplayedCount = 0;
			currentAdNetworkIndex = (currentAdNetworkIndex + 1) % adNetworks.Count;
		}
	}

	private bool _adsEnabled;
	public bool AdsEnabled
	{
		get { return _adsEnabled; }
		set { _adsEnabled = value; }
	}

	private List<AdBlock> _adBlockList = new List<AdBlock>();
	private List<AdProvider.AdNetwork> _adNetworksEnabled = new List<AdProvider.AdNetwork>();
	private List<AdProvider> _adProviders = new List<AdProvider>();

	private int _numberOfFailsBeforeNextProvider = 1;
	private int _timePassedFromLastAdBeforeShowing = 30;
	private int _failCounter = 0;
	private int _timeSinceLastAd = 0;

	void OnEnable()
	{
		ApplicationManager.onApplicationConfigured += Init;
	}

	void OnDisable()
	{
		ApplicationManager.onApplicationConfigured -= Init;
	}

	public void Init()
	{
		SetupAdNetworks();
		SetupAdBlocks();
	}

	/// <summary>
	/// Asks the active provider to cache an ad if it has none. A failed load adds to the fail
	/// counter; when the counter reaches the limit, the block switches network and LoadAd calls
	/// itself to try the next one. It does the same at once when the provider is unavailable.
	/// </summary>
	public void LoadAd(AdPlacement adPlacement)
	{
		if(!AdsEnabled) return;

		AdBlock adBlock = _adBlockList.Find(block => block.adPlacement == adPlacement);
		if(adBlock == null || !adBlock.isEnabled) return;

		Debug.Log("AdManager::LoadAd("+adPlacement+", "+adBlock.isEnabled+")");

		AdProvider adProvider = _adProviders.Find(ap => ap.AdNetworkType == adBlock.GetActiveNetworkType());
		if(adProvider != null)
		{
			if(adProvider.IsAvailable)
			{
				if(!adProvider.HasAd)
				{
					adProvider.LoadAd((bool success) =>
					{
						if(!success) 
						{
							_failCounter++;
							// With the default limit of 1, every failure switches network. With a
							// limit of 3, the third failure since the last reset does, whichever
							// placement caused the earlier ones.
							if(_failCounter == _numberOfFailsBeforeNextProvider)
							{
								_failCounter = 0;
								adBlock.SwitchToNextNetwork();
								LoadAd(adPlacement);
							}
						}
					}, adBlock.GetActiveNetworkExtraParams());
				}
			}
			else
			{
				adBlock.SwitchToNextNetwork();
				LoadAd(adPlacement);
			}
		}
	}

	public void ShowAd(AdPlacement adPlacement)
	{
		if(!AdsEnabled) return;
		// Boot skips the gap check. With a 30 s gap and the last ad shown at 100 s, a call at 120
		// s returns and a call at 131 s goes ahead.
		if(adPlacement != AdPlacement.Boot && Time.realtimeSinceStartup - _timeSinceLastAd < _timePassedFromLastAdBeforeShowing) return;

		AdBlock adBlock = _adBlockList.Find(block => block.adPlacement == adPlacement);
		if(adBlock == null || !adBlock.isEnabled) return;

		Debug.Log("AdManager::ShowAd("+adPlacement+", "+adBlock.isEnabled+")");

		AdProvider adProvider = _adProviders.Find(ap => ap.AdNetworkType == adBlock.GetActiveNetworkType());
		if(adProvider != null)
		{
			if(adProvider.HasAd)
			{
				// The time is stamped when showing starts, while the displayed count rises only
				// when the provider reports dismissal.
				_timeSinceLastAd = Mathf.RoundToInt(Time.realtimeSinceStartup);
				adProvider.ShowAd(()=>
				{
					adBlock.IncreaseAdsDisplayedCount();
				}, adBlock.GetActiveNetworkExtraParams());
			}
			else
			{
				_failCounter++;
				if(_failCounter == _numberOfFailsBeforeNextProvider)
				{
					_failCounter = 0;
					adBlock.SwitchToNextNetwork();
				}
			}
		}
	}

	public bool IsAdReady(AdPlacement adPlacement)
	{
		if(!AdsEnabled) return false;

		AdBlock adBlock = _adBlockList.Find(block => block.adPlacement == adPlacement);
		if(adBlock == null || !adBlock.isEnabled) return false;

		AdProvider adProvider = _adProviders.Find(ap => ap.AdNetworkType == adBlock.GetActiveNetworkType());
		return adProvider != null ? adProvider.HasAd : false;
	}

	public bool IsShowingAd()
	{
		if(!AdsEnabled) return false;

		return _adProviders.Exists(ap => ap.IsShowingAd);
	}

	private void SetupAdNetworks()
    {
        _adNetworksEnabled = AppConfigurator.Instance.AdProviders;
        for(int i=0; i<_adNetworksEnabled.Count; ++i)
        {
        	AdProvider adProvider = null;

            AdProvider.AdNetwork networkType = _adNetworksEnabled[i];
            switch(networkType)
            {
                case AdProvider.AdNetwork.Chartboost:

                    adProvider = gameObject.AddComponent<ChartboostProvider>();
                    gameObject.AddComponent<ChartboostSDK.Chartboost>();
                    break;

                case AdProvider.AdNetwork.UnityAds:

                	adProvider = gameObject.AddComponent<UnityAdsProvider>();
                    break;

                case AdProvider.AdNetwork.AppLovin:

                	adProvider = gameObject.AddComponent<AppLovinProvider>();
                    break;
            }

            if(adProvider != null)
            {
	            adProvider.Setup();
	            _adProviders.Add(adProvider);
            }
        }
    }

    private void SetupAdBlocks()
    {
    	// A missing saved AdsEnabled flag counts as true, so ads are turned off only by the config
    	// or by a saved false.
    	_adsEnabled = AppConfigurator.Instance.AdsSettings.enabled && DataLoader.Instance.GetBool("AdsEnabled", true);
    	_adBlockList = AppConfigurator.Instance.AdsSettings.adBlockList;
    	_timePassedFromLastAdBeforeShowing = AppConfigurator.Instance.AdsSettings.timePassedFromLastAdBeforeShowing;
    	_numberOfFailsBeforeNextProvider = AppConfigurator.Instance.AdsSettings.numFailsBeforeNextProvider;
    }
}
