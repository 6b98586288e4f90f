// Stand-in for the Appodeal Unity plugin (AppodealAds.Unity.Api): ads load at once and a listener hears so on the next frame
// (after the game's providers subscribe); shown ones report on the next frame.
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int BANNER_TOP = 16;
        public const int REWARDED_VIDEO = 128;

        public static readonly List<string> Calls = new List<string>();

        private static readonly HashSet<int> _autoCache = new HashSet<int>();
        private static readonly HashSet<int> _loaded = new HashSet<int>();
        private static IRewardedVideoAdListener _videoListener;
        private static IInterstitialAdListener _interstitialListener;

        /// <summary>
        /// The adTypes value is stored as given, so a combined mask such as INTERSTITIAL |
        /// REWARDED_VIDEO (131) turns on no preloading here, unlike Appodeal, which reads each type
        /// in the mask.
        /// </summary>
        public static void setAutoCache(int adTypes, bool autoCache)
        {
            Calls.Add($"setAutoCache({adTypes}, {autoCache})");
            if (autoCache)
            {
                _autoCache.Add(adTypes);
            }
            else
            {
                _autoCache.Remove(adTypes);
            }
        }

        public static void setTabletBanners(bool value)
        {
            Calls.Add($"setTabletBanners({value})");
        }

        public static void setBannerAnimation(bool value)
        {
            Calls.Add($"setBannerAnimation({value})");
        }

        public static void setBannerBackground(bool value)
        {
            Calls.Add($"setBannerBackground({value})");
        }

        public static void disableLocationPermissionCheck()
        {
            Calls.Add("disableLocationPermissionCheck()");
        }

        public static void disableNetwork(string network)
        {
            Calls.Add($"disableNetwork({network})");
        }

        public static void initialize(string appKey, int adTypes)
        {
            Calls.Add($"initialize({appKey}, {adTypes})");
            foreach (var type in new[] { INTERSTITIAL, REWARDED_VIDEO })
            {
                if ((adTypes & type) == type && _autoCache.Contains(type))
                {
                    Load(type);
                }
            }
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            _videoListener = listener;
            AppodealFrames.NextFrame(() =>
            {
                if (_loaded.Contains(REWARDED_VIDEO))
                {
                    listener.onRewardedVideoLoaded(false);
                }
            });
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            _interstitialListener = listener;
            AppodealFrames.NextFrame(() =>
            {
                if (_loaded.Contains(INTERSTITIAL))
                {
                    listener.onInterstitialLoaded(false);
                }
            });
        }

        /// <summary>
        /// Banner types are only recorded and reported as shown here, and a rewarded video always
        /// finishes with amount 1 and currency "reward", unlike Appodeal, which displays banners
        /// and takes the reward from the app's settings.
        /// </summary>
        public static bool show(int adTypes)
        {
            Calls.Add($"show({adTypes})");
            if (adTypes != INTERSTITIAL && adTypes != REWARDED_VIDEO)
            {
                return true;
            }
            if (!_loaded.Remove(adTypes))
            {
                return false;
            }
            AppodealFrames.NextFrame(() =>
            {
                if (adTypes == INTERSTITIAL)
                {
                    _interstitialListener?.onInterstitialShown();
                    _interstitialListener?.onInterstitialClosed();
                }
                else
                {
                    _videoListener?.onRewardedVideoShown();
                    _videoListener?.onRewardedVideoFinished(1, "reward");
                    _videoListener?.onRewardedVideoClosed(true);
                }
                if (_autoCache.Contains(adTypes))
                {
                    Load(adTypes);
                }
            });
            return true;
        }

        public static void hide(int adTypes)
        {
            Calls.Add($"hide({adTypes})");
        }

        public static void cache(int adTypes)
        {
            Calls.Add($"cache({adTypes})");
            Load(adTypes);
        }

        public static bool isLoaded(int adTypes)
        {
            return _loaded.Contains(adTypes);
        }

        public static void onResume()
        {
            Calls.Add("onResume()");
        }

        private static void Load(int adType)
        {
            _loaded.Add(adType);
            if (adType == INTERSTITIAL)
            {
                _interstitialListener?.onInterstitialLoaded(false);
            }
            else if (adType == REWARDED_VIDEO)
            {
                _videoListener?.onRewardedVideoLoaded(false);
            }
        }
    }
}
