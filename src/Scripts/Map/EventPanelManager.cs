/*
 * Drives the map's event panel for the location currently zoomed into. Open looks up that
 * location's event, and Refresh pushes its localized name, description, data and start
 * availability into the view. The button callbacks registered in Listen spend dublons to start the
 * event, play a rewarded video to finish it early, open the reward, bank or item-description
 * windows, or fire the misclick signal. Refresh runs after each state change, but only while the
 * "Map" scene is active. Step keeps the dublon counter current.
 */
using System;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Helpers;
using Acme.Localization.Interfaces;
using DefaultNamespace;
using Diagnostics.Extensions;
using Dublons.Signals;
using Acme.Gui.Controllers;
using Push.Local;
using Survival.Controllers;
using Survival.Windows;
using Things.Models;
using UnityEngine.SceneManagement;

namespace Survival.Map
{
    using Spreadsheets.Stepables;
    using System.Collections.Generic;
    using MapEvents;
    using Zenject;
    using UnityEngine;

    public class EventPanelManager : IPanel, IStepable
    {
        /// <summary>
        /// Window-opening signals built from the windows controller. The reward window takes an
        /// event uid and the description popup takes the clicked item.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<EventRewardManager, string> EventReward;
            public readonly OpenSignal<ItemFindOnMapPopupManager, Item> Description;
            public readonly OpenSignal<BankManager> Bank;

            public Transitions(WindowsController window)
            {
                EventReward = window.Window<EventRewardManager, string>();
                Bank = window.Window<BankManager>();
                Description = window.Window<ItemFindOnMapPopupManager, Item>();
            }
        }

        private readonly EventPanel _view;
        private readonly Transitions _transitions;
        private readonly MapEventsManager _events;
        private readonly PlayerManager _player;
        private readonly ILocalization _localization;
        private readonly AnalyticsManager _analyticsManager;
        private readonly LocalPushManager _localPushManager;
        private readonly LocalPushManager.Settings _localPushSetting;
        private readonly MapSignals.Misclick _misclick;
        private readonly AdvertiseShow _advertise;
        private readonly DublonSignals _dublonSignals;
        /// <summary>
        /// Event chosen by the last Open call. It stays null until then, which Refresh treats as
        /// nothing to show; every button handler reads it.
        /// </summary>
        private EventData _active;

        public EventPanelManager(EventPanel view, Transitions transitions, MapEventsManager events,
            PlayerManager player, ILocalization localization, AnalyticsManager analyticsManager,
            LocalPushManager localPushManager,MapSignals.Misclick misclick, AdvertiseShow advertise, 
            DublonSignals dublonSignals, LocalPushManager.Settings localPushSetting)
        {
            _view = view;
            _transitions = transitions;
            _events = events;
            _player = player;
            _localization = localization;
            _analyticsManager = analyticsManager;
            _localPushManager = localPushManager;
            _localPushSetting = localPushSetting;
            _misclick = misclick;
            _advertise = advertise;
            _dublonSignals = dublonSignals;
        }

        public string Uid => "EventPanel";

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
            _view.Listen(OnStartEvent, OnGetReward, OnSpeedUp, OnClose, OnBank);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// The value is a location uid, since MapManager passes the zoomed-in location's Uid, so a
        /// location and its event share one uid.
        /// </summary>
        public void Open(string value)
        {
            _active = _events.GetEvent(value);
            Refresh();
        }

        public void Hide()
        {
            _view.Hide();
        }

        private void OnSpeedUp()
        {
            // Shows a rewarded video under the "speedup" placement; the outcome arrives later in
            // OnShowVideo.
            _advertise.ShowVideo("speedup",OnShowVideo);
        }

        private void OnShowVideo(Advertising.Enums.Result result)
        {
            // Any result other than Completed leaves the event running unchanged.
            if(result != Advertising.Enums.Result.Completed)
                return;
            
            // Quick-finishing with no active event throws NullReferenceException; it is logged
            // here instead of escaping the video callback.
            try
            {
                _events.QuickFinishEvent(_active.Uid);
                Refresh();
            }
            catch (NullReferenceException e)
            {
                Debug.LogError(e.Message);
            }
        }

        private void OnClose()
        {
            // MapCameraManager listens for this signal and zooms out only while its zoom button is
            // active. The panel itself is hidden by MapManager.ZoomOut, not here.
            _misclick.Fire();
        }

        private void OnStartEvent()
        {
            // Asks the currency system to charge the event's price. The event starts only through
            // the OnEnoughDublons callback, and the trailing string tags where the spend came
            // from.
            _dublonSignals.DublonSubtract.Fire(
                _active.DublonPrice,
                OnEnoughDublons,
                null,
                "start_explore_old_island");
        }
        
        /// <summary>
        /// Runs after the price is charged. The event is started before Refresh so that the view
        /// sees IsEventStarted as true and no longer offers the start option.
        /// </summary>
        private void OnEnoughDublons()
        {
            _events.StartEvent(_active.Uid);
            Refresh();
            
            Dictionary<string, object> analyticParams = new Dictionary<string, object>
            {
                {"name", _active.Uid},
            };
            _analyticsManager.Event("map.islands.start",analyticParams);
        }

        private void OnGetReward()
        {
            try
            {
                // Passes the active event's uid to the reward window; with no active event the
                // NullReferenceException is only logged.
                _transitions.EventReward.Fire(_active.Uid);
            }
            catch (NullReferenceException e)
            {
                Debug.LogError(e.Message);
            }
        }

        private void Refresh()
        {
            // With no event, or outside the "Map" scene, nothing is refreshed, so callbacks that
            // arrive after a scene change leave the view untouched.
            if (_active == null || SceneManager.GetActiveScene().name != "Map")
                return;
            
            // Localization keys are built from the uid: uid "Temple" reads "Temple.Name" and
            // "Temple.Description". Event data is fetched again rather than reused from _active.
            // Start is offered only while no event at all is running, because IsEventStarted takes
            // no uid.
            _view.SetEvent(
                _localization.Get($"{_active.Uid}.Name"),
                _localization.Get($"{_active.Uid}.Description"),
                _events.GetEvent(_active.Uid),
                !_events.IsEventStarted(),
                OpenDescription
            );
        }

        private void OpenDescription(Item item)
        {
            _transitions.Description.Fire(item);
        }

        private void OnBank()
        {
            _transitions.Bank.Fire();
        }

        /// <summary>
        /// The pause flag follows whether the panel's view is active in the hierarchy.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy;
        public void Step()
        {
            // New players show 0 dublons instead of reading the saved player JSON.
            _view.SetDublon(_player.IsNewPlayer ? 0 : _player.GetPlayerJson().Dublon);
        }
    }
}
