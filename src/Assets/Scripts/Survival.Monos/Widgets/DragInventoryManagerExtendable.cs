/*
 * Runs the extendable backpack. It binds the backpack storage to its panel view, forwards clicks
 * and drags to the selection manager, makes cells blink when hunger or thirst is low, and sells
 * extra cells for coins. The size and price of the next step come from ExtendableBackpackSettings
 * under the key Backpack. A purchase charges coins through the dublon signals and then resizes the
 * backpack through the containers factory. Listen and Unlisten pair up the subscriptions for each
 * opening, while the InventoryNext and UnloadLevel subscriptions made in the constructor last
 * until the level unloads. _statusUid holds the status that is currently blinking, and is empty
 * when none is.
 */
using System;
using Other;
using Zenject;
using Acme.Gui.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using UnityEngine;
using Containers;
using Containers.Models;
using Containers.Controllers;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using System.Numerics;
using Survival.Components.Tags;
using Dublons.Signals;
using Quests;
using Survival.Drag;
using Vector3 = UnityEngine.Vector3;


namespace Survival.Widgets
{
    public class DragInventoryManagerExtendable : IBackpack, IPanel
    {
        /// <summary>
        /// Holds the signal that opens the NotEnoughSpace popup with an array of actions.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpace;

            public Transitions(WindowsController window)
            {
                NotEnoughSpace = window.Window<NotEnoughSpacePopupManager, Action[]>();
            }
        }
        
        private readonly UIInventoryPanelExtendable _view;
        private readonly IStorage _inventory;
        private readonly SelectionManager _selection;
        private readonly UIDragItem _dragItem;
        private readonly LowStatusSignal _lowStatus;
        private readonly Consume _onConsume;
        private readonly ExtendableBackpackSettings _settings;
        private readonly ContainersFactory _containersFactory;
        private readonly Transitions _transitions;
        private readonly InventoryNext _inventoryNext;
        private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;
        private readonly DublonSignals _dublonSignals;
        private readonly TutorialManager _tutorialManager;
        
        private string _statusUid;
        
        
        /// <summary>
        /// Cell count and coin price of the next level that can be bought. RefreshNext sets both,
        /// and the constructor also sets _nextSize.
        /// </summary>
        private int _nextSize;
        private int _nextCost;
        

        public DragInventoryManagerExtendable(
            UIInventoryPanelExtendable view,
            [Inject(Id = "backpack")] IStorage inventory,
            SelectionManager selection,
            UIDragItem dragItem,
            LowStatusSignal lowStatus,
            Consume onConsume,
            ContainersFactory containersFactory,
            Transitions transitions,
            InventoryNext inventoryNext,
            LoadLevelManager.Signals.UnloadLevel unloadLevel,
            DublonSignals dublonSignals,
            TutorialManager tutorialManager,
            ExtendableBackpackSettings setting
            )
        {
            _view = view;
            _inventory = inventory;
            _selection = selection;
            _dragItem = dragItem;
            _lowStatus = lowStatus;
            _onConsume = onConsume;
            _settings = setting;
            _containersFactory = containersFactory;
            _transitions = transitions;
            _inventoryNext = inventoryNext;
            _unloadLevel = unloadLevel;
            _dublonSignals = dublonSignals;
            _tutorialManager = tutorialManager;

            // Sets _nextSize up front so that Next can resize before RefreshNext has run; it is 0
            // when the backpack already has as many cells as the largest level or more.
            _nextSize = _settings.NextSize("Backpack", _inventory.Cells.Length);
            
            _view.SetInventory(_inventory);
            _statusUid = string.Empty;

            // These two subscriptions outlive Unlisten and are dropped only by OnUnloadLevel.
            _inventoryNext.Listen(NextWithRefresh);
            _unloadLevel.Listen(OnUnloadLevel);
        }

        public string Uid { get { return "DragInventoryExtendable"; } }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        private void OnUnloadLevel()
        {
            _inventoryNext.Unlisten(NextWithRefresh);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }
        
        /// <summary>
        /// Does nothing when no status is blinking; otherwise it clears the blink on every cell and
        /// forgets the status.
        /// </summary>
        public void ResetBlink()
        { 
            if (_statusUid == string.Empty)
                return;
        
            for (var i = 0; i < _inventory.Cells.Length; i++)
                _view.SetBlink(false, i);

            _statusUid = string.Empty;
        }

        /// <summary>
        /// Each occupied cell becomes available only if its thing equals one entry of things, and
        /// empty cells keep their current flag. For example, if things holds only the item in cell
        /// 2, cell 2 becomes available and every other occupied cell becomes unavailable.
        /// </summary>
        public void SetAvailableItems(Item[] things)
        {
            for (var i = 0; i < _inventory.Cells.Length; i++)
            {
                if (_inventory.Cells[i].Thing == null)
                    continue;

                var look = false;
                for (var j = 0; j < things.Length; j++)
                {
                    if (_inventory.Cells[i].Thing != things[j])
                        continue;

                    look = true;
                    break;
                }

                _inventory.Cells[i].SetAvailable(look);
            }
        
            Refresh();
        }

        public void ResetAvailable()
        {
            for (var i = 0; i < _inventory.Cells.Length; i++)
                _inventory.Cells[i].SetAvailable(true);
        }
        /// <summary>
        /// An empty uid is ignored. Hunger makes only food cells with a positive hunger value blink
        /// and clears all the others, and Thirst does the same for water cells with a positive
        /// thirst value. Any other uid is stored but changes no cell.
        /// </summary>
        private void Blink(bool cond, string statusUid)
        {
            if (statusUid == string.Empty)
                return;

            _statusUid = statusUid;
            if (_statusUid == "Hunger")
            {
                for (var i = 0; i < _inventory.Cells.Length; i++)
                {
                    if (_inventory.Cells[i].Thing != null && _inventory.Cells[i].Thing.Kind == Things.Enums.ThingClass.Food && _inventory.Cells[i].Thing.OnConsume.Hunger > 0)
                        _view.SetBlink(true, i);
                    else
                        _view.SetBlink(false, i);
                }
            }
        
            if (_statusUid == "Thirst")
            {
                for (var i = 0; i < _inventory.Cells.Length; i++)
                {
                    if (_inventory.Cells[i].Thing != null && _inventory.Cells[i].Thing.Kind == Things.Enums.ThingClass.Water && _inventory.Cells[i].Thing.OnConsume.Thirst > 0)
                        _view.SetBlink(true, i);
                    else
                        _view.SetBlink(false, i);
                }
            }
        }

        public void Detach()
        {
            _view.Detach();
        }

        /// <summary>
        /// Rebinds the storage and subscribes everything for this opening; RefreshNext sets the buy
        /// button and its price before the first redraw.
        /// </summary>
        public void Listen()
        {
            _view.SetInventory(_inventory);
            _selection.Register(_inventory);
            _selection.Listen(Refresh);
        
            _view.Listen(OnInventoryClick, OnInventoryDrag, OnBuy, _dragItem);
            _selection.Deselect();
            _lowStatus.Listen(Blink);
            _onConsume.Listen(OnConsume);
            _inventory.Listen(OnResize);

            RefreshNext();
            Refresh();
        }

        /// <summary>
        /// Mirrors Listen, deselecting first so that no selection outlives the subscriptions.
        /// </summary>
        public void Unlisten()
        {
            _selection.Deselect();
            _selection.Unlisten(Refresh);
            _selection.Unregister(_inventory);
        
            _view.Unlisten();
            _lowStatus.Unlisten(Blink);
            _onConsume.Unlisten(OnConsume);
            _inventory.Unlisten(OnResize);
        }

        /// <summary>
        /// At or above the largest configured size the buy button is hidden and no price is looked
        /// up, which also keeps Next from throwing when no larger level exists.
        /// </summary>
        private void RefreshNext()
        {
            if (_inventory.Cells.Length >= _settings.MaxSize("Backpack"))
            {
                _view.SetButtonVisible(false);
                return;
            }
            
            _view.SetButtonVisible(true);
            
            // For example, levels sized 10, 15 and 20 with a 10-cell backpack give size 15 and
            // that level's cost.
            _settings.Next("Backpack", _inventory.Cells.Length, out _nextSize, out _nextCost);
            
            _view.Refresh(_nextCost, _inventory);
        }

        /// <summary>
        /// On the tutorial island the coins are subtracted at once, with NextWithRefresh passed as
        /// the follow-up. Everywhere else a delayed subtract is fired, with OnEnoughDublons and
        /// Refresh as its callbacks.
        /// </summary>
        private void OnBuy()
        {
            if (_tutorialManager.IsTutorialIIsland())
            {
                _dublonSignals.DublonSubtract.Fire(_nextCost, NextWithRefresh, null, "backpack_extension");
                return;
            }

            _dublonSignals.DublonDelayedSubtract.Fire(_nextCost, OnEnoughDublons, Refresh, "backpack_extension");
        }

        /// <summary>
        /// Opens the popup with onNext as its only action.
        /// </summary>
        private void OnEnoughDublons(Action onNext)
        {
            _transitions.NotEnoughSpace.Fire(new[] { onNext });   
        }

        /// <summary>
        /// Resizes to the size computed by the last RefreshNext or by the constructor, then rebinds
        /// the view to the resized storage.
        /// </summary>
        private void Next()
        {
            _containersFactory.ResizeBackpack(_nextSize);
            _view.SetInventory(_inventory);
        }
        
        private void NextWithRefresh()
        {
            Next();
            RefreshNext();
            Refresh();
        }

        /// <summary>
        /// Rebuilds the view only when the storage has more cells than the display, registering the
        /// callbacks again so the new cells receive them; the same or a smaller size leaves the
        /// view as it is.
        /// </summary>
        private void OnResize()
        {
            if (_view.Length >= _inventory.Length) return;
            _view.SetInventory(_inventory);
            _view.Listen(OnInventoryClick, OnInventoryDrag, OnBuy, _dragItem);
            RefreshNext();
            Refresh();
        }

        private void OnConsume(Item item)
        {
            ResetBlink();
        }
        
        private void OnInventoryClick(int index, IStorage storage)
        { 
            _selection.OnClick(index, storage);
        }

        /// <summary>
        /// After a drag moves items, applies the active status blink again so that the highlight
        /// follows the moved items.
        /// </summary>
        private void OnInventoryDrag(int index, IStorage storage)
        { 
            _selection.OnDrag(index, storage);
            if (_statusUid != string.Empty)
                Blink(true, _statusUid);
        }

        public void Refresh()
        {
            _view.Refresh();
        }

    }
}
