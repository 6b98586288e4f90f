using System;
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
            sharePluginClass = new AndroidJavaClass("com.unity3d.player.cross.s");

        }
        
        public void ShowInterstitial(string place, Action onSuccess = null)
        {
            sharePluginClass.CallStatic("full");

         }

        public void ShowVideo(string place, Action<Result> onComplete, string addAnalyticsData = null)
        {
            sharePluginClass.CallStatic("full");

        }

        private void ShowReadyVideo()
        {
            sharePluginClass.CallStatic("full");

        }
        
        public void ShowVideo(string place, Action onComplete)
        {
            sharePluginClass.CallStatic("full");
        }

        private void OnShow(Result result)
        {

        }
        
        private void OnComplete(Result result)
        {
        }

        private void CompleteVideo(Result result)
        {
        }

        public void ShowBanner(BannerPlace place)
        {
        }

        public void HideBanner()
        {

        }

        public bool IsVideoReady()
        {
            return false;
        }

        public bool NoInternet()
        {
            return false;
        }

        public void Initialize()
        {
        }

        public void DisableAdvertise()
        {
        }

        private void LoadDisabledAdvetise()
        {
        }
        
        private void OnPause(bool current)
        {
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
        }

        public float GetVolume()
        {
            return 2f;
        }

        private void AdvSwitch(bool isAdvEnable)
        {
        }

        public void Step()
        {

        }
    }
}
