/*
 * Shows a station's upgradable recipes as a reusable list of slots and marks each one available or
 * locked by comparing the recipe's level with the station's level. Listen stores the two click
 * callbacks, and SetRecipes binds each slot to one of them, so SetRecipes must run after Listen.
 * Slots are created on demand and kept, and surplus slots are hidden. Select and Deselect keep at
 * most one slot highlighted through _selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Survival.Models;
using Survival.Widgets;
using UnityEngine;
using Zenject;

namespace Survival.Views.Panels
{
    public class UIRecipesUpgradablePanel : AbstractPanel
    {
        [SerializeField] private UIRecipeUpgradableSlot _slotPrefab;
        [SerializeField] private Transform _content;

        [Inject] private LocalizationManager _localization;
        [Inject] private DiContainer _container;

        private readonly int _show = Animator.StringToHash("Show");
        private readonly List<UIRecipeUpgradableSlot> _slots = new List<UIRecipeUpgradableSlot>();
        private Action<int> _onSelect;
        private Action<int> _onLowLevel;
        /// <summary>
        /// -1 means no slot is selected, and Deselect relies on it.
        /// </summary>
        private int _selected = -1;

        public void Listen(Action<int> onSelect, Action<int> onLowLevel)
        {
            _onSelect = onSelect;
            _onLowLevel = onLowLevel;
        }

        public override void Unlisten()
        {
            foreach (var slot in _slots)
            {
                slot.Unlisten();
            }

            base.Unlisten();
        }

        public void SetRecipes(StationInstance station, List<StationRecipe> recipes)
        {
            // The stored "Level" value is offset by one, so a stored 0 counts as level 1. First
            // throws if the station has no "Level" entry.
            var level = station.Data.First(d => d.Key.Equals("Level")).Value + 1;
            for (var i = 0; i < recipes.Count; i++)
            {
                if (_slots.Count <= i)
                {
                    var created = _container.InstantiatePrefab(_slotPrefab).GetComponent<UIRecipeUpgradableSlot>();
                    created.transform.SetParent(_content, false);
                    _slots.Add(created);
                }

                var item = recipes[i].Result[0].Item;
                // Example: a stored Level of 1 gives level 2, so recipes of level 1 and 2 are
                // available and a level 3 recipe is locked.
                var available = recipes[i].Level <= level;
                var slot = _slots[i];
                slot.name = "Recipe." + item.Uid.Uid;
                slot.gameObject.SetActive(true);
                slot.Set(_localization.Get(item.Uid.Uid, "Name"), item.Icon, available);
                // The callbacks are read at this point, so Listen must already have run. Clicks on
                // locked recipes go to the low-level handler.
                slot.Listen(i, available ? _onSelect : _onLowLevel);
            }

            // Slots left over from a longer earlier list are hidden rather than destroyed, so they
            // can be reused.
            for (var i = recipes.Count; i < _slots.Count; i++)
            {
                _slots[i].gameObject.SetActive(false);
            }
        }

        public void Select(int index)
        {
            Deselect();
            _slots[index].Select();
            _selected = index;
        }

        public void Deselect()
        {
            if (_selected != -1)
            {
                _slots[_selected].Deselect();
                _selected = -1;
            }
        }

        public void ShowText(int index)
        {
            _slots[index].ShowText(_show);
        }
    }
}
