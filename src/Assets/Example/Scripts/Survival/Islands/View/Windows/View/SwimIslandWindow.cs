/*
 * HUD widget that counts down a voyage to an island and offers ways to skip the wait: a rewarded
 * video, paying dublons, or a free skip while the tutorial is unfinished. SetTimer stores the
 * arrival moment in real time since startup. Each Update recomputes the remaining seconds and the
 * speed-up price, shows the matching buttons, and finishes the voyage at zero. Finishing goes
 * through Close, which either closes the window at once or, for a fast move, reveals a
 * go-to-island button that closes it. Listen must run first, because it registers the close
 * callback and clears the stop flag.
 */
using System;
using Acme.Analytics;
using Acme.Gui;
using Acme.Localization.Controllers;
using Acme.Utils;
using Advertising.Enums;
using DefaultNamespace;
using Dublons.Signals;
using Other.UISupport;
using Plugins.Extensions.Acme.Utils;
using Quests;
using Survival;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using Things.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Net = Survival.Widgets.UI.Button.UIPopupButtonWithIcon;
using Object = System.Object;

namespace Survival.Islands.View.Windows.View
{
    public class SwimIslandWindow : MonoBehaviour
    {
        [Inject] private LocalizationManager _localization;
        [Inject] private AdvertiseShow _advertise;
        [Inject] private Boat _boat;
        [Inject] private AnalyticsManager _analytics;
        [Inject] private Adrvertise.AnalyticsRaft _analyticsRaft;
        [Inject] private TutorialManager _tutorial;
        [Inject] private PlayerManager _player;
        [Inject] private DublonSignals _dublonsSignals;

        [SerializeField] private GameObject _body;
        [SerializeField] private Text _time;

        [Header("Ускорение")]
        [SerializeField] private UISimpleButton _videoAcc;
        [SerializeField] private UISimpleButton _coinsAcc;
         [SerializeField] private UISimpleButton _freeAcc;

        [SerializeField] private UISimpleButton _goIsland;
        [SerializeField] private Text _textCost;
        
        private Action _onClose;
        
        /// <summary>
        /// When set, Close keeps the window open and reveals the go-to-island button instead of
        /// closing.
        /// </summary>
        private bool _isFastMovedOnIsland = false;
        
        /// <summary>
        /// Absolute arrival moment on the Time.realtimeSinceStartup clock, not a duration.
        /// </summary>
        private float _timeSwim;
        
        private float _pauseTime;
        private int _costAcceleration;
        private int _delay = 0;
        private bool _stop = false;

        /// <summary>
        /// For example, time 30 at real time 100 gives a target of 130, and the body is shown
        /// because 30 &gt; 10. With time 5 the body is hidden, but the countdown still runs.
        /// </summary>
        public void SetTimer(int time)
        {
            _timeSwim = time + Time.realtimeSinceStartup;
            if (time > 10) 
                _body.SetActive(true);
            else
                _body.SetActive(false);
        }

        /// <summary>
        /// For example, 1 counts as a fast move and 2 does not.
        /// </summary>
        public void SetFastMoved(int time)
        {
            _isFastMovedOnIsland = time < 2;
        }

        void Update()
        {
            if (_stop) return;
            GetCost();
            // Each skip button shows only while the price is positive. Video also needs a ready
            // ad, coins need the tutorial done, and free needs it unfinished.
            _videoAcc.gameObject.SetActive(_advertise.IsVideoReady() && _costAcceleration > 0);
            _coinsAcc.gameObject.SetActive(TutorDone() && _costAcceleration > 0);
            _freeAcc.gameObject.SetActive(!TutorDone() && _costAcceleration > 0);
            // The cast truncates and negatives clamp to 0. For example, a target of 130.7 at time
            // 100 gives 30, shown as "00:30".
            int seconds = (int)(_timeSwim - Time.realtimeSinceStartup);
            if (seconds < 0)
                seconds = 0;
            int minute = seconds / 60;
            int second = seconds % 60;
            _time.text = minute.ToString("D2") + ":" + second.ToString("D2");
            // Close sets _stop, so reaching zero triggers it only once.
            if (seconds == 0)
            {
               Close();
            }
        }

        private bool TutorDone()
        {
            // Missing tutorial data counts as not done, which shows the free button.
            return _tutorial.GetJson() != null && _tutorial.GetJson().IsTutorialDone;
        }
        
        

        public void Pause()
        {
            _pauseTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Moves the target later by the paused span. For example, paused at 50, resumed at 70 with
        /// target 130, the target becomes 150. It relies on a prior Pause having set _pauseTime.
        /// </summary>
        public void Resume()
        {
            _timeSwim = Time.realtimeSinceStartup - _pauseTime + _timeSwim;
        }

       
        private void Start()
        {
            // Reparents itself under the scene's UIHudController on start.
            transform.parent = FindObjectOfType<UIHudController>().transform;
        }

        private void GetCost()
        {
            // Recomputed every frame from the remaining seconds, and its text is updated along
            // with it.
            _costAcceleration = Cost.GetInt(_timeSwim - Time.realtimeSinceStartup);
            _textCost.text = _costAcceleration.ToString();
        }

        public void Listen(Action onClose)
        {
           
           
            _onClose = onClose;
            _videoAcc.Listen(OnVideo);
            _coinsAcc.Listen(OnCoins);
            _freeAcc.Listen(OnFree);
            // The go button stays hidden until a fast-move finish reveals it.
            _goIsland.gameObject.SetActive(false);
            _goIsland.Listen(CloseWindow);
            _stop = false;
        }

        private void OnFree()
        {
            _analyticsRaft.OnTutorialEvent("island.travel.speedup");
            _analyticsRaft.OnIslandSpeedup("free");
            Close();
        }

        private void OnCoins()
        {
            // The press is ignored when the player has fewer dublons than the price. Otherwise
            // Close is handed to the subtraction signal instead of being called here.
            if (_player.GetPlayerJson().Dublon < _costAcceleration) return;
            
            
            _analytics.Event("coin.button.click");
            if (!TutorDone())
            {
                _analyticsRaft.OnTutorialEvent("island.travel.speedup");
            }
            _analyticsRaft.OnIslandSpeedup("coins");
            _dublonsSignals.DublonSubtract.Fire(_costAcceleration, Close, null, "island_travel");
            
            
        }
        
        private void OnVideo()
        {

            _advertise.ShowVideo("travel", OnComleteVideo);

        }

        private void OnComleteVideo(Result result)
        {
            // Only a fully finished video skips the voyage.
            if (result != Result.Finished) return;
            _analyticsRaft.OnIslandSpeedup("video");
            Close();

        }

        /// <summary>
        /// _stop is set first to freeze Update. For a normal move the window closes, then the
        /// remaining steps still run on the now inactive object, so completion is reported either
        /// way. The active go-button check stops a second Close from reporting again.
        /// </summary>
        private void Close()
        {
            _stop = true;
            if(!_isFastMovedOnIsland)
                CloseWindow();
          
            if (_goIsland.gameObject.activeSelf == true) return;
            
            _coinsAcc.gameObject.SetActive(false);
            _videoAcc.gameObject.SetActive(false);
            _goIsland.gameObject.SetActive(true);
            _analyticsRaft.OnIslandComplete();

        }

        /// <summary>
        /// The callback is cleared after it is invoked, so a repeated CloseWindow does not fire it
        /// twice.
        /// </summary>
        private void CloseWindow()
        {
            _onClose?.Invoke();
            _onClose = null;
            gameObject.SetActive(false);
            Unlisten();
        }
        
        /// <summary>
        /// Null checks let Unlisten run during teardown when button references are already
        /// destroyed.
        /// </summary>
        public void Unlisten()
        {
            
            _onClose = null;

            if (_videoAcc != null)
                _videoAcc.Unlisten();

            if (_coinsAcc != null)
                _coinsAcc.Unlisten();

            if (_goIsland != null)
                _goIsland.Unlisten();
        }

        private void FixedUpdate()
        {
            _delay++;
            if (_delay < 60) return;
            _delay = 0;
        }
    }
}
