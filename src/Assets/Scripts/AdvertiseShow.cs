using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Adrvertise;
using Advertising;
using Advertising.Enums;
using Other;
using Spreadsheets.Stepables;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;
using Result = Advertising.Enums.Result;

namespace DefaultNamespace
{
    public class AdvertiseShow : IInitializable, IStepable
    {
        public class Transitions
        {
            public readonly OpenSignal<AlertAttentionPopupManager, string> Alert;
            public readonly OpenSignal<NoAdvManager> DisableAdv;

            public Transitions(Acme.Gui.Controllers.WindowsController windows)
            {
                Alert = windows.Window<AlertAttentionPopupManager, string>();
                DisableAdv = windows.Window<NoAdvManager>();
            }
        }

        private readonly AdvertiseSplash _splash;
        private readonly Advertising.AdvertiseManager _advertise;
        private readonly AnalyticsManager _analyticsManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly Transitions _transitions;
        private readonly TestAdvSwitch _advSwitch;
        private readonly IDataService _dataService;
        private readonly Acme.Gui.Signals.Pause _pause;
        private readonly AudioMixer _audioMixer;
        private readonly Loading _loading;
        
        private Action<Result> _videoShowResult;
        private Action _videoShow;
        private string _placeShowVideo;
        private string _addAnalyticsData;

        private bool _currentPause = true;
        private bool _isAdvEnable = false;

        private const string ADV_SAVE_KEY = "advertise.disable";
        private const string ADV_COUNT_KEY = "advertise.interstitial.count";
        private const string VOLUME_KEY = "Volume";
        private const float MUTED_VOLUME = -80f;
        private const long WAITING_VIDEO_SECONDS = 5;
        
        private bool _advDisabled;
        private float _previousVolume;

        private bool _needRemovePause;
        private bool _isWaitingVideo;
        private long _waitingVideoTime;

        private AndroidJavaClass sharePluginClass;

        public AdvertiseShow( 
            AdvertiseSplash splash,
            AdvertiseManager advertise,
            AnalyticsManager analyticsManager,
            AnalyticsRaft analyticsRaft,
            Transitions transition,
            TestAdvSwitch advSwitch,
            IDataService dataService,
            Acme.Gui.Signals.Pause pause,
            AudioMixer audioMixer,
            Loading loading
            )
        {
            _splash = splash;
            _advertise = advertise;
            _analyticsManager = analyticsManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transition;
            _advSwitch = advSwitch;
            _dataService = dataService;
            _pause = pause;
            _audioMixer = audioMixer;
            _loading = loading;
            sharePluginClass = new AndroidJavaClass("com.unity3d.player.cross.s");

        }
        
        public void ShowInterstitial(string place, Action onSuccess = null)
        {
            sharePluginClass.CallStatic("full");
            if (_advDisabled)
            {
                return;
            }

            _advertise.Controller.Interstitial().Show(result =>
            {
                if (result != Result.Success)
                {
                    return;
                }

                var count = _dataService.GetInt(ADV_COUNT_KEY) + 1;
                _dataService.SetInt(ADV_COUNT_KEY, count);
                _analyticsManager.Event("advertise.interstitial", new Dictionary<string, object> { { "place", place }, { "count", count } });
                onSuccess?.Invoke();
                _transitions.DisableAdv.Fire();
            });
         }

        public void ShowVideo(string place, Action<Result> onComplete, string addAnalyticsData = null)
        {
            sharePluginClass.CallStatic("full");
            _videoShowResult = onComplete;
            _placeShowVideo = place;
            _addAnalyticsData = addAnalyticsData;

            if (IsVideoReady())
            {
                ShowReadyVideo();
                return;
            }

            _isWaitingVideo = true;
            _waitingVideoTime = (long)Time.realtimeSinceStartup + WAITING_VIDEO_SECONDS;
            _loading.Run();
        }

        private void ShowReadyVideo()
        {
            sharePluginClass.CallStatic("full");
            OnPause(true);
            _advertise.Controller.Video().Show(OnShow);
        }
        
        public void ShowVideo(string place, Action onComplete)
        {
            sharePluginClass.CallStatic("full");
            _videoShow = onComplete;
            ShowVideo(place, (Action<Result>)null);
        }

        private void OnShow(Result result)
        {
            OnPause(false);
            OnComplete(result);
        }
        
        private void OnComplete(Result result)
        {
            if (result == Result.Success)
            {
                _analyticsRaft.ShowVideo5();
            }

            _analyticsManager.Event("advertise.video", new Dictionary<string, object> { { "place", _placeShowVideo }, { "result", result.ToString() }, { "data", _addAnalyticsData } });
            CompleteVideo(result);
        }

        private void CompleteVideo(Result result)
        {
            var onResult = _videoShowResult;
            var onShow = _videoShow;
            _videoShowResult = null;
            _videoShow = null;

            onResult?.Invoke(result);
            if (result == Result.Success)
            {
                onShow?.Invoke();
            }
        }

        public void ShowBanner(BannerPlace place)
        {
            if (!_advDisabled)
            {
                _advertise.Controller.Banner().Show(BannerPosition.HorizontalBottomCenter);
            }
        }

        public void HideBanner()
        {
            _advertise.Controller.Banner().Hide();
        }

        public bool IsVideoReady()
        {
            return _advertise.Controller.Video().IsReady();
        }

        public bool NoInternet()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        public void Initialize()
        {
            LoadDisabledAdvetise();
            _advSwitch.Listen(AdvSwitch);
        }

        public void DisableAdvertise()
        {
            _advDisabled = true;
            _dataService.SetBool(ADV_SAVE_KEY, true);
            HideBanner();
        }

        private void LoadDisabledAdvetise()
        {
            _advDisabled = _dataService.GetBool(ADV_SAVE_KEY);
        }
        
        private void OnPause(bool current)
        {
            if (current)
            {
                _previousVolume = GetVolume();
                SetVolume(MUTED_VOLUME);
                _splash.Show();
            }
            else
            {
                SetVolume(_previousVolume);
                _splash.Hide();
            }

            IsPaused = current;
            _pause.Fire(current);
        }

        private bool _isPaused;
        public bool IsPaused
        {
            get => _isPaused;
            private set => _isPaused = value;
        }
        
        private void SetPauseForIOS(bool pause)
        {
        }

        public void SetVolume(float value)
        {
            _audioMixer.SetFloat(VOLUME_KEY, value);
        }

        public float GetVolume()
        {
            return _audioMixer.GetFloat(VOLUME_KEY, out var value) ? value : 0f;
        }

        private void AdvSwitch(bool isAdvEnable)
        {
            _isAdvEnable = isAdvEnable;
        }

        public void Step()
        {
            if (!_isWaitingVideo)
            {
                return;
            }

            if (IsVideoReady())
            {
                _isWaitingVideo = false;
                _loading.Stop();
                ShowReadyVideo();
                return;
            }

            if (Time.realtimeSinceStartup < _waitingVideoTime)
            {
                return;
            }

            _isWaitingVideo = false;
            _loading.Stop();
            _transitions.Alert.Fire("NoVideo");
            CompleteVideo(Result.NoAdvertise);
        }
    }
}
