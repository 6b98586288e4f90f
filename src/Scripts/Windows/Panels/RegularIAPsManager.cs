/*
 * Runs a coin-bank panel that sells goods whose uid contains nuclear_coins and offers a rewarded
 * video gated by a refill timer. Purchases go through the market controller, with a loading
 * indicator that is stopped on success, on failure or on Detach. A completed video grants coins,
 * opens the purchase-done popup, and logs and stores a running count. Initialize restores the
 * video timer from the data service and adds the seconds passed since the last save. Tick then
 * advances the timer every frame, drives the video cell and saves it while the view is active, and
 * otherwise shows or hides a free-coins indicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Merchant;
using Advertising.Enums;
using DefaultNamespace;
using Acme.Market;
using Other;
using Survival.GlobalMap.Data;
using Survival.ShowFreeCoins;
using Survival.Views.UIView;
using Observer;
using Observer.Interfaces;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class RegularIAPsManager : IBank, ITickable, IInitializable, IPanel
    {
        private const string EVENT_COUNT_NAME = "game.bank.free.coins";
        private const string VIDEO_SHOW_COUNT_KEY = "Bank.Video.Show.Count";
        private const string VIDEO_TIMER_KEY = "iaps.video.timer";
        private const string EXIT_MANAGER_KEY = "iaps.manager.exit";

        /// <summary>
        /// Seconds for the video offer to refill; the timer is capped at this value, and one full
        /// period makes one video available.
        /// </summary>
        private const int VIDEO_TIME_FULL_RESTORE = 900;
        /// <summary>
        /// Maximum number of ready videos, passed to the video cell and the free-coins signal
        /// together with the current ready count.
        /// </summary>
        private const int VIDEO_MAX_SHOW = 1;

        private readonly UIRegularIAPsPanel _view;
        private readonly GoodsList _goods;
        private readonly MarketController _marketController;
        private readonly AdvertiseShow _advertise;
        private readonly Transitions _transitions;
        private readonly Loading _loading;
        private readonly Dublons.Signals.DublonSignals _dublonSignals;
        private readonly List<Goods> _recipes;
        private readonly List<IAPItem> _iaps;
        private readonly IDataService _dataService;
        private readonly AnalyticsManager _analytics;
        private readonly ShowFreeCoinsManager.Set _setFreeCoins;
        private readonly ShowFreeCoinsManager.Hide _hideFreeCoins;

        /// <summary>
        /// Set after the first handled purchase completion and cleared on each Listen, so only one
        /// completion per listening session grants rewards.
        /// </summary>
        private bool _isOpen;

        /// <summary>
        /// Seconds between saves of the video timer in Tick.
        /// </summary>
        private float _savePeriod = 1;

        private int _videoTimerFinish;
        private int _prevVideoTimerFinish = -1;
        private float _timer;
        private float _saveTimer = 0f;

        private int _videoShowCount;

        private Observer.Interfaces.IObserver<bool> _tutorialDone;
        private Observer.Interfaces.IObserver<Position> _playerPosition;

        public RegularIAPsManager(
            UIRegularIAPsPanel view, 
            GoodsList goods,
            IAPsDataBase iaps,
            MarketController marketController,
            AdvertiseShow advertise,
            Dublons.Signals.DublonSignals dublonSignals,
            IDataService dataService,
            Transitions transitions,
            AnalyticsManager analytics,
            ShowFreeCoinsManager.Set setFreeCoins,
            ShowFreeCoinsManager.Hide hideFreeCoins,
            ObserverManager observerManager,
            Loading loading)
        {
            _view = view;
            _goods = goods;
            _marketController = marketController;
            _advertise = advertise;
            _transitions = transitions;
            _loading = loading;
            _dublonSignals = dublonSignals;
            _dataService = dataService;
            _analytics = analytics;
            _setFreeCoins = setFreeCoins;
            _hideFreeCoins = hideFreeCoins;

            _tutorialDone = observerManager.GetObserver<bool>("TutorialDone");
            _playerPosition = observerManager.GetObserver<Position>("PlayerPosition");

            // Only goods whose uid contains nuclear_coins are offered for purchase, and this list
            // is built once here.
            _recipes = goods.All.ToList().FindAll(x => x.Uid.Contains("nuclear_coins"));
            _iaps = iaps.GetAll().ToList();
        }

        public string Uid
        {
            get { return "RegularIAPs"; }
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _view.SetRecipes(_recipes, _iaps);
        }

        public void Detach()
        {
            _view.Detach();
            _loading.Stop();
        }

        public void Listen()
        {
            // Re-arms purchase handling so the next OnBuyComplete is processed.
            _isOpen = false;

            _view.Listen(OnBuy, OnVideo);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnVideo()
        {
            _advertise.ShowVideo("bank",OnComplete, null);
        }

        private void OnComplete(Result advertiseResult)
        {
            // Only a fully watched video gives a reward; any other result leaves the timer and
            // count untouched.
            if (advertiseResult != Result.Complete)
            {
                return;
            }

            // Spends one full period. From a capped timer of 900 this gives 0, so Tick reports no
            // ready video until another 900 seconds pass.
            _timer -= VIDEO_TIME_FULL_RESTORE;

            // Find returns the first good whose uid contains coins_video, and the amount of its
            // first reward is what gets granted.
            Goods goods = _goods.All.ToList().Find(x => x.Uid.Contains("coins_video"));

            _dublonSignals.DublonAdd.Fire(goods.Reward[0].Amount, "bank.video");

            _transitions.PurchaseDone.Fire(goods);

            // The count is incremented before it is logged and saved, so the first reward is
            // logged as 1.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "count", ++_videoShowCount }
            };

            _analytics.Event(EVENT_COUNT_NAME, parameters);

            _dataService.SetInt(VIDEO_SHOW_COUNT_KEY, _videoShowCount);
        }

        private void OnBuy(Goods obj)
        {
            // The loading indicator is shown only when NoInternet returns false; both callbacks
            // still call Stop either way.
            if (!_advertise.NoInternet()) _loading.Run();
            _marketController.Buy(obj, OnBuyComplete, OnFail);
        }

        private void OnFail()
        {
            _loading.Stop();
        }

        private void OnBuyComplete(Goods obj)
        {
            _loading.Stop();

            // Only the first completion since Listen is handled; any later one just stops the
            // loader.
            if (_isOpen)
            {
                return;
            }

            foreach (Valuable current in obj.Reward)
            {
                // Each reward whose product uid is exactly nuclear_coins adds its amount and
                // disables advertising. The popup below still opens for the whole goods.
                if (current.Product.Uid.Equals("nuclear_coins"))
                {
                    _dublonSignals.DublonAdd.Fire(current.Amount, "bank.purchase");

                    _advertise.DisableAdvertise();
                }
            }
            _transitions.PurchaseDone.Fire(obj);

            _isOpen = true;
        }

        public void Tick()
        {
            _timer += Time.deltaTime;
            if (_timer > VIDEO_TIME_FULL_RESTORE)
            {
                _timer = VIDEO_TIME_FULL_RESTORE;
            }

            // Truncation turns the timer into a count of ready videos: 0 for any value below 900
            // seconds, and 1 once the timer is capped at 900.
            _videoTimerFinish = (int)((_timer / VIDEO_TIME_FULL_RESTORE) * 1);

            if (_view.gameObject.activeInHierarchy)
            {
                _view.VideoCell.SwitchTimer(_videoTimerFinish, VIDEO_MAX_SHOW);

                _view.VideoCell.Activate(_videoTimerFinish > 0);

                // Seconds until the next full period. With 300 on the timer and 0 ready, 1*900-300
                // = 600, which is shown as 00:10:00.
                var remaining = (_videoTimerFinish + 1) * VIDEO_TIME_FULL_RESTORE - _timer;
                var time = TimeSpan.FromSeconds((int)remaining);
                _view.VideoCell.SetTime(time.ToString());

                // Saving happens only while the view is active, at most once per _savePeriod. It
                // also stores the current time so OnOpen can add the time spent away.
                _saveTimer += Time.deltaTime;
                if (_saveTimer < _savePeriod)
                {
                    return;
                }

                _dataService.SetFloat(VIDEO_TIMER_KEY, _timer);
                _dataService.SetLong(EXIT_MANAGER_KEY, DateTime.Now.Ticks);
                _saveTimer = 0f;
            }
            else
            {
                // With the view hidden, the free-coins indicator gets the ready count only after
                // the tutorial is done and the player position is not ToAnchor; otherwise it is
                // hidden.
                if (_tutorialDone.Value && _playerPosition.Value != Position.ToAnchor)
                {
                    _setFreeCoins.Fire(_videoTimerFinish, VIDEO_MAX_SHOW);
                }
                else
                {
                    _hideFreeCoins.Fire();
                }
            }
        }

        private void OnOpen()
        {
            _timer = _dataService.GetFloat(VIDEO_TIMER_KEY);

            // A stored 0 is read as a full timer, so a video is ready.
            if (_timer == 0f)
            {
                _timer = VIDEO_TIME_FULL_RESTORE;
            }

            var exitTicks = _dataService.GetLong(EXIT_MANAGER_KEY);

            // Adds the whole seconds since the saved exit time. For example, a timer of 300 with
            // an exit 200 seconds ago gives 500, and anything over 900 is clamped.
            _timer += (DateTime.Now.Ticks - exitTicks) / TimeSpan.TicksPerSecond;
            if (_timer > VIDEO_TIME_FULL_RESTORE)
            {
                _timer = VIDEO_TIME_FULL_RESTORE;
            }

            _videoTimerFinish = (int)(_timer / 1f);

            _videoShowCount = _dataService.GetInt(VIDEO_SHOW_COUNT_KEY);
        }

        public void Initialize()
        {
            OnOpen();
        }

        /// <summary>
        /// Wraps the window controller's open signal for the purchase-done popup, which receives
        /// the bought goods.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PurchaseDonePopupManager, Goods> PurchaseDone;

            public Transitions(WindowsController window)
            {
                PurchaseDone = window.Window<PurchaseDonePopupManager, Goods>();
            }
        }
    }
}
