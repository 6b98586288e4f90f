/*
 * Interstitial variant that builds the base provider over a bridge to the Java object returned by
 * the proxy's "initInterstitial" call.
 */
using UnityEngine;
using Extentons.Bridge;

namespace Advertising.AdSDK
{
    public class AdSDKInterstitialProvider : AdSDKFullscreenAdveriseProvider
    {
        public AdSDKInterstitialProvider( AndroidJavaObject proxy, AdSDKListener sdk, bool autopreload )
            : base( new AndroidBridge( proxy.Call<AndroidJavaObject>( "initInterstitial" ) ), sdk, autopreload )
        {
        }
    }
}
