/*
 * Creates the AdSDK providers on first request and caches them, so repeated calls return the same
 * instance. The constructor creates a new GameObject carrying the AdSDKListener. The video and
 * interstitial providers use that listener to run their timers. All providers share the proxy
 * field, and each fullscreen provider reads its autopreload flag once, when it is built.
 */
using Advertising.AdSDK;
using Advertising.Interfaces;
using UnityEngine;

namespace Advertising.Controllers
{
    public class AdSDKController : IAdvertiseController
    {
        readonly AdSDKListener _sdkListener;

        readonly AndroidJavaObject _proxy;

        IAdvertiseProvider _videoAd;
        IAdvertiseProvider _interstitalAd;
        IBannerProvider _bannerAd;
        INativeProvider _nativeAd;

        bool _autoPreloadVideo;
        bool _autoPreloadInterstitial;

        //==============================================================================================
        //  BASE METHODS
        //==============================================================================================
        public AdSDKController( int autopreload )
        {
            var listenerObject = new GameObject();
            _sdkListener = listenerObject.AddComponent<AdSDKListener>();
        }

        //==============================================================================================
        //  MEDIATION METHODS
        //==============================================================================================
        public IAdvertiseProvider Video()
        {
            // Lazy creation: the assignment inside the conditional stores the new provider, so the
            // next call returns it.
            return _videoAd != null ? _videoAd : ( _videoAd = new AdSDKVideoProvider( _proxy, _sdkListener, _autoPreloadVideo ) );
        }

        public IAdvertiseProvider Interstitial()
        {
            return _interstitalAd != null ? _interstitalAd : ( _interstitalAd = new AdSDKInterstitialProvider( _proxy, _sdkListener, _autoPreloadInterstitial ) );
        }

        public IBannerProvider Banner()
        {
            return _bannerAd != null ? _bannerAd : ( _bannerAd = new AdSDKBannerProvider( _proxy ) );
        }

        public INativeProvider Native()
        {
            return _nativeAd != null ? _nativeAd : ( _nativeAd = new AdSDKNativeProvider( _proxy ) );
        }

        public void showAppwall( string title )
        {
        }
    }
}
