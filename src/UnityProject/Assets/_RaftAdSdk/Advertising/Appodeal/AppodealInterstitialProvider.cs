/*
 * Interstitial variant that passes Appodeal's interstitial type to the base. It assigns the
 * listener's interstitial result and state delegates to the base handlers, replacing any delegates
 * set earlier.
 */
using Advertising.Enums;
using AppodealAds.Unity.Api;

namespace Advertising.AppoD
{
    public class AppodealInterstitialProvider : AppodealFullscreenAdvertiseProvider
    {
        public AppodealInterstitialProvider( AppodealListener sdk, bool autopreload )
            : base( Appodeal.INTERSTITIAL, autopreload )
        {
            sdk.OnInterstitialShowResult = OnShowResult;
            sdk.OnInterstitialStateChange = OnStateChange;
        }
    }
}
