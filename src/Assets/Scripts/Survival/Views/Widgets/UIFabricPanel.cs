/*
 * Runs the station output panel. It shows the current station's output storage, lets the player
 * collect that output into the inventory, and offers a video that boosts the output. Attach must
 * come before Listen, because Attach fetches the station instance that Listen, Step and both
 * filters read. Listen installs put and click filters on the shared SelectionManager and registers
 * the output storage there, and Unlisten removes each of these again. While the panel is visible,
 * Step runs about once a second to advance the station from wall-clock time and redraw the storage
 * and buttons.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Acme.Utils;
using Adrvertise;
using Advertising.Enums;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using DG.Tweening;
using LoadLevelManager.Signals;
using Observer;
using Observer.Models;
using Plugins.Extensions.Acme.Utils;
using Save.Models;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets;
using Survival.Widgets.Enums;
using Survival.Widgets.UI.Button;
using TMPro;
using Things.Models;
using UnityEngine;
using Event = Acme.Analytics.Models.Event;
using Random = UnityEngine.Random;
using UnityEngine.UI;

namespace Survival.Windows.Panels
{
    public class FabricManager : IBackpack, IStepable
    {
        private readonly UIFabricPanel _view;
        private readonly SelectionManager _selection;
        private readonly AdvertiseShow _advertise;
        private readonly StationManager _stations;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsManager _analytics;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;
        private readonly TestAdvSwitch _advSwitch;

        private int _clicked;
        private bool _isAdvEnable;
        /// <summary>
        /// Station being shown, taken from StationManager.Current on Attach.
        /// </summary>
        private StationInstance _instance;
        private long _seconds;
        private float _lastTime;
        /// <summary>
        /// Last output state pushed to the view, so the collect button is only toggled when the
        /// state changes.
        /// </summary>
        private StationInstance.StoragesStateEnum _outputStorageState;

        public FabricManager(
            UIFabricPanel view,
            SelectionManager selection,
            AdvertiseShow advertise,
            StationManager stations,
            LocalizationManager localization,
            AnalyticsManager analytics,
            StackContainer container,
            UIDragItem dragItem,
            TestAdvSwitch advSwitch
        )
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;
            _localization = localization;
            _analytics = analytics;
            _container = container;
            _dragItem = dragItem;
            _advSwitch = advSwitch;
        }

        #region IPassage

        public string Uid => "Fabric";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stations.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // The filters are installed before the storage is registered and before the first
            // Refresh.
            _selection.PutFilter(PutFilter);
            _selection.Filter(FilterClick);

            _selection.Listen(Refresh);
            _selection.Register(
                _instance.StorageOutput
            );

            var title = _localization.Get("Station.Fabric", _instance.Name);
            _view.Listen(title, OnCollect, OnVideo, _dragItem);
            _view.ContainerListen(OnClick, OnClick, _instance.StorageOutput);
            _view.OpenCraftWindow(_instance.Manufacture.Recipe);

            _selection.Refresh();

            _advSwitch.Listen(AdvSwitch);
        }

        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _selection.Unregister(
                _instance.StorageOutput
            );
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);

            _view.ContainerUnlisten(
                _instance.StorageOutput
            );
            _view.Unlisten();


            _advSwitch.Unlisten(AdvSwitch);
        }

        private void AdvSwitch(bool isAdvEnable)
        {
            _isAdvEnable = isAdvEnable;
        }

        #endregion

        /// <summary>
        /// Restricts only puts into this station's output storage: slot 0 must already hold the
        /// same thing and the total must fit one stack. For example, 45 held plus 10 put with a
        /// stack of 50 is refused, an empty slot 0 refuses every put, and puts into other storages
        /// pass.
        /// </summary>
        private bool PutFilter(Cell cell, int index, CellContainer storage)
        {
            if (_instance != null && _instance.StorageOutput != null &&
                storage != null && storage.Storage == _instance.StorageOutput && cell.Thing != null)
            {
                var item = storage.Storage.Cells[0];

                if (item.Thing == null)
                {
                    return false;
                }

                if (item.Thing.Uid.Uid != cell.Thing.Uid.Uid)
                {
                    return false;
                }

                if (item.Quantity + cell.Quantity > cell.Thing.StackSize)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false for a non-empty cell of this station's output storage and true for
        /// everything else.
        /// </summary>
        private bool FilterClick(Cell cell, int index, CellContainer storage)
        {
            if (_instance != null && _instance.StorageOutput != null && storage != null &&
                storage.Storage == _instance.StorageOutput && cell != null && cell.Thing != null)
            {
                return false;
            }

            return true;
        }

        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        private void OnCollect()
        {
            // Each cell moves whole or not at all, so a cell the inventory has no room for stays
            // in the output.
            foreach (var item in _instance.StorageOutput.Cells)
            {
                if (item.Thing == null)
                {
                    continue;
                }

                if (!_container.IsEnoughSpace(item.Thing.Uid, item.Quantity))
                {
                    continue;
                }

                _container.Put(item.Thing.Uid, item.Quantity);
                item.Reset();
            }

            _selection.Refresh();

            // Fires the output storage once, after all cells have been moved.
            _instance.StorageOutput.Fire();
        }

        private void Refresh()
        {
            _view.Refresh(_instance.StorageOutput);

            // Compares against the cached state so the view call happens only on a change.
            var outputStorageState = _instance.IsEmptyStorages(_instance.StorageOutput);
            if (_outputStorageState != outputStorageState)
            {
                _view.SetActiveCollect(outputStorageState == StationInstance.StoragesStateEnum.FilledOut);
                _outputStorageState = outputStorageState;
            }
        }

        private void OnVideo()
        {
            // LobsterTrap uses its own video placement; every other station uses the craft one.
            _advertise.ShowVideo(_instance.Name == "LobsterTrap" ? "doublenet" : "craft",
                advertiseResult => OnComplete(advertiseResult));
        }

        private void OnComplete(Result advertiseResult)
        {
            if (advertiseResult == Result.Finished)
            {
                foreach (var item in _instance.StorageOutput.Cells)
                {
                    if (item.Thing == null)
                    {
                        continue;
                    }
                
                    // Doubles each stack, capped at the stack size: 10 of a 50 stack gets 10 more,
                    // while 30 would reach 60 and so gets 20, filling it to 50.
                    var amount = item.Quantity*2;
                    if (amount > item.Thing.StackSize)
                    {
                        amount = item.Thing.StackSize - item.Quantity;
                    }
                    else
                    {
                        amount = item.Quantity;
                    }

                    // A full stack gets zero and is skipped.
                    if (amount > 0)
                    {
                        item.Add(amount);
                    }
                }

                _analytics.Event("station.boost", new Dictionary<string, object> {{"name", _instance.Name}});
            }
        }

        #region IStepable

        public bool IsPaused { get; private set; }

        public void Step()
        {
            // Throttled to once per second of real time, and only while the panel is visible.
            if (_view.gameObject.activeInHierarchy &&
                Time.realtimeSinceStartup - _lastTime > 1)
            {
                // The speed-up button needs something in slot 0 and a loaded video.
                _view.ShowButtonSpeedUp(!_instance.StorageOutput.Cells[0].IsEmpty() && _advertise.IsVideoReady(),
                    _advertise.NoInternet());
                // Whole seconds since the last update; given the check above, this is at least 1.
                var delta = (int) (Time.realtimeSinceStartup - _lastTime);
                if (delta > 0)
                {
                    // Station time is measured in whole seconds of UTC file time, and this value
                    // is what the station's Refresh receives.
                    _seconds = DateTime.UtcNow.ToFileTimeUtc() / TimeSpan.TicksPerSecond;
                    _stations.Current.Refresh(_seconds);
                    _lastTime = Time.realtimeSinceStartup;
                }

                Refresh();
            }
        }

        #endregion
    }
}
