/*
 * Rewarded video variant that builds the base provider over a bridge to the Java object returned
 * by the proxy's "initVideo" call.
 */
using UnityEngine;
using Extentons.Bridge;

namespace Advertising.AdSDK
{
    public class AdSDKVideoProvider : AdSDKFullscreenAdveriseProvider
    {
        public AdSDKVideoProvider( AndroidJavaObject proxy, AdSDKListener sdk, bool autopreload )
            : base( new AndroidBridge( proxy.Call<AndroidJavaObject>( "initVideo" ) ), sdk, autopreload )
        {
        }
    }
}
