/*
 * Panel view for the extendable backpack, made of one grid bound to an IStorage, a buy button with
 * its price text, a scroll helper and a size fitter. SetInventory rebinds the grid, and
 * Refresh(cost, storage) rebinds it and also updates the price text. SetButtonVisible shows or
 * hides the buy button and resizes the layout to match. Listen sends grid and buy events to the
 * caller's callbacks until Unlisten is called.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Containers;
using Containers.Models;
using DG.Tweening;
using InteractableInterface;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Other;
using Survival.UIController;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Vector3 = System.Numerics.Vector3;


    public class UIInventoryPanelExtendable : AbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _inventory;
        [SerializeField] private Survival.Widgets.UI.Button.UISimpleButton _buyCells;
        [SerializeField] private Text _cost;
        [SerializeField] private ScrollToObject _scroll;
        [SerializeField] private NewInventorySizeFitter _fitter;
        
        [Inject] private InteractableSelecterInventory _selecterInventory;
        [Inject] private UpdateInterfaceTree _interfaceTree;
        [Inject] private DiContainer _di;
        
        private IStorage _inventoryStorage;

        /// <summary>
        /// Indexed like _inventory.Cells; InitializeInteractableInventory rebuilds both lists from
        /// scratch.
        /// </summary>
        private List<InteractableComponentInventory> _interactableList = new();
        private List<InteractableComponent> _inventorySimple = new();

        /// <summary>
        /// Cell count of the display, which the controller compares with the storage length to
        /// detect that the backpack has grown.
        /// </summary>
        public int Length => _inventory.Cells.Count;

        private void Awake()
        {
            _selecterInventory.transform.SetParent(transform, false);
            _selecterInventory.transform.SetAsLastSibling();
        }
        
        public void SetBlink(bool cond, int index)
        {
            _inventory.Cells[index].SetBlink(cond);
        }
        
        /// <summary>
        /// Reuses components already on a cell and adds them only where missing, so repeated calls
        /// after a resize do not stack duplicates. The lists are cleared first so that they match
        /// the current cell count.
        /// </summary>
        private void InitializeInteractableInventory()
        {
            _interactableList.Clear();
            _inventorySimple.Clear();
            
            var count = _inventory.Cells.Count;
            for (int i = 0; i < count; i++)
            {
                var cellInventory = _inventory.Cells[i];
                
                var interactable = cellInventory.gameObject.GetComponent<InteractableComponentInventory>();
                
                if (interactable == null)
                {
                    interactable = cellInventory.gameObject.AddComponent<InteractableComponentInventory>();
                }
                
                _di.Inject(interactable);
                _interactableList.Add(interactable);
                
                var simpleInteractable = cellInventory.gameObject.GetComponent<InteractableComponent>();

                if (simpleInteractable == null)
                {
                    simpleInteractable = cellInventory.gameObject.AddComponent<InteractableComponent>();
                }

                var item = _inventoryStorage.Cells[i];
                var pathName = item.Thing != null ? item.Thing.Uid.Uid : i.ToString();
                simpleInteractable.SetComponentUid(pathName);
                _di.Inject(simpleInteractable);
                _inventorySimple.Add(simpleInteractable);
            }
        }

        public void SetInventory(IStorage storage)
        {
            _inventoryStorage = storage;
            _inventory.Initialize(storage);
        }

        public void Listen(
            Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag,
            Action onBuy, UIDragItem dragItem
        )
        {
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);
            _buyCells.Listen(onBuy);
            // Scrolls to the object at index 1 each time the panel starts listening.
            _scroll.MoveToObject(1);
        }

        public override void Unlisten()
        {
            _inventory.Unlisten();
            _buyCells.Unlisten();
        }

        public void Refresh()
        {
            _inventory.Refresh();
        }

        /// <summary>
        /// Rebinds the grid, because the storage may have been resized, before showing the new
        /// cost.
        /// </summary>
        public void Refresh(int cost, IStorage storage)
        {
            SetInventory(storage);
            _cost.text = cost.ToString();
        }

        public void SetButtonVisible(bool cond)
        {
            _buyCells.gameObject.SetActive(cond);

            // Reserves 80 units of height while the button is shown and none while it is hidden.
            var height = cond ? 80f : 0f;
            _fitter.Refresh(height);
        }

        /// <summary>
        /// Works out each cell's uid again from its current contents, either the item uid or the
        /// index, then fires the tree update.
        /// </summary>
        private void RefreshInteractable()
        {
            var count = _interactableList.Count;
            
            for (int i = 0; i < count; i++)
            {
                var item = _inventoryStorage.Cells[i];
                var pathName = item.Thing != null ? item.Thing.Uid.Uid : i.ToString();
                
                _inventorySimple[i].SetComponentUid(pathName);
            }
            
            _interfaceTree.Fire();
        }
    }
