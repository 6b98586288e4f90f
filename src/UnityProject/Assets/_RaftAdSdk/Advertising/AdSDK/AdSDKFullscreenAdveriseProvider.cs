/*
 * Drives one fullscreen ad through a native bridge as a small state machine. Preload asks the
 * native side to load the ad, string callbacks move the state to Ready or NotReady, and Show plays
 * the ad only when the state is Ready. Show starts a 5-second fail timer; SHOWED and REWARD start
 * shorter success timers. The first timer to end reports to the show callback and clears it, so
 * timers that end later find nothing to call. With autopreload, manual Preload is refused,
 * reloading starts 5 seconds after each Show, and a failed load is retried after 20 seconds.
 * Coroutines run on the listener object.
 */
using Advertising.Enums;
using Advertising.Interfaces;
using Extentons.NativeBridge;
using System;
using System.Collections;
using UnityEngine;

namespace Advertising.AdSDK
{
    /**
    * Base fullscreen adverise ad. 
    * USE ONLY for Video and Interstitial.
    */
    public class AdSDKFullscreenAdveriseProvider : IAdvertiseProvider
    {
        protected readonly INativeBridge _bridge;

        /// <summary>
        /// The state starts as Loading, so _Preload refuses to load until a READY or FAIL callback
        /// moves it.
        /// </summary>
        AdState _currentState;
        /// <summary>
        /// Pending preload callback. SwitchState answers it once; _Preload rejects it if a load is
        /// already running or finished.
        /// </summary>
        Action<Result> _preloadAction;

        private Action<Result> _onShowResult;
        private readonly bool _autopreload;

        private readonly AdSDKListener _sdk;


        public AdSDKFullscreenAdveriseProvider(INativeBridge bridge, AdSDKListener sdk, bool autopreload)
        {
            _bridge = bridge;
            _sdk = sdk;
            _autopreload = autopreload;
            _currentState = AdState.Loading;
        }

        IEnumerator DismissTimer(float time)
        {
            yield return new WaitForSeconds(time);
            if (_onShowResult != null) _onShowResult(Result.Success);
            _onShowResult = null;
        }

        IEnumerator FailTimer(float time)
        {
            yield return new WaitForSeconds(time);
            if (_onShowResult != null) _onShowResult(Result.Fail);
            _onShowResult = null;
        }

        IEnumerator PreloadAfterShow()
        {
            yield return new WaitForSeconds(5f);
            _Preload();
        }

        public void Show(Action<Result> onShowResult)
        {
            if (_currentState != AdState.Ready)
            {
                if (onShowResult != null)
                {
                    onShowResult(Result.NoAdvertise);
                }
                return;
            }

            // Moving to Idle makes a second Show before the next load return NoAdvertise.
            _currentState = AdState.Idle;
            _onShowResult = onShowResult;

            // Example: if SHOWED arrives 1 second after Show, its 2-second timer reports Success
            // at 3 seconds, before the fail timer ends at 5 seconds.
            _sdk.StartCoroutine(FailTimer(5f));

            if (_autopreload)
            {
                // The reload is scheduled whatever the result of the show turns out to be.
                _sdk.StartCoroutine(PreloadAfterShow());
            }

            _bridge.Invoke("showAd");
        }

        public void Preload(Action<Result> onPreloadResult)
        {
            // With autopreload, loading is managed internally, so callers get GlobalError.
            if (_autopreload)
            {
                if (onPreloadResult != null)
                {
                    onPreloadResult(Result.GlobalError);
                }
                return;
            }

            if (IsNotInternetConnection())
            {
                if (onPreloadResult != null)
                {
                    onPreloadResult(Result.NoInternet);
                }
                return;
            }

            _preloadAction = onPreloadResult;
            _Preload();
        }

        void _Preload()
        {
            // The Idle and NotReady states allow a new load, while Loading and Ready are rejected.
            if (_currentState == AdState.Loading || _currentState == AdState.Ready)
            {
                if (_preloadAction != null) _preloadAction(Result.GlobalError);
                _preloadAction = null;
                return;
            }

            _currentState = AdState.Loading;
            _bridge.Invoke("preloadAd");
        }

        public bool IsReady()
        {
            return _currentState == AdState.Ready;
        }

        public AdState GetState()
        {
            return _currentState;
        }

        /// <summary>
        /// Maps the native state strings. READY and FAIL change the state, REWARD reports success
        /// after 0.01 seconds, SHOWED reports success after 2 seconds, and any other string throws.
        /// </summary>
        protected void ListenState(string state)
        {
            switch (state)
            {
                case "READY":
                    SwitchState(AdState.Ready);
                    break;
                case "FAIL":
                    SwitchState(AdState.NotReady);
                    break;
                case "REWARD":
                    _sdk.StartCoroutine(DismissTimer(0.01f));
                    break;
                case "SHOWED":
                    _sdk.StartCoroutine(DismissTimer(2f));
                    break;
                default:
                    throw new InvalidOperationException("Check Listener");
            }
        }

        void SwitchState(AdState state)
        {
            _currentState = state;

            // A failed load schedules a retry only when autopreload is on.
            if (_currentState == AdState.NotReady && _autopreload)
            {
                _sdk.StartCoroutine(Autopreload());
            }

            if (_preloadAction == null) return;
            // Ready maps to Success and every other state maps to Fail.
            _preloadAction(_currentState == AdState.Ready ? Result.Success : Result.Fail);
            _preloadAction = null;
        }

        IEnumerator Autopreload()
        {
            yield return new WaitForSeconds(20f);
            // The state is checked again because a load may have started during the wait.
            if (_currentState == AdState.NotReady)
            {
                _Preload();
            }
        }


        static bool IsNotInternetConnection()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }
    }
}
