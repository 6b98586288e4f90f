/*
 * Runs the collector station's output panel. Attach captures the current station instance, and the
 * other members reach the station's storages through _instance, so Attach has to come before
 * Listen. Listen wires the selection manager with filters on the output storage and restores the
 * opened state of slots 0 and 1 from the station's Data. Rewarded videos either open a slot or
 * double the quantities in the output cells, and collecting moves whole stacks into the player
 * container. Step, at most about once per second while the view is active, updates the video
 * buttons, advances the station with the current UTC time in seconds and refreshes the view.
 */
using System;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Survival.Windows.Panels
{
    public class CollectorManager : IBackpack, IStepable, IPanel
    {
        private readonly UICollectorPanel _view;
        private readonly SelectionManager _selection;
        private readonly AdvertiseShow _advertise;
        private readonly StationManager _stations;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsManager _analytics;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;

        /// <summary>
        /// Index of the slot whose unlock video is playing. It is read back when the video
        /// completes.
        /// </summary>
        private int _clicked;
        private StationInstance _instance;
        /// <summary>
        /// Current UTC time in whole seconds on the file-time scale, as last passed to the
        /// station's Refresh.
        /// </summary>
        private long _seconds;
        private float _lastTime;
        /// <summary>
        /// Last output storage state seen by Refresh. It starts at the enum's default value, and
        /// the collect button is toggled only when the state changes.
        /// </summary>
        private StationInstance.StoragesStateEnum _outputStorageState;

        public CollectorManager(UICollectorPanel view, SelectionManager selection, AdvertiseShow advertise,
            StationManager stations, LocalizationManager localization, AnalyticsManager analytics,
            StackContainer container, UIDragItem dragItem)
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;
            _localization = localization;
            _analytics = analytics;
            _container = container;
            _dragItem = dragItem;
        }

        public string Uid
        {
            get { return "Collector"; }
        }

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
            _selection.PutFilter(PutFilter);
            _selection.Filter(FilterClick);
            _selection.Listen(Refresh);
            _selection.Register(_instance.StorageOutput);
            // The title is localized under the key Station.Collector, using the station name.
            string title = _localization.Get("Station." + Uid, _instance.Name);
            _view.Listen(title, OnCollect, OnVideo, OnOpenCell, _dragItem);
            // The two OnClick overloads are picked by delegate type. One forwards the storage
            // given by the view; the other always targets the station's input storage.
            _view.ContainerListen(OnClick, OnClick, _instance.StorageOutput);
            _view.OpenCraftWindow(_instance.Manufacture.Recipe);
            _selection.Refresh();
            _container.Listen(Refresh);
            // Slots 0 and 1 keep their state in the station Data as Cell0 and Cell1. An entry with
            // value 1 makes the view deactivate that slot with true, while a missing entry or any
            // other value leaves the slot as the view has it.
            for (int i = 0; i < 2; i++)
            {
                LongEntry le = _instance.Data.FirstOrDefault(f => f.Key == ("Cell" + i));
                if (le != null && le.Value == 1L)
                {
                    _view.Deactivate(i, true);
                }
            }
        }

        public void Unlisten()
        {
            // Undoes each subscription made in Listen. _instance must still be the instance
            // captured in Attach, so that the same output storage is unregistered.
            _selection.Unlisten(Refresh);
            _container.Unlisten(Refresh);
            _selection.Unregister(_instance.StorageOutput);
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
        }

        private bool PutFilter(Cell cell, int index, CellContainer storage)
        {
            // Only moves onto an occupied cell of this station's output storage are restricted;
            // every other case is allowed.
            if (_instance != null && _instance.StorageOutput != null && storage != null && storage.Storage == _instance.StorageOutput &&
                cell != null && cell.Thing != null)
            {
                Cell selected = storage.Storage.Selected;
                // The selected item must be the same thing as the target cell's, compared by Uid;
                // with no selection the move is refused.
                if (selected == null || selected.Thing == null || selected.Thing.Uid.Uid != cell.Thing.Uid.Uid)
                {
                    return false;
                }

                if (cell.Thing == null)
                {
                    return true;
                }

                // The merged stack must fit. With StackSize 20, 15 in the cell plus 8 selected
                // makes 23 and is refused, while 15 plus 5 is allowed.
                if (cell.Quantity + selected.Quantity > selected.Thing.StackSize)
                {
                    return false;
                }
            }

            return true;
        }
        
        private bool FilterClick(Cell cell, int index, CellContainer storage)
        {
            // Clicks on occupied output cells are blocked; empty output cells and cells of other
            // storages stay clickable.
            if (_instance != null && _instance.StorageOutput != null && storage != null && storage.Storage == _instance.StorageOutput &&
                cell != null && cell.Thing != null)
            {
                return false;
            }

            return true;
        }

        private void OnOpenCell(int index)
        {
            _clicked = index;
            _advertise.ShowVideo("cell", OnCompletOpenCell);
        }

        private void OnCompletOpenCell(Advertising.Enums.Result advertiseResult)
        {
            // Only a fully watched video opens the slot; any other result changes nothing.
            if (advertiseResult != Advertising.Enums.Result.FINISHED)
            {
                return;
            }

            string id = "Cell" + _clicked;
            // First throws InvalidOperationException when the Data has no entry for this slot.
            _instance.Data.First(x => x.Key == id).Value = 1;
            _view.Deactivate(_clicked, false);
            _view.Refresh(_instance.StorageOutput);
            var analyticsData = new System.Collections.Generic.Dictionary<string, object>
            {
                {"containerindex", _clicked.ToString()}
            };
            _analytics.Event("station.container.open", analyticsData);
        }
        
        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }
        
        private void OnCollect()
        {
            // Cells 0 and 1 are always collected. A cell from index 2 on is collected only when
            // the Data entry at the same position is non-zero.
            for (int i = 0; i < _instance.StorageOutput.Cells.Length; i++)
            {
                if (i > 1)
                {
                    LongEntry l = _instance.Data[i];
                    if (l.Value == 0)
                    {
                        continue;
                    }
                }

                Cell cell = _instance.StorageOutput.Cells[i];
                if (cell.Thing == null)
                {
                    continue;
                }

                // A stack is moved whole or not at all: if the container cannot take the full
                // quantity, the cell keeps it.
                if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
                {
                    continue;
                }

                _container.Put(cell.Thing.Uid, cell.Quantity);
                cell.Reset();
            }
            
            // Selection and output storage listeners are notified once, after the loop, rather
            // than once per cell.
            _selection.Refresh();
            _instance.StorageOutput.Fire();
        }

        private void OnClick(int index)
        {
            _selection.OnClick(index, _instance.StorageInput);
        }
        
        private void Refresh()
        {
            _view.Refresh(_instance.StorageOutput);
            var storagesState = _instance.IsEmptyStorages(_instance.StorageOutput);
            if (_outputStorageState != storagesState)
            {
                // The collect button is active only when the output state is FilledOut.
                _view.SetActiveCollect(storagesState == StationInstance.StoragesStateEnum.FilledOut);
                _outputStorageState = storagesState;
            }
        }

        private void OnVideo()
        {
            _advertise.ShowVideo("doublenet", OnCompleteDouble);
        }

        private void OnCompleteDouble(Advertising.Enums.Result advertiseResult)
        {
            if (advertiseResult == Advertising.Enums.Result.FINISHED)
            {
                foreach (Cell cell in _instance.StorageOutput.Cells)
                {
                    if (cell.Thing == null)
                    {
                        continue;
                    }

                    // Doubles each stack up to its StackSize. With StackSize 20, a stack of 8
                    // becomes 16, a stack of 15 becomes 20 by adding 5, and a full stack of 20
                    // gets nothing.
                    int add = cell.Quantity * 2;
                    if (add > cell.Thing.StackSize)
                    {
                        add = cell.Thing.StackSize - cell.Quantity;
                    }
                    else
                    {
                        add = cell.Quantity;
                    }

                    if (add > 0)
                    {
                        cell.Add(add);
                    }
                }

                var analyticsData = new System.Collections.Generic.Dictionary<string, object>
                {
                    {"name", _instance.Name}
                };
                _analytics.Event(
                    "station.boost",
                    analyticsData
                );
            }
        }

        /// <summary>
        /// Never set in this class, so it stays false; Step does its own visibility check instead.
        /// </summary>
        public bool IsPaused { get; private set; }

        public void Step()
        {
            if (!_view.gameObject.activeInHierarchy)
            {
                return;
            }

            // Runs at most once per second of real time. _lastTime starts at 0 and is moved
            // forward only below.
            if (!(Time.realtimeSinceStartup - _lastTime > 1f))
            {
                return;
            }

            // The speed-up video is offered only when some output cell is below a full stack,
            // something sits in the counted cells, and a video is ready.
            _view.ShowButtonSpeedUp(!IsFullInEachCells() && !IsEmptyBesidesBlocked() && _advertise.IsVideoReady(), _advertise.NoInternet());
            _view.ShowButtonsOpenCells(_advertise.IsVideoReady(), _advertise.NoInternet());

            // More than a second has passed at this point, so the truncated value is at least 1.
            int seconds = (int)(Time.realtimeSinceStartup - _lastTime);
            if (seconds > 0)
            {
                // ToFileTimeUtc counts 100-nanosecond ticks, so dividing by 10,000,000 gives whole
                // seconds on the file-time scale.
                _seconds = DateTime.UtcNow.ToFileTimeUtc() / 10000000L;
                _stations.Current.Refresh(_seconds);
                _lastTime = Time.realtimeSinceStartup;
            }

            Refresh();
        }

        /// <summary>
        /// True when every output cell reports IsEmpty; this also holds for a storage with no
        /// cells.
        /// </summary>
        private bool IsEmpty()
        {
            for (int i = 0; i < _instance.StorageOutput.Cells.Length; i++)
            {
                if (!_instance.StorageOutput.Cells[i].IsEmpty())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Cells 0 and 1 always count. A cell at index 2 or above counts only when the view marks
        /// slot index minus 2 as available; for example, items in cell 3 are ignored when
        /// Available[1] is false.
        /// </summary>
        private bool IsEmptyBesidesBlocked()
        {
            bool[] available = _view.Available;
            for (int i = 0; i < _instance.StorageOutput.Cells.Length; i++)
            {
                if (i < 2)
                {
                    if (!_instance.StorageOutput.Cells[i].IsEmpty())
                    {
                        return false;
                    }
                }
                else
                {
                    if (!_instance.StorageOutput.Cells[i].IsEmpty() && available[i - 2])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Empty cells and cells without a thing are skipped, so an output holding no items counts
        /// as full. One partly filled stack makes the result false.
        /// </summary>
        private bool IsFullInEachCells()
        {
            for (int i = 0; i < _instance.StorageOutput.Cells.Length; i++)
            {
                if (_instance.StorageOutput.Cells[i] != null && _instance.StorageOutput.Cells[i].Thing != null && !_instance.StorageOutput.Cells[i].IsEmpty() && 
                    _instance.StorageOutput.Cells[i].Quantity < _instance.StorageOutput.Cells[i].Thing.StackSize)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
