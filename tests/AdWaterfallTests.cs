using ChartboostSDK;
using Xunit;

public class AdWaterfallTests : GameTest
{
    /// <summary>
    /// Looked up afresh on each read, so it reflects the block's current active network; Find gives
    /// null if the configuration has no interstitial block.
    /// </summary>
    private static AdManager.AdBlock Interstitial
    {
        get { return AppConfigurator.Instance.AdsSettings.adBlockList.Find(block => block.adPlacement == AdManager.AdPlacement.Interstitial); }
    }

    private static void LoadAndShow()
    {
        AdManager.Instance.LoadAd(AdManager.AdPlacement.Interstitial);
        AdManager.Instance.ShowAd(AdManager.AdPlacement.Interstitial);
        // Two seconds lets the show finish before the test counts log lines.
        Program.Wait(2f);
    }

    [Fact]
    public void NetworksRotateAfterTheirCountOfShowsWithThirtySecondsBetweenAds()
    {
        Launch();
        LoadAndShow();
        // The first show right after launch reaches no provider.
        Assert.Equal(0, Count("AdProvider::ShowInterstitial()"));

        // Ads need thirty seconds between them, so each later show waits that long first.
        Program.Wait(30f);
        // A disabled placement shows nothing, so it starts no wait.
        AdManager.Instance.ShowAd(AdManager.AdPlacement.Reward);
        LoadAndShow();
        Assert.Equal(1, Count("Chartboost: showing an interstitial at Default"));
        Assert.Equal(AdProvider.AdNetwork.Chartboost, Interstitial.GetActiveNetworkType());

        Program.Wait(30f);
        LoadAndShow();
        // Chartboost hands over after its second show, and UnityAds after its first.
        Assert.Equal(AdProvider.AdNetwork.UnityAds, Interstitial.GetActiveNetworkType());

        Program.Wait(30f);
        LoadAndShow();
        Assert.Equal(1, Count("Advertisement: showing a Unity ad"));
        Assert.Equal(AdProvider.AdNetwork.AppLovin, Interstitial.GetActiveNetworkType());
    }

    [Fact]
    public void ANetworkThatFailsToLoadHandsOnAndNoAdsShowWhenDisabled()
    {
        Launch();
        // The later launch shows the boot ad, so Chartboost has none cached.
        Launch();
        // The load below must pass the placement from Chartboost to UnityAds and still end ready.
        CBSettings.Instance.SetAndroidAppId("");
        AdManager.Instance.LoadAd(AdManager.AdPlacement.Interstitial);
        Assert.Equal(AdProvider.AdNetwork.UnityAds, Interstitial.GetActiveNetworkType());
        Assert.True(AdManager.Instance.IsAdReady(AdManager.AdPlacement.Interstitial));

        // The setting persists across the relaunch, so the boot placement is never ready
        // afterwards.
        DataLoader.Instance.SetBool("AdsEnabled", false);
        Launch();
        Assert.False(AdManager.Instance.IsAdReady(AdManager.AdPlacement.Boot));
        Assert.Equal(1, Count("AdManager::ShowAd(Boot"));
    }
}
