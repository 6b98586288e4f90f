/*
 * Drives the character info panel: it shows the player's name and health, four clothing slots,
 * accessories and a belt, and sends clicks and drags in those slots through the shared
 * SelectionManager. The constructor binds the view to the injected storages. Initialize caches the
 * player save record, and Listen must come after it because Refresh reads that record's name.
 * Listen installs this panel's click and put filters, storage registrations and view callbacks,
 * and Unlisten removes the same set, so the two calls must stay paired. Clothing kinds map to
 * fixed equipment indexes: hat 0, cape 1, pants 2, boots 3.
 */
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class InventoryInfoManagerNEW : IInitializable, IBackpack, IPanel
    {
        private readonly UIInventoryInfoPanelNEW _view;
        private readonly PlayerManager _playerManager;
        private readonly PlayerStatus _status;
        private readonly SelectionManager _selectionManager;
        private readonly UIDragItem _dragItem;
        /// <summary>
        /// Equipment storage; its cells 0 to 3 are the clothing slots that Filter, PutFilter,
        /// PutCloth and RefreshEquipment index directly.
        /// </summary>
        private readonly IStorage _equipment;
        private readonly IStorage _backpack;
        private readonly IStorage _belt;
        private readonly IStorage _accessories;
        private readonly HudBeltManager _beltManager;
        private readonly Views.Other.ClothDragRelease.PutCloth _putCloth;
        private readonly Transitions _transitions;
        /// <summary>
        /// Set in Initialize and null until then, so Refresh must not run before it.
        /// </summary>
        private Save.Models.PlayerJson _player;
        public string Uid => "InventoryInfoNEW";

        public InventoryInfoManagerNEW(
            UIInventoryInfoPanelNEW view,
            PlayerManager playerManager,
            PlayerStatus status,
            SelectionManager selectionManager,
            UIDragItem dragItem,
            [Inject(Id = "equipment")]IStorage equipment,
            [Inject(Id = "backpack")]IStorage backpack,
            [Inject(Id = "belt")]IStorage belt,
            [Inject(Id = "accessories")]IStorage accessories,
            Views.Other.ClothDragRelease.PutCloth putCloth,
            Transitions transitions,
            HudBeltManager beltManager)
        {
            _view = view;
            _playerManager = playerManager;
            _status = status;
            _selectionManager = selectionManager;
            _dragItem = dragItem;
            _equipment = equipment;
            _backpack = backpack;
            _belt = belt;
            _beltManager = beltManager;
            _putCloth = putCloth;
            _accessories = accessories;
            _transitions = transitions;

            // The view receives the equipment, accessory and belt storages once here, before any
            // Listen call.
            _view.SetEquipment(_equipment, _accessories);
            _view.SetBelt(_belt);
        }

        public void Initialize()
        {
            _player = _playerManager.GetPlayerJson();
        }

        /// <summary>
        /// Click filter handed to SelectionManager. In the equipment storage a cell passes only
        /// when its thing's kind matches the slot index, so a hat at index 1 fails, and an empty
        /// cell always fails. In the belt storage, things with one of the listed uids are refused.
        /// Any other storage, or a null container, passes.
        /// </summary>
        private bool Filter(Cell cell, int index, CellContainer container)
        {
            if (container != null && ReferenceEquals(container.Storage, _equipment))
            {
                if (cell == null || cell.Thing == null)
                {
                    return false;
                }

                switch (cell.Thing.Kind)
                {
                    case ThingClass.Hat:
                        return index == 0;
                    case ThingClass.Cape:
                        return index == 1;
                    case ThingClass.Pants:
                        return index == 2;
                    case ThingClass.Boots:
                        return index == 3;
                    default:
                        return false;
                }
            }

            if (container != null && ReferenceEquals(container.Storage, _belt))
            {
                if (cell == null || cell.Thing == null)
                {
                    return false;
                }

                // Compared by exact uid string; a thing with any other uid falls through to true.
                if (cell.Thing.Uid.Uid == "Lobster"
                    || cell.Thing.Uid.Uid == "FishFresh"
                    || cell.Thing.Uid.Uid == "BoatBody"
                    || cell.Thing.Uid.Uid == "BoatRubber"
                    || cell.Thing.Uid.Uid == "Mast"
                    || cell.Thing.Uid.Uid == "Sail"
                )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Put filter handed to SelectionManager. In the equipment storage an empty cell may go to
        /// any index, while a filled cell passes only when its kind matches the target index;
        /// indexes past 3 are refused. The backpack and every other storage accept the put.
        /// </summary>
        private bool PutFilter(Cell cell, int index, CellContainer container)
        {
            if (container != null)
            {
                if (ReferenceEquals(container.Storage, _equipment))
                {
                    if (cell == null || cell.Thing == null)
                    {
                        return true;
                    }

                    switch (index)
                    {
                        case 0:
                            return ThingClass.Hat == cell.Thing.Kind;
                        case 1:
                            return ThingClass.Cape == cell.Thing.Kind;
                        case 2:
                            return ThingClass.Pants == cell.Thing.Kind;
                        case 3:
                            return ThingClass.Boots == cell.Thing.Kind;
                        default:
                            return false;
                    }
                }

                if (ReferenceEquals(container.Storage, _backpack))
                {
                    return true;
                }
            }

            return true;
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
            // Refresh runs on every selection change, so the name, health and empty-slot sprites
            // stay current.
            _selectionManager.Listen(Refresh);
            _selectionManager.Register(_equipment, _accessories, _belt);
            _selectionManager.PutFilter(PutFilter);
            _selectionManager.Filter(Filter);
            _putCloth.Listen(PutCloth);

            // Both name-related view callbacks lead to ChangeName.
            _view.Listen
            (
                OnInventory,
                OnInventoryDrag,
                OnBeltClick,
                OnBeltDrag,
                OnBackpack,
                ChangeName,
                ChangeName,
                _dragItem
            );

            // Draws the panel once right away instead of waiting for the first selection change.
            Refresh();
        }

        public void Unlisten()
        {
            _selectionManager.Unlisten(Refresh);
            _selectionManager.Unregister(_equipment, _accessories, _belt);
            _selectionManager.Unfilter(Filter);
            _selectionManager.PutUnfilter(PutFilter);
            _putCloth.Unlisten(PutCloth);
            _view.Unlisten();
        }

        private void OnBackpack()
        {
            _transitions.BackpackInfoPanel.Fire();
        }

        /// <summary>
        /// Ignores the storage argument and always sends the click to the equipment storage.
        /// </summary>
        private void OnInventory(int index, IStorage storage)
        {
            _selectionManager.OnClick(index, _equipment);
            
        }

        private void OnInventoryDrag(int index, IStorage storage)
        {
            _selectionManager.OnDrag(index, _equipment);
        }

        private void OnBeltClick(int index, IStorage storage)
        {
            _selectionManager.OnClick(index, _belt);
        }
        
        private void ChangeName()
        {
            _transitions.ChangeName.Fire();
        }

        /// <summary>
        /// Unlike the equipment handlers, this uses the storage the view passes in. The slot is
        /// read only after SelectionManager reports a successful drag. If the slot now holds a
        /// Build thing, the belt manager receives that thing; any other kind sends it null.
        /// </summary>
        private void OnBeltDrag(int index, IStorage storage)
        {
            if (!_selectionManager.OnDrag(index, storage))
            {
                return;
            }

            var item = storage.Cells[index].Thing;
            if (item == null)
            {
                return;
            }

            _beltManager.OnBelt(item.Kind == ThingClass.Build ? storage.Cells[index].Thing : null);
        }

        private void Refresh()
        {
            _view.Set(_player.Name, _status.Health.Value, _status.Health.Maximum);
            _view.Refresh();
            RefreshEquipment();
        }

        /// <summary>
        /// Puts a placeholder sprite on each empty clothing slot; occupied slots are left to the
        /// view's own Refresh, which runs just before.
        /// </summary>
        private void RefreshEquipment()
        {
            if (_equipment.Cells[0].Thing == null)
            {
                _view.SetSprite(0, "hat_background");
            }

            if (_equipment.Cells[1].Thing == null)
            {
                _view.SetSprite(1, "shirt_background");
            }

            if (_equipment.Cells[2].Thing == null)
            {
                _view.SetSprite(2, "pants_background");
            }

            if (_equipment.Cells[3].Thing == null)
            {
                _view.SetSprite(3, "shoes_background");
            }
        }

        /// <summary>
        /// Handles the put-cloth signal by mapping the selected thing's kind to its clothing index
        /// and dragging it there. A missing selection or a non-clothing kind does nothing. For
        /// example, selected Pants gives index 2 and OnDrag(2, equipment).
        /// </summary>
        private void PutCloth()
        {
            var current = _selectionManager.Selected;
            if (current == null || current.Thing == null)
            {
                return;
            }

            int index = -1;
            switch (current.Thing.Kind)
            {
                case ThingClass.Hat:
                    index = 0;
                    break;
                case ThingClass.Cape:
                    index = 1;
                    break;
                case ThingClass.Pants:
                    index = 2;
                    break;
                case ThingClass.Boots:
                    index = 3;
                    break;
                default:
                    return;
            }

            _selectionManager.OnDrag(index, _equipment);
            _selectionManager.Refresh();
        }


        /// <summary>
        /// Window-opening signals built once from the windows controller: the backpack info panel
        /// and the change-name popup.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackInfoManager> BackpackInfoPanel;
            public readonly OpenSignal<ChangeNamePopupManager> ChangeName;

            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                BackpackInfoPanel = window.Window<BackpackInfoManager>();
                ChangeName = window.Window<ChangeNamePopupManager>();
            }
        }
    }
}
