// Stand-in for the mobile ads plugin, written for this project's scripts; it is not the plugin. No ad
// is ever loaded here, so none shows and OnInterstitialClosed is never raised.
using UnityEngine.Events;

public static class PluginInterface
{
    public static readonly MobileAds MobileAdsInstance = new MobileAds();
}

public class MobileAds
{
    public UnityEvent OnInterstitialClosed = new UnityEvent();

    /// <summary>Says whether an interstitial is showing.</summary>
    public bool ShowInterstitial() { return false; }
}
