/*
 * Runs the HUD belt bar: it shows the belt storage through a container display and adds a
 * clickable interactable component to each belt cell. The index-matched list of those components
 * is tagged with the uid of the item in each cell. Refresh updates those tags and signals the
 * interface tree. Several PressCellButton overloads, plus PressCellWeapon, pick a cell by item
 * uid, by kind or by the highest weapon damage, and simulate a click on it. Initialize must supply
 * the storage before Awake runs.
 */
using Acme.Gui.Abstractions;
using Containers;
using Containers.Models;
using DG.Tweening;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Other.UISupport;
using Survival.Weapon.Models;
using Survival.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using Things.Enums;
using UnityEngine;
using Zenject;

namespace Survival.Views.Panels
{
    public class UIHudBeltPanel : AbstractPanel
    {
        [SerializeField] private UIContainerDisplay _belt;

        [Inject] DiContainer _di;

        [Inject] UpdateInterfaceTree _interfaceTree;

        /// <summary>
        /// Entry i belongs to storage cell i. Both Awake and RefreshInteractable rely on that
        /// order.
        /// </summary>
        private readonly List<InteractableComponentBelt> _interactableList = new List<InteractableComponentBelt>();

        [Inject] private readonly Survival.Weapon.Models.WeaponModels _weaponModels;
        private IStorage _beltStorage;

        void Awake()
        {
            // Awake reads _beltStorage, so Initialize must be called before this object first
            // becomes active. The storage also needs at least as many cells as the display has.
            var i = 0;
            foreach (var item in _belt._cells)
            {
                var test = item.gameObject.AddComponent<InteractableComponentBelt>();
                var cell = _beltStorage.Cells[i];
                // An empty cell is tagged with its index as a string, so every component still
                // gets a uid.
                test.SetComponentUid(cell.Thing != null ? cell.Thing.Uid.Uid : i.ToString());
                test.Listen(OnSelect);
                // The component is created at runtime, so Zenject has not filled its injected
                // fields and must do so here.
                _di.Inject(test);
                _interactableList.Add(test);
                i++;
            }
        }

        private void OnSelect(string obj)
        {
            var component =
                _interactableList.FirstOrDefault(f => f.ComponentUid == obj);

            // The click is forwarded only when the selected cell holds the item with that uid.
            // Selecting any other item does nothing here.
            var cell = _beltStorage.Cells.FirstOrDefault(f => f.Selected);
            if (cell != null)
                if (component != null && cell.Thing != null && cell.Thing.Uid.Uid == component.ComponentUid)
                {
                    component.OnPointerClick(null);
                }
        }

        public void Listen(Action<int> onBelt)
        {
            _belt.Listen(onBelt);
        }

        public override void Unlisten()
        {
            _belt.Unlisten();
        }

        public void Initialize(IStorage beltStorage)
        {
            _beltStorage = beltStorage;
            _belt.Initialize(beltStorage);
        }

        /// <summary>
        /// Running tweens are killed before the bar is hidden. A true state hides the bar, and
        /// false shows it.
        /// </summary>
        public void OnHideBeltBar(bool state)
        {
            if (transform != null)
            {
                transform.DOKill();
            }
            gameObject.SetActive(!state);
        }

        public void Refresh()
        {
            _belt.Refresh();
            RefreshInteractable();
        }

        /// <summary>
        /// Cell contents can change, so each component's uid tag is rebuilt from its cell by index,
        /// and the interface tree is then told to update.
        /// </summary>
        private void RefreshInteractable()
        {
            var i = 0;
            foreach (var item in _interactableList)
            {
                var cell = _beltStorage.Cells[i];
                item.SetComponentUid(cell.Thing != null ? cell.Thing.Uid.Uid : i.ToString());
                i++;
            }
            _interfaceTree.Fire();
        }

        /// <summary>
        /// The press reaches both the display cell and its interactable component. A null reference
        /// is logged and not thrown.
        /// </summary>
        private void PressCellButton(int index)
        {
            try
            {
                _belt._cells[index].OnPointerClick(null);
                _belt._cells[index].GetComponent<InteractableComponentBelt>().OnPointerClick(null);
            }
            catch (NullReferenceException ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        /// <summary>
        /// This finds the first cell holding an item with that uid. It returns false and presses
        /// nothing when no cell matches.
        /// </summary>
        public bool PressCellButton(string itemUid)
        {
            var index = -1;
            for (var i = 0; i < _beltStorage.Length; i++)
            {
                if (_beltStorage.Cells[i].Thing != null && _beltStorage.Cells[i].Thing.Uid.Uid == itemUid)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1) return false;
            
            PressCellButton(index);
            return true;
        }

        /// <summary>
        /// Anything of kind Weapon counts, and so do the hook items with uid "Hook" and
        /// "MetalHook".
        /// </summary>
        private static bool IsWeapon(Cell cell)
        {
            return  cell != null && (
                    cell.Thing != null && (
                        cell.Thing.Kind == ThingClass.Weapon || 
                        cell.Thing.Uid.Uid == "Hook" ||
                        cell.Thing.Uid.Uid == "MetalHook"));
        }

        /// <summary>
        /// A weapon that is already selected is returned without a press. Otherwise the weapon with
        /// the highest MaxDamage is pressed, and with the strict comparison the earliest cell wins
        /// a tie. Example: axe 5, empty, spear 8, bow 8 picks the spear at index 2. It returns null
        /// when the belt holds no weapon.
        /// </summary>
        public WeaponModel PressCellWeapon()
        {
            if (IsWeapon(_beltStorage.Selected))
            {
                return _weaponModels.Get(_beltStorage.Selected.Thing.Uid.Uid);
            }
            
            var index = -1;
            WeaponModel weaponModel = null;
            for (var i = 0; i < _beltStorage.Length; i++)
            {
                var cell = _beltStorage.Cells[i];
                if (IsWeapon(cell))
                {
                    var w = _weaponModels.Get(cell.Thing.Uid.Uid);
                    if (weaponModel == null || w.MaxDamage > weaponModel.MaxDamage)
                    {
                        weaponModel = w;
                        index = i;
                    }
                }
            }

            if (index == -1) return null;
            PressCellButton(index);
            return weaponModel;            
        }

        public bool PressCellButton(ThingClass type)
        {
            // This returns true with no press when nothing is selected or the selected item
            // already has the requested kind. Otherwise it presses the first cell of that kind, or
            // returns false if there is none.
            if (_beltStorage.Selected == null || _beltStorage.Selected.Thing.Kind == type)
            {
                return true;
            }
            
            var index = -1;
            for (var i = 0; i < _beltStorage.Length; i++)
            {
                if (_beltStorage.Cells[i].Thing != null && _beltStorage.Cells[i].Thing.Kind == type)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1) return false;
            
            PressCellButton(index);
            return true;
        }
    }
}
