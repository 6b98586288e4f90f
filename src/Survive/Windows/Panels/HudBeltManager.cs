/*
 * Connects a belt container's storage to its HUD panel and keeps one belt cell selected. The
 * constructor gives the view the storage and subscribes to the swimming, building-reset, hide-belt
 * and level-unload signals, which stay active until the level unloads. Listen and Unlisten add and
 * remove the per-display subscriptions to storage changes and view taps. A tap index goes through
 * OnBelt(int) to Select, which moves the container's selection and fires a construction-place
 * search for Build things. OnBelt(Item) only records a pending item, which the next Listen turns
 * into a cell index and selects.
 */
using System;
using Acme.Gui.Interfaces;
using Containers.Controllers;
using Containers.Models;
using Construct.Model;
using JetBrains.Annotations;
using LoadLevelManager.Signals;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Windows.Panels
{
    public class HudBeltManager: IHud, IPanel
    {
        private readonly UIHudBeltPanel             _view;
        private readonly CellContainer              _belt;
        private readonly HideBeltBar                _onHideBeltBar;
        private readonly Swimming                   _onSwimming;
        private readonly ResetBuilding              _onResetBuilding;
        private readonly FindConstructionPlace      _findConstructionPlace;
        private readonly UnloadLevel                _unloadLevel;
        /// <summary>
        /// Updated by the Swimming signal; while true, Listen subscribes but skips showing the bar,
        /// restoring selection and refreshing.
        /// </summary>
        private          bool                       _isSwim;
        /// <summary>
        /// Index of the cell treated as the current choice; -1 means none, and its default of 0
        /// makes the first Listen select cell 0.
        /// </summary>
        private          int                        _itemSelected;
        private          bool                       _initialized;
        /// <summary>
        /// Item queued by OnBelt(Item); the next non-swimming Listen selects it and clears it.
        /// </summary>
        private          Item _needSelect;
        private          bool _listen;

        public HudBeltManager(UIHudBeltPanel view, CellContainer belt, HideBeltBar onHideBeltBar, Swimming onSwimming, ResetBuilding onResetBuilding, FindConstructionPlace findConstructionPlace, UnloadLevel unloadLevel)
        {
            _view                  = view;
            _belt                  = belt;
            _onHideBeltBar         = onHideBeltBar;
            _onSwimming            = onSwimming;
            _onResetBuilding       = onResetBuilding;
            _findConstructionPlace = findConstructionPlace;
            _unloadLevel = unloadLevel;
            _view.Initialize(_belt.Storage);
            
            // These four subscriptions last until OnUnloadLevel, independent of Listen and
            // Unlisten.
            _onSwimming.Listen(OnSwim);
            _onResetBuilding.Listen(Refresh);
            _onHideBeltBar.Listen(OnHideBeltBar);
            _unloadLevel.Listen(OnUnloadLevel);
        }

        public string Uid => "Belt";

        private void OnUnloadLevel()
        {
            // Removes only the constructor's subscriptions, including this handler; the storage
            // and view subscriptions are handled by Unlisten.
            _onHideBeltBar.Unlisten(OnHideBeltBar);
            _unloadLevel.Unlisten(OnUnloadLevel);
            _onResetBuilding.Unlisten(Refresh);
            _onSwimming.Unlisten(OnSwim);
        }

        private void OnSwim(bool cond)
        {
            _isSwim = cond;
        }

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
            // Repeated calls are ignored, so storage and view callbacks are never registered
            // twice.
            if (_listen) return;
            _listen = true;
            _belt.Storage.Listen(Refresh);
            _view.Listen(OnBelt);
            if (_isSwim) return;
            _view.OnHideBeltBar(false);
            // A pending item wins over the stored index; if it is no longer on the belt,
            // ItemIndexOf gives -1, and OnBelt(-1) sets _itemSelected to -1 and clears the
            // selection.
            if (_needSelect == null)
            {
                OnBelt(_itemSelected);
            }
            else
            {
                OnBelt(ItemIndexOf(_needSelect));
                _needSelect = null;
            }
            
            Refresh();
        }

        public void Unlisten()
        {
            if (!_listen) return;
            _listen = false;
            _belt.Storage.Unlisten(Refresh);
            _view.Unlisten();
        }

        /// <summary>
        /// True unsubscribes before hiding; false runs Listen, which already shows the bar when not
        /// swimming, so the view receives false twice in that case.
        /// </summary>
        private void OnHideBeltBar(bool obj)
        {
            if (obj)
            {
                Unlisten();
            }
            else
            {
                Listen();
            }

            _view.OnHideBeltBar(obj);
        }
        
        private void Refresh()
        {
            _view.Refresh();
        }

        /// <summary>
        /// A -1 index, or a tap on an occupied cell, becomes the new choice. On an empty cell: with
        /// nothing chosen it is selected without updating _itemSelected; if the chosen cell holds a
        /// non-Build thing the tap is ignored; if it holds a Build thing, the empty cell is
        /// selected but _itemSelected keeps pointing at the Build cell, e.g. chosen 2 (Build), tap
        /// 4 → Select(4), _itemSelected stays 2; if the chosen cell is empty, the first occupied
        /// cell takes over.
        /// </summary>
        private void OnBelt(int index)
        {
            if (index != -1 && _belt.Storage.Cells[index].Thing == null)
            {
                if (_itemSelected == -1)
                {
                    Select(index);
                }
                else
                {
                    Cell v = _belt.Storage.Cells[_itemSelected];
                    if (v.Thing != null)
                    {
                        if (v.Thing.Kind != ThingClass.Build)
                        {
                            Debug.Log("[HudBeltManager] OnBelt");
                            return;
                        }

                        Select(index);
                    }
                    else
                    {
                        // If every cell is empty, neither the selection nor _itemSelected changes.
                        var i = 0;
                        foreach (var cell in _belt.Storage.Cells)
                        {
                            if (cell.Thing != null)
                            {
                                _itemSelected = i;
                                Select(i);
                                break;
                            }

                            i++;
                        }
                    }
                }
            }
            else
            {
                _itemSelected = index;
                Select(index);
            }
        }

        private void Select(int index)
        {
            // Deselects first so only one cell is marked; -1 leaves nothing selected.
            _belt.Deselect();
            _belt.Select(index);
            if (index == -1) return;
            var item = _belt.Storage.Cells[index].Thing;
            // Only Build things start the placement search, which receives the thing's uid string.
            if (item != null && item.Kind == ThingClass.Build)
            {
                _findConstructionPlace.Fire(item.Uid.Uid);
            }
        }

        public void OnBelt(Item item)
        {
            if (item == null) return;
            // Queues the item only if the belt already holds its uid or still has room; selection
            // waits for the next Listen.
            if (_belt.Contains(item.Uid) || _belt.Full() == false)
            {
                _needSelect = item;
            }
        }

        private int ItemIndexOf(Item item)
        {
            for (var i = 0; i < _belt.Storage.Cells.Length; i++)
            {
                var cell = _belt.Storage.Cells[i];
                // Reference comparison; returns the first matching cell, or -1 if the item is
                // absent.
                if (cell.Thing == item)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
