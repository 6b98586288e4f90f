/*
 * Creates a runtime instance with its own storages for each placed station component and keeps the
 * instances in one list for opening, lookup and push-notification timing. It also puts a map
 * marker for each station into the game scene. A station can change the player's hunger, thirst or
 * health regeneration from its level, and a removed station has its marker and storages taken away
 * again. Signal handlers keep pause, swimming and shark-attack flags, which can block opening a
 * station window. On level unload, stations and several handlers stop listening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers;
using Containers.Controllers;
using static Containers.Models.Storage;
using InteractableInterface.Signals;
using LoadLevelManager.Signals;
using Markers.Models;
using Markers.Signals;
using Observer;
using Other;
using Quests;
using Statistics.Signals;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using UnityEngine.SceneManagement;
using Station = Survival.Models.Station;

namespace Survival.Controllers
{
    public class StationManager
    {
        /// <summary>
        /// Opens the backpack or the upgradable craft window with the station's kind as argument.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<CraftUpgradableManager, string> Craft;
        
            public Transitions(WindowsController windows)
            {
                Backpack = windows.Window<BackpackManager, string>();
                Craft = windows.Window<CraftUpgradableManager, string>();
            }
        }
        public StationInstance Current { get; private set; }
        
        private readonly Stations _stations;
        private readonly ContainersFactory _factory;
        private readonly Transitions _transitions;
        private readonly AnalyticsManager _analitics;
        private readonly List<StationInstance> _instances = new List<StationInstance>();
        private readonly ScreenStateChange _screenState;
        private readonly BackpackClose _backpackClose;
        /// <summary>
        /// Markers grouped by station name; each group's order decides the number added to its
        /// support names.
        /// </summary>
        private DictionaryList<string, Marker> _stationMarkers = new DictionaryList<string, Marker>();
        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly CollectItems _collectItems;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly UpdateInterfaceTree _updateInterfaceTree;
        private readonly ObserverManager _observerManager;
        private readonly ProcessesManager _processesManager;
        private readonly EventMessage _eventMessage;
        private readonly Pause _pause;
        /// <summary>
        /// Maps a status storage station name to the Uid of its instance, so the instance can be
        /// found by name later.
        /// </summary>
        private Dictionary<string, string> _statusStations = new Dictionary<string, string>();
        private readonly AddItem _addItem;
        private readonly UnloadLevel _unloadLevel;
        private DateTime _openTime;
        private readonly SharkAttacked _sharkAttacked;
        private readonly HealthRegenerationSettings _healthRegenerationSettings;
        private bool _isSwim;
        private readonly TutorialManager _tutorialManager;
        private readonly PlayerStatus _playerStatus;
        private Observer.Interfaces.IObserver<bool> _isUseActivity;
        private bool _isPause;
        private bool _isSharkAttacked;
        /// <summary>
        /// Holds the tick count when an attack starts, then becomes the attack duration; zero means
        /// no attack is being timed.
        /// </summary>
        private long _attackTime;

        public StationManager(Stations stations, ContainersFactory factory, OpenStation open, Transitions transitions, AnalyticsManager analitics, ScreenStateChange screenState, 
            BackpackClose backpackClose, ListenMarker listenMarker, UnlistenMarker unlistenMarker, Swimming onSwimming, CollectItems collectItems, StatisticsAdd statisticsAdd, UpdateInterfaceTree updateInterfaceTree, ObserverManager observerManager, 
            ProcessesManager processesManager, EventMessage eventMessage, TutorialManager tutorialManager, Pause pause, AddItem addItem, UnloadLevel unloadLevel, PlayerStatus playerStatus, SharkAttacked sharkAttacked, HealthRegenerationSettings healthRegenerationSettings)
        {
            _stations = stations;
            _factory = factory;
            _transitions = transitions;
            _analitics = analitics;
            _screenState = screenState;
            _backpackClose = backpackClose;
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _collectItems = collectItems;
            _statisticsAdd = statisticsAdd;
            _updateInterfaceTree = updateInterfaceTree;
            _observerManager = observerManager;
            _processesManager = processesManager;
            _eventMessage = eventMessage;
            _pause = pause;
            _addItem = addItem;
            _unloadLevel = unloadLevel;
            _sharkAttacked = sharkAttacked;
            _healthRegenerationSettings = healthRegenerationSettings;
            _tutorialManager = tutorialManager;
            _playerStatus = playerStatus;
            open.Listen(OnOpen);
            _backpackClose.Listen(OnClose);
            _isUseActivity = _observerManager.GetObserver<bool>("UseActivity");
            onSwimming.Listen(p =>
            {
                this._isSwim = p;
            });
            _pause.Listen(OnPause);
            _sharkAttacked.Listen(OnSharkAttacked);
            _unloadLevel.Listen(UnLoadLevel);
        }

        private void OnSharkAttacked(bool isAttack)
        {
            this._isSharkAttacked = isAttack;

            // At attack start only the moment is noted; the stations get the time when the attack
            // ends.
            if (isAttack)
            {
                _attackTime = DateTime.Now.Ticks;
                return;
            }

            if (_attackTime != 0)
            {
                // The duration in ticks, for example 30,000,000 for a three-second attack, is
                // handed to every station's AddTime.
                _attackTime = DateTime.Now.Ticks - _attackTime;

                foreach (var station in _instances)
                {
                    station.AddTime(_attackTime);
                }

                _attackTime = 0;
            }
        }

        public List<LocalPushNotification.StationPush.StationPushListener.StationWithTime> GetStationTimes()
        {
            var result = new List<LocalPushNotification.StationPush.StationPushListener.StationWithTime>();
            
            // Adds at most one entry per station: the first cell with time still running, with the
            // item in that cell's output. Stations with nothing running add nothing.
            foreach (var station in _instances)
            {
                for (int i = 0; i < station.GetAmountCells(); i++)
                {
                    var item = new LocalPushNotification.StationPush.StationPushListener.StationWithTime(station.Name,
                        station.GetRemainingTimeInSeconds(i));
                    item.Receipt = station.GetItemInOutput(i);
                    if (station.GetRemainingTimeInSeconds(i) > 0)
                    {
                        result.Add(item);
                        break;
                    }
                }
            }

            return result;
        }
        
        private void UnLoadLevel()
        {
            foreach (var station in _instances)
            {
                station.Unlisten();
            }
            
            _pause.Unlisten(OnPause);
            _sharkAttacked.Unlisten(OnSharkAttacked);
            _backpackClose.Unlisten(OnClose);
            _unloadLevel.Unlisten(UnLoadLevel);
        }

        private void OnClose()
        {
            // Time since the last successful open; the analytics event is named after the current
            // station.
            string timeSpent = Other.TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);

            var dic = new Dictionary<string, object>()
            {
                {"Time", timeSpent}
            };
            
            _analitics.Event("window.look." + Current.Name, dic);
        }

		public void InitializeStation(UIStationComponent component)
		{
			Station station = _stations.Find(component.Station);
			// Each container and entry key is joined with the component Uid, so two placed copies
			// of the same station get separate storages.
			var containers = station.Containers
                .Select(c => _factory.Container(c.Uid + component.Uid, c.Size)).ToArray();

			var entries = station.Entries
                .Select(e => _factory.Entry(e.Key + component.Uid, e)).ToArray();

			var instance = new StationInstance(component.Uid, station, containers,entries, _analitics,_collectItems, _statisticsAdd, _processesManager, _addItem);
			_instances.Add(instance);
			
			// Outside the scene named "Game" the instance is kept, but no marker is made, no
			// player stats change and no dispose handler is attached.
			if(SceneManager.GetActiveScene().name != "Game") return;
			
			// The marker's click handler opens the same window as OnOpen would for this component.
			var marker = new StationMarker(instance.Name + instance.Uid, component.Icon, component.transform.position + UnityEngine.Vector3.up, 250f, true, false, false, () =>
			{
				OnOpen(component);
			}, instance);

			if (station.Kind.Equals("StationBonfire") || station.Kind.Equals("StationUpgradable"))
			{
				marker.MarkerType = Marker.Type.Bubble;
			}
			
			marker.SupportUid = SetSupportName(instance.Name);
			_listenMarker.Fire(marker);
			_stationMarkers.Add(instance.Name, marker);

			if (instance.Kind.Equals("StatusStorage"))
			{
				// Requires the station to have a "Level" entry; First throws otherwise. Its value
				// sets the bonus: level 2 raises the maximum by 5 * 3 = 15.
				var level = (int)entries.First(l => l.Key.Equals("Level")).Value;

				if (instance.Name.Equals("FoodStorage"))
				{
					_playerStatus.Hunger.Maximum += 5 * (level + 1);
				} else if (instance.Name.Equals("WaterStorage"))
				{
					_playerStatus.Thirst.Maximum += 5 * (level + 1);
				}
				else
				{
					// Any other status storage sets health regeneration from the level instead of
					// raising a maximum.
					_playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(level);
				}

				_statusStations[instance.Name] = instance.Uid;
			}
			
			// On removal the marker leaves its group, the rest are renumbered, other listeners are
			// told, and the instance and its storages are dropped.
			component.Disposed += () =>
			{
				_stationMarkers.Remove(instance.Name, marker);
				UpdateMarkerName();
                _unlistenMarker.Fire(marker);
                OnDestroyStation(instance);
			};
		}
		
		/// <summary>
		/// Builds the next numbered name: with two "Campfire" markers already kept it returns
		/// "Campfire3", and with none it returns "Campfire1".
		/// </summary>
		private string SetSupportName(string name)
		{
			if (_stationMarkers.ContainsKey(name))
			{
				return name + (_stationMarkers[name].Count + 1);
			}

			return name + 1;
		}
		
		/// <summary>
		/// Renumbers each group from 1 in list order, so after removing the first of three markers
		/// the others become name1 and name2.
		/// </summary>
		private void UpdateMarkerName()
		{
			foreach (var stList in _stationMarkers)
			{
				var i = 1;
				foreach (var station in stList.Value)
				{
					station.SupportUid = stList.Key + i;
					i++;
				}
			}

			_updateInterfaceTree.Fire();
		}

        private void OnOpen(UIStationComponent component)
        {
	        if(component == null) return;
	        // The checks run in order: an active shark attack shows an alert and blocks opening, a
	        // pause blocks silently, and the tutorial cooking message is sent before the activity
	        // and swimming checks, so it can appear even when the window then stays closed.
	        if (_isSharkAttacked)
	        {
		        _eventMessage.Fire("SharkAttack", EventMessageType.Alert);
		        return;
	        }
	        if (_isPause) return;
	        if (!_tutorialManager.GetJson().IsTutorialDone && component.Station == "Campfire"
	                                                  && _eventMessage != null)
	        {
		        this._eventMessage.Fire("CookFish", EventMessageType.Finish);
	        }
	        
            if (_isUseActivity.Value || this._isSwim) return;
            _openTime = DateTime.Now;
            // Stations are matched by component Uid; a component never passed to InitializeStation
            // opens nothing.
            StationInstance instance = _instances.Find(x => x.Uid == component.Uid);
            if (instance == null) return;
			_screenState.Fire(ScreenState.Station);
            Current = instance;
            
            // Upgradable stations open the craft window; every other kind opens the backpack
            // window with the kind as argument.
            if (instance.Kind.Equals("StationUpgradable"))
            {
	            _transitions.Craft.Fire(instance.Kind);
            }
            else
            {
	            _transitions.Backpack.Fire(instance.Kind);
            }
            
            var dic = new Dictionary<string, object>()
            {
				{"name", instance.Name}
            };
            
            _analitics.Event("player.station.open", dic);
        }

        private void OnDestroyStation(StationInstance station)
        {
	        // Removes the instance from the list and then deletes its input and output containers
	        // from the factory.
	        _instances.RemoveAll(f => f.Uid == station.Uid);
            if (station.StorageInput != null)
                _factory.RemoveContainer(station.StorageInput.Uid);
            
            if (station.StorageOutput != null)
                _factory.RemoveContainer(station.StorageOutput.Uid);
        }

		public StationInstance FindInstance(string uid)
		{
			return _instances.Find(instance => instance.Uid == uid);
		}
		
		public void SetStatusStorage(string name)
		{
			// The indexer throws when the name was never registered as a status storage;
			// FindStatusStorage returns null in that case.
			var uid = _statusStations[name];
			Current = FindInstance(uid);
		}
		
		public StationInstance FindStatusStorage(string name)
		{
			if (_statusStations.ContainsKey(name))
			{
				var uid = _statusStations[name];

				return FindInstance(uid);
			}

			return null;
		}

        private void OnPause(bool isPause)
        {
	        _isPause = isPause;
        }

        public void Replace(UIStationComponent component)
        {
	        // Both lookups use First and throw when no instance or marker matches. The marker is
	        // matched by the station name plus instance Uid that was given to the marker when it
	        // was built.
	        StationInstance station = this._instances.First(s => s.Uid == component.Uid);
	        Marker marker = this._stationMarkers[station.Name].First(m => m.Uid == station.Name + station.Uid);
	        marker.Position = component.transform.position + UnityEngine.Vector3.up;
        }
    }
}
