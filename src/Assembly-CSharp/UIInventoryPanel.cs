/*
 * Shows a backpack grid and a belt grid, each bound to an IStorage, along with use, split and
 * remove buttons, a coin counter and an inventory-full label. SetInventory and SetBelt supply the
 * storages. Awake then reads their cells to attach two interactable components to every grid cell
 * and fires the interface tree update, so both storages must be set before Awake runs. Each
 * component is named after the item in its cell, or after the cell index when the cell is empty.
 * Listen sends clicks, drags and button presses to the caller's callbacks until Unlisten is
 * called. The Set* highlight methods and Deselect change only how the buttons look.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Containers;
using Containers.Models;
using DG.Tweening;
using InteractableInterface;
using InteractableInterface.Signals;
using Other;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Vector3 = System.Numerics.Vector3;
using InteractableInterface.StandartView;


namespace Survival.Views.Panels
{
    public class UIInventoryPanel : AbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _inventory;
        [SerializeField] private UIDragContainerDisplay _belt;
        [SerializeField] private Text _dublon;
        [SerializeField] private Widgets.UI.Button.UISimpleButton _use;
        [SerializeField] private Widgets.UI.Button.UISimpleButton _split;
        [SerializeField] private Widgets.UI.Button.UISimpleButton _remove;
        [SerializeField] private UIElementHighlight _useButton;
        [SerializeField] private UIElementHighlight _splitButton;
        [SerializeField] private UIElementHighlight _removeButton;
        [SerializeField] private Text _inventoryFull;
        
        [Inject] private InteractableSelecterInventory _selecterInventory;
        [Inject] private UpdateInterfaceTree _interfaceTree;
        [Inject] private DiContainer _di;
        
        private IStorage _inventoryStorage;
        private IStorage _beltStorage;
        
        /// <summary>
        /// These are parallel lists indexed by backpack cell: entry i of _interactableList and of
        /// _inventorySimple belongs to _inventory.Cells[i], and _beltSimple does the same for belt
        /// cells.
        /// </summary>
        List<InteractableComponentInventory> _interactableList = new ();
        List<InteractableComponent> _inventorySimple = new ();
        List<InteractableComponent> _beltSimple = new ();

        private void Awake()
        {
            // Reparenting with worldPositionStays false keeps the selecter's local layout, and
            // making it the last sibling draws it above the cells.
            _selecterInventory.transform.SetParent(transform, false);
            _selecterInventory.transform.SetAsLastSibling();
            
            InitializeInteractableInventory();
            InitializeInteractableBelt();
            
            // Fired after both loops so that the update covers every component just added.
            _interfaceTree.Fire();
        }
        
        /// <summary>
        /// index is a backpack cell index; belt cells cannot be made to blink through this method.
        /// </summary>
        public void SetBlink(bool cond, int index)
        {
            _inventory.Cells[index].SetBlink(cond);
        }
        
        private void InitializeInteractableInventory()
        {
            var count = _inventory.Cells.Count;
            
            for (int i = 0; i < count; i++)
            {
                var cellInventory = _inventory.Cells[i];
                
                var interactable = cellInventory.gameObject.AddComponent<InteractableComponentInventory>();

                // Reads the storage cell with the same index as the display cell, so the storage
                // must hold at least as many cells as the display.
                var item = _inventoryStorage.Cells[i];
                
                // Builds the path name from the item uid behind a ToBelt prefix; an empty cell 3
                // gives "ToBelt3".
                var pathName = item.Thing != null ? "ToBelt" + item.Thing.Uid.Uid : "ToBelt" + i;
                
                // Every backpack cell targets the transform of the second belt cell, so _belt must
                // have at least two cells.
                interactable.Set(pathName, _belt.Cells[1].transform);
                
                // When a drag from this cell ends over any belt cell, the interactable is clicked
                // and then deselected so that it does not stay selected; a drop anywhere else does
                // nothing here.
                cellInventory.ListenEndDrag(interactable.OnStart, (gameObject) => {
                    var ok = _belt.Cells.Any(f => f.gameObject == gameObject);
                    if (ok)
                    {
                        interactable.OnClick();
                        interactable.Deselect();
                        interactable.IsSelected = false;
                    }
                });

                // Components created with AddComponent do not get their [Inject] fields filled, so
                // each one is injected through the container explicitly.
                _di.Inject(interactable);
                _interactableList.Add(interactable);
                
                var simpleInteractable = cellInventory.gameObject.AddComponent<InteractableComponent>();
                
                // The plain component takes the bare uid or index, without the ToBelt prefix.
                pathName = item.Thing != null ? item.Thing.Uid.Uid : i.ToString();
                simpleInteractable.SetComponentUid(pathName);
                _di.Inject(simpleInteractable);
                _inventorySimple.Add(simpleInteractable);
            }
        }
        
        /// <summary>
        /// Gives belt cells the same two components, but only the plain ones are kept in a list.
        /// </summary>
        private void InitializeInteractableBelt()
        {
            var count = _belt.Cells.Count;
            for (int i = 0; i < count; i++)
            {
                var cellBelt = _belt.Cells[i];
                
                var interactable = cellBelt.gameObject.AddComponent<InteractableComponentInventory>();
                
                // Belt interactables are named inventory0, inventory1 and so on by index only,
                // whatever item the cell holds.
                interactable.Set($"inventory{i}", _belt.Cells[1].transform);
                
                _di.Inject(interactable);

                var simpleInteractable = cellBelt.gameObject.AddComponent<InteractableComponent>();

                var item = _beltStorage.Cells[i];
                
                var pathName = item.Thing != null ? item.Thing.Uid.Uid : i.ToString();
                
                simpleInteractable.SetComponentUid(pathName);
                _di.Inject(simpleInteractable);
                _beltSimple.Add(simpleInteractable);
            }
        }
        
        /// <summary>
        /// Keeps the storage for cell naming and hands it to the grid display.
        /// </summary>
        public void SetInventory(IStorage storage)
        {
            _inventoryStorage = storage;
            _inventory.Initialize(storage);
        }

        public void SetBelt(IStorage storage)
        {
            _beltStorage = storage;
            _belt.Initialize(storage);
        }

        /// <summary>
        /// Each callback receives the cell index and the storage that cell belongs to; both grids
        /// share the same dragItem.
        /// </summary>
        public void Listen(
            Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag,
            Action<int, IStorage> onBelt, Action<int, IStorage> onBeltDrag,
            Action onUse, Action onSplit, Action onRemove, UIDragItem dragItem
        )
        {
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);
            _belt.Listen(onBelt, onBeltDrag, dragItem);
            _use.Listen(onUse);
            _split.Listen(onSplit);
            _remove.Listen(onRemove);
        }

        public override void Unlisten()
        {
            _inventory.Unlisten();
            _belt.Unlisten();
            _use.Unlisten();
            _split.Unlisten();
            _remove.Unlisten();
        }

        public void SetDublon(int count)
        {
            _dublon.text = count.ToString();
        }

        /// <summary>
        /// Redraws the grids only; the interactable names are not recomputed here.
        /// </summary>
        public void Refresh()
        {
            _belt.Refresh();
            _inventory.Refresh();
        }

        /// <summary>
        /// Renames every interactable after the current cell contents, using the same ToBelt prefix
        /// that Awake uses for backpack cells, then fires the tree update.
        /// </summary>
        private void RefreshInteractable()
        {
            int count = _interactableList.Count;
            
            for (int i = 0; i < count; i++)
            {
                var item = _inventoryStorage.Cells[i];
                var pathName = item.Thing != null ? item.Thing.Uid.Uid : i.ToString();
                
                _interactableList[i].Set("ToBelt" + pathName, _belt.Cells[1].transform);
                _inventorySimple[i].SetComponentUid(pathName);
            }
            
            count = _beltSimple.Count;
            for (int i = 0; i < count; i++)
            {
                var item = _beltStorage.Cells[i];
                var pathName = item.Thing != null ? item.Thing.Uid.Uid : i.ToString();

                _beltSimple[i].SetComponentUid(pathName);
            }
            
            _interfaceTree.Fire();
        }

        /// <summary>
        /// true highlights the use button and false returns it to its default look; SetSplit and
        /// SetRemove work the same way.
        /// </summary>
        public void SetUse(bool actual)
        {
            if (actual)
            {
                _useButton.SetHighlight();
                return;
            }
                
            _useButton.SetDefault();
        }

        public void SetSplit(bool actual)
        {
            if (actual)
            {
                _splitButton.SetHighlight();
                return;
            }
                
            _splitButton.SetDefault();
        }

        public void SetRemove(bool actual)
        {
            if (actual)
            {
                _removeButton.SetHighlight();
                return;
            }
                
            _removeButton.SetDefault();
        }

        /// <summary>
        /// Resets all three button highlights without touching the grids.
        /// </summary>
        public void Deselect()
        { 
            _useButton.SetDefault();
            _splitButton.SetDefault();
            _removeButton.SetDefault();
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }

        public void ShowInventoryFull(bool cond)
        {
            // SetActive is called only when the requested state differs from the current one.
            if (_inventoryFull.gameObject.activeSelf != cond)
                _inventoryFull.gameObject.SetActive(cond);
        }
    }
}
