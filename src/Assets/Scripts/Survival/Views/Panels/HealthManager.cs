/*
 * Runs the hunger, thirst and health part of the status HUD: each Step refreshes the bar view and
 * decides whether the ad-based restore buttons for hunger and thirst are shown. A button press
 * stores the matching status in _currentStatus and plays a rewarded video, whose callback either
 * restores that status or locks the button. Pause and level-unload signals are subscribed in the
 * constructor; the pause flag hides the restore buttons and unloading removes both subscriptions.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Analytics.Models;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Adrvertise;
using Advertising.Enums;
using Observer;
using Observer.Models;
using Spreadsheets.Stepables;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Widgets.Enums;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using LoadLevelManager.Signals;
using Zenject;

namespace Survival.Windows.Panels
{
    public class HealthManager : IHud, IStepable
    {
        private readonly UIHudStatusBar _view;
        private readonly PlayerStatus _statusPlayer;
        private readonly DefaultNamespace.AdvertiseShow _advertise;
        private readonly AnalyticsManager _analytics;
        private readonly Pause _pause;
        private readonly UnloadLevel _unloadLevel;
        private readonly PlayerStatus _playerStatus;
        private readonly Consume _onConsume;
        private readonly Items _items;

        private RestoringType _restoringType;
        private bool _preloaded;
        /// <summary>
        /// Thresholds compared with hunger and thirst in Step: 7 or below sets _preloaded once, 5
        /// or below allows a restore button.
        /// </summary>
        private int _preload = 7;
        private int _show = 5;
        private float _currentHunger;
        private float _currentThirst;
        private Status _currentStatus;
        private bool _showVideo;
        private bool _isPaused;

        /// <summary>
        /// Registered with the observer manager under "UseActivity"; while its value is true,
        /// OnRestoringButton returns without doing anything.
        /// </summary>
        private Observable<bool> _observableIsUseActivity = new Observable<bool>("UseActivity", true);

        public HealthManager(
            UIHudStatusBar view,
            PlayerStatus statusPlayer,
            DefaultNamespace.AdvertiseShow advertise,
            Pause pause,
            UnloadLevel unloadLevel,
            ObserverManager observerManager,
            PlayerStatus playerStatus,
            Consume onConsume,
            Items items,
            AnalyticsManager analytics
        )
        {
            _view = view;
            _statusPlayer = statusPlayer;
            _advertise = advertise;
            _analytics = analytics;
            _pause = pause;
            _unloadLevel = unloadLevel;
            _playerStatus = playerStatus;
            _onConsume = onConsume;
            _items = items;

            observerManager.RegisterObservable(ref _observableIsUseActivity);

            _pause.Listen(OnPause);
            _unloadLevel.Listen(OnLevelUnload);
        }

        #region IPassage

        public string Uid => "Health";

        private bool _isUseActivity => _observableIsUseActivity.Value;

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnRestoringButton);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        #endregion

        #region IStepable

        /// <summary>
        /// Get-only and fixed at false; the pause signal instead sets _isPaused, which only hides
        /// the restore buttons while Step keeps running.
        /// </summary>
        public bool IsPaused { get; } = false;

        public void Step()
        {
            _view.Refresh(_statusPlayer);


            _currentHunger = _statusPlayer.Hunger.Value;
            if (_currentHunger <= _preload && !_preloaded)
            {
                _preloaded = true;
            }

            // Shows only when unpaused, the value is at most 5 and the ad cooldown has elapsed:
            // hunger 4 with TimerAdv 60 and Period 60 shows it, while TimerAdv 59 or hunger 6
            // hides it.
            if (!_isPaused && _currentHunger <= _show && _playerStatus.Hunger.TimerAdv >= _playerStatus.Hunger.Period)
            {
                _view.HungerRestoringActive(true);
            }
            else
            {
                _view.HungerRestoringActive(false);
            }

            // Thirst repeats the hunger check and shares the single _preloaded flag.
            _currentThirst = _statusPlayer.Thirst.Value;
            if (_currentThirst <= _preload && !_preloaded)
            {
                _preloaded = true;
            }

            if (!_isPaused && _currentThirst <= _show && _playerStatus.Thirst.TimerAdv >= _playerStatus.Thirst.Period)
            {
                _view.ThirstRestoringActive(true);
            }
            else
            {
                _view.ThirstRestoringActive(false);
            }
        }

        #endregion

        private void OnPause(bool cond)
        {
            _isPaused = cond;
        }

        private void OnLevelUnload()
        {
            // Both constructor subscriptions are removed on unload, this one from inside its own
            // handler.
            _unloadLevel.Unlisten(OnLevelUnload);
            _pause.Unlisten(OnPause);
        }

        public void ShowHealthPanel(bool cond)
        {
            _view.ShowHealthPanel(cond);
        }

        private void OnRestoringButton(RestoringType kind, UISimpleButton button)
        {
            if (_isUseActivity)
            {
                return;
            }

            // Kept in a field because the video callback applies the restore to this status rather
            // than looking it up again.
            switch (kind)
            {
                case RestoringType.Hunger:
                    _currentStatus = _statusPlayer.Hunger;
                    break;
                case RestoringType.Thirst:
                    _currentStatus = _statusPlayer.Thirst;
                    break;
                case RestoringType.Health:
                    _currentStatus = _statusPlayer.Health;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(kind), kind, null);
            }

            OnWatch(kind);
        }

        private void OnWatch(RestoringType type)
        {
            // The lambda captures type so the result handler knows which button was pressed.
            _advertise.ShowVideo("restoring",
                (Result result) => { OnCompleteVideo(result, type); });
        }

        private void OnCompleteVideo(Result result, RestoringType type)
        {
            Debug.Log("[Restore] Result: " + result);
            // Hunger and thirst gain 3; only Health replaces this with its Regenerate value.
            var amount = 3;
            if (result == Result.Finished)
            {
                switch (type)
                {
                    case RestoringType.Hunger:
                        // Zeroing TimerAdv restarts the cooldown Step checks, hiding the hunger
                        // button until it reaches Period again.
                        _playerStatus.Hunger.TimerAdv = 0f;
                        // Whatever consuming this item does comes in addition to the +3 applied
                        // below.
                        var item = _items.Get("Canned");
                        _onConsume.Fire(item);
                        break;
                    case RestoringType.Thirst:
                        _playerStatus.Thirst.TimerAdv = 0f;
                        item = _items.Get("Bottle1");
                        _onConsume.Fire(item);
                        break;
                    case RestoringType.Health:
                        amount = _playerStatus.Health.Regenerate;
                        break;
                }

                // Clamped to the maximum: value 4 with maximum 10 becomes 7, value 9 becomes 10.
                _currentStatus.SetValue(Mathf.Min(_currentStatus.Value + amount, _currentStatus.Maximum));

                var param = new Dictionary<string, object>
                {
                    {"restoretype", _currentStatus.Uid}
                };

                _analytics.Event("player.status.restore", param);
            }
            else
            {
                // Any result other than Finished locks a button instead of restoring.
                ButtonLocked(type);
            }
        }

        private void ButtonLocked(RestoringType type)
        {
            // Hunger locks the hunger button; every other type, Health included, goes to the
            // thirst lock.
            if (type == RestoringType.Hunger)
            {
                _view.HungerRestoringLocked();
            }
            else
            {
                _view.ThirstRestoringLocked();
            }
        }
    }
}
