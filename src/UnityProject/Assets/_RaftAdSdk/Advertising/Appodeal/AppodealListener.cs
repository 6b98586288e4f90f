/*
 * Turns Appodeal rewarded-video and interstitial callbacks into AdState and Result values
 * delivered through delegates. A loaded ad maps to Ready and a failed load maps to NotReady. A
 * finished video reports Success, a closed video reports Fail, and a closed interstitial reports
 * Success. Only the first instance survives scene loads; duplicates destroy their objects.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace Advertising.AppoD
{
    /**
    * Listener for Appodeal callbacks
    */
    public class AppodealListener : MonoBehaviour, IRewardedVideoAdListener, IInterstitialAdListener
    {
        static AppodealListener _instanceSdk = null;

        public System.Action<Enums.AdState> OnVideoStateChange;
        public System.Action<Enums.Result> OnVideoShowResult;

        public System.Action<Enums.AdState> OnInterstitialStateChange;
        public System.Action<Enums.Result> OnInterstitialShowResult;

        public void Awake()
        {
            if (_instanceSdk == null)
            {
                _instanceSdk = this;
                gameObject.name = "Appodeal";
                gameObject.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Regaining focus calls Appodeal.onResume; losing focus does nothing.
        /// </summary>
        void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                Appodeal.onResume();
            }
        }

        #region AppodealAds Rewarded Video callback handlers
        public void onRewardedVideoLoaded(bool precache)
        {
            if (OnVideoStateChange != null)
                OnVideoStateChange(Enums.AdState.Ready);
        }

        public void onRewardedVideoFailedToLoad()
        {
            if (OnVideoStateChange != null)
                OnVideoStateChange(Enums.AdState.NotReady);
        }

        public void onRewardedVideoShown()
        {
        }

        public void onRewardedVideoFinished(double amount, string name)
        {
            if (OnVideoShowResult != null)
                OnVideoShowResult(Enums.Result.Success);
        }

        /// <summary>
        /// A video that finishes and then closes reports Success and then Fail. The fullscreen
        /// provider clears its callback after the first result, so the Fail is logged and dropped.
        /// </summary>
        public void onRewardedVideoClosed(bool finished)
        {
            if (OnVideoShowResult != null)
                OnVideoShowResult(Enums.Result.Fail);
        }
        #endregion

        #region AppodealAds Interstitial callback handlers
        public void onInterstitialLoaded(bool isPrecache)
        {
            if (OnInterstitialStateChange != null)
                OnInterstitialStateChange(Enums.AdState.Ready);
        }

        public void onInterstitialFailedToLoad()
        {
            if (OnInterstitialStateChange != null)
                OnInterstitialStateChange(Enums.AdState.NotReady);
        }

        public void onInterstitialShown()
        {
        }

        public void onInterstitialClosed()
        {
            if (OnInterstitialShowResult != null)
                OnInterstitialShowResult(Enums.Result.Success);
        }

        public void onInterstitialClicked()
        {

        }
        #endregion
    }
}
