/*
 * Fullscreen ad provider backed by the Appodeal SDK for a single ad type. Preload caches the ad
 * and stores a callback, which OnStateChange answers once with Success or Fail. Show plays the ad
 * only when the tracked state is Ready, and keeps a callback that OnShowResult answers once.
 * Subclasses wire these two protected handlers to listener delegates. IsReady asks the SDK
 * directly, so it can differ from GetState, which returns the tracked state.
 */
using Advertising.Enums;
using Advertising.Interfaces;
using AppodealAds.Unity.Api;
using System;
using UnityEngine;

namespace Advertising.AppoD
{
    /**
    * Base fullscreen adverise ad. 
    * USE ONLY for Video and Interstitial.
    */
    public class AppodealFullscreenAdvertiseProvider : IAdvertiseProvider
    {
        readonly int _adType;
        readonly bool _autopreload;

        Action<Result> _showAction;
        Action<Result> _preloadAction;
        AdState _currentState;

        public AppodealFullscreenAdvertiseProvider( int adType, bool autopreload )
        {
            _adType = adType;
            _autopreload = autopreload;
        }

        protected void OnShowResult( Result result )
        {
            Debug.Log("OnStateChange result: " + result);
            // A result that arrives while no show is pending is logged and dropped.
            if ( _showAction == null ) return;
            _showAction(result);
            _showAction = null;
        }

        protected void OnStateChange( AdState result )
        {
            _currentState = result;

            Debug.Log( "OnStateChange _currentState: " + _currentState );

            if ( _preloadAction == null ) return;
            _preloadAction( _currentState == AdState.Ready ? Result.Success : Result.Fail );
            _preloadAction = null;
        }

        public void Show( Action<Result> onShowResult )
        {
            Debug.Log( "Show: " + _currentState );
            if ( _currentState != AdState.Ready )
            {
                if ( onShowResult != null )
                {
                    onShowResult( Result.NoAdvertise );
                }
                return;
            }

            // Moving to Idle makes a repeated Show before the next load return NoAdvertise.
            _currentState = AdState.Idle;
            _showAction = onShowResult;

            Appodeal.show( _adType );
        }

        public void Preload( Action<Result> onPreloadResult )
        {
            Debug.Log("Preload _currentState: " + _currentState);
            // GlobalError is returned with autopreload, while a load is running, or when an ad is
            // already loaded.
            if ( _autopreload || _currentState == AdState.Loading || _currentState == AdState.Ready )
            {
                if ( onPreloadResult != null )
                {
                    onPreloadResult( Result.GlobalError );
                }
                return;
            }
            
            if ( IsNotInternetConnection())
            {
                if ( onPreloadResult != null )
                {
                    onPreloadResult( Result.NoInternet );
                }
                return;
            }

            // The state becomes Loading before caching starts, so overlapping Preload calls are
            // rejected.
            _currentState = AdState.Loading;
            _preloadAction = onPreloadResult;
            Appodeal.cache( _adType );
        }
        
        public bool IsReady()
        {
            return Appodeal.isLoaded( _adType );
        }

        public AdState GetState()
        {
            return _currentState;
        }

        static bool IsNotInternetConnection()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }
        
    }
}
