/*
 * Routes single and grouped item additions into the backpack or belt. Overflow from a full
 * backpack is buffered per uid, and after a 0.05 s delay a NotEnoughSpace popup offers
 * AddBufferedItems (put them into the backpack) or ClearList (discard them). Grouped additions are
 * all-or-nothing. While the popup view is active, single additions are ignored, and
 * AddBufferedItem re-sends the buffer through OnAddItem once the view is closed.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Containers.Models;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class InventoryObserver : ITickable
    {
        public class Transitions
        {
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpace;

            public Transitions(WindowsController window)
            {
                NotEnoughSpace = window.Window<NotEnoughSpacePopupManager, Action[]>();
            }
        }

        private readonly StackContainer _backpack;
        private readonly StackContainer _belt;
        private readonly AddItemMessage _addMessage;
        private readonly Signals.AddItem _addItem;
        private readonly Transitions _transitions;
        private readonly UINotEnoughSpacePopup _view;
        private readonly AddBufferedItem _addBufferedItem;
        private readonly UnloadLevel _unloadLevel;
        private readonly AddItemGroup _addItemGroup;

        /// <summary>
        /// Set by any overflow in OnAddItem; Tick then waits _timerPeriod before opening the popup
        /// once.
        /// </summary>
        private bool _isTimer;
        private float _currentTimer;
        private float _timerPeriod = 0.05f;
        /// <summary>
        /// Overflow units by uid; emptied by ClearList, AddBufferedItems, or OnAddBufferedItems
        /// before it retries them.
        /// </summary>
        private Dictionary<string, int> _bufferedItems = new Dictionary<string, int>();

        public InventoryObserver(
            [Inject(Id = "Backpack")] StackContainer backpack,
            [Inject(Id = "Belt")] StackContainer belt,
            AddItemMessage addMessage,
            Signals.AddItem addItem,
            UINotEnoughSpacePopup view,
            AddBufferedItem addBufferedItem,
            UnloadLevel unloadLevel,
            AddItemGroup addItemGroup,
            Transitions transitions)
        {
            _backpack = backpack;
            _belt = belt;
            _addMessage = addMessage;
            _addItem = addItem;
            _transitions = transitions;
            _view = view;
            _addBufferedItem = addBufferedItem;
            _unloadLevel = unloadLevel;
            _addItemGroup = addItemGroup;
            _addItem.Listen(OnAddItem);
            _addItemGroup.Listen(OnAddItemGroup);
            _unloadLevel.Listen(OnUnloadLevel);
            _addBufferedItem.Listen(OnAddBufferedItems);
        }

        public void Tick()
        {
            if (_isTimer)
            {
                _currentTimer += Time.deltaTime;

                if (_currentTimer >= _timerPeriod)
                {
                    // Gives the popup two callbacks in order: add the buffered items, or discard
                    // them.
                    _transitions.NotEnoughSpace.Fire(new Action[] { AddBufferedItems, ClearList });
                    _currentTimer = 0f;
                    _isTimer = false;
                }
            }
        }

        private void OnAddBufferedItems()
        {
            // Nothing happens while the popup is showing or the buffer is empty.
            if (_bufferedItems.Count == 0 || _view.isActiveAndEnabled)
                return;

            // The buffer is copied and cleared first, because OnAddItem can buffer units again
            // while the loop runs; units that still do not fit restart the timer.
            var dictClone = new Dictionary<string, int>(_bufferedItems);
            ClearList();

            foreach (var item in dictClone)
            {
                OnAddItem(item.Key, item.Value);
            }
        }

        private void OnUnloadLevel()
        {
            _unloadLevel.Unlisten(OnUnloadLevel);
            _addBufferedItem.Unlisten(OnAddBufferedItems);
            _addItemGroup.Unlisten(OnAddItemGroup);
            _addItem.Unlisten(OnAddItem);
        }

        private void AddBufferedItems()
        {
            List<string> listItemsToRemove = new List<string>();
            // Keys are collected and removed after the loop, because removing from the dictionary
            // while enumerating it would throw.
            foreach (var entry in _bufferedItems)
            {
               _backpack.Put(new ThingType(entry.Key), entry.Value);
                listItemsToRemove.Add(entry.Key);
            }

            foreach (var item in listItemsToRemove)
            {
                _bufferedItems.Remove(item);
            }
        }

        private void ClearList()
        {
            _bufferedItems.Clear();
        }

        private void OnAddItemGroup(Cell[] cells, float coef, string containerId, Action onSpaceEnough)
        {
            var isEnough = true;

            var buffer = new List<Cell>();
            StackContainer container;
            // "Belt" picks the belt; any other id, including null, picks the backpack.
            switch (containerId)
            {
                case "Belt":
                    container = _belt;
                    break;
                default:
                    container = _backpack;
                    break;
            }
            // Trial pass: each cell is put so later cells see the space taken, and the pass stops
            // at the first cell that does not fit.
            foreach (var cell in cells)
            {
                if (container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
                {
                    container.Put(cell.Thing.Uid, cell.Quantity);
                    buffer.Add(cell);
                }
                else
                {
                    isEnough = false;
                    break;
                }
            }

            // Removes everything the trial pass put, leaving the container as it was before the
            // call.
            foreach (var item in buffer)
            {
                container.Remove(item.Thing.Uid, item.Quantity);
            }

            // Example: Wood 5 fits but Stone 3 no longer does, so Wood is taken back out, the
            // popup opens with a no-op action, and onSpaceEnough is not called.
            if (!isEnough)
            {
                _transitions.NotEnoughSpace.Fire(new Action[] { () => { } });
                return;
            }

            // Every cell fits, so each one is put again, announced, and the caller is notified.
            foreach (var item in buffer)
            {
                container.Put(item.Thing.Uid, item.Quantity);
                _addMessage.Fire(item.Thing.Uid, item.Quantity);
            }

            onSpaceEnough();
        }

        private void OnAddItem(string uid, int count)
        {
            // While the popup is shown, the call returns without adding or buffering anything.
            if (_view.isActiveAndEnabled) return;
            var thing = new ThingType(uid);

            if (_backpack.IsEnoughSpace(thing, count))
            {
                _backpack.Put(thing, count);
                _addMessage.Fire(thing, count);
            }
            else
            {
                // Fallback when the whole stack does not fit: units are put one at a time.
                // Example: count 5 with room for 2 fires two messages of 1 and buffers 3 units.
                for (int i = count; i > 0; i--)
                {
                    if (_backpack.Put(thing, 1))
                    {
                        _addMessage.Fire(thing, 1);
                    }
                    else
                    {
                        _isTimer = true;

                        if (_bufferedItems.ContainsKey(uid))
                        {
                            _bufferedItems[uid]++;
                        }
                        else
                        {
                            _bufferedItems.Add(uid, 1);
                            // The delay restarts only when a uid is first buffered; more units of
                            // a uid already buffered do not postpone the popup.
                            _currentTimer = 0;
                        }
                    }
                }
            }
        }
    }
}
