/*
 * Asks the ads plugin to show an interstitial, returning its answer.
 */
using UnityEngine;

public class VideoAdManager : MonoBehaviour {
    public bool ShowInterstitial()
    {
        return PluginInterface.MobileAdsInstance.ShowInterstitial();
    }
}
