/*
 * Recipe list panel: SetRecipes fills a pool of slots created through the DI container, one per
 * recipe, and hides the extras. Selecting highlights one slot at a time, and FocusElement scrolls
 * to a slot and reports it as selected. Listen must run before SetRecipes, since each slot
 * receives the select callback held at that moment.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using InteractableInterface.Signals;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Views.Panels
{
    public class UIRecipesPanel : AbstractPanel
    {
        [SerializeField] private UIRecipeSlot _slotPrefab;
        [SerializeField] private Transform _content;

        [Inject] private LocalizationManager _localization;
        [Inject] private DiContainer _container;

        private readonly List<UIRecipeSlot> _slots = new List<UIRecipeSlot>();
        private Action<int> _onSelect;
        /// <summary>
        /// -1 means no slot is highlighted.
        /// </summary>
        private int _selected = -1;

        public void Listen(Action<int> onSelect)
        {
            _onSelect = onSelect;
        }

        public override void Unlisten()
        {
            foreach (var slot in _slots)
            {
                slot.Unlisten();
            }

            _onSelect = null;
            base.Unlisten();
        }

        public void SetRecipes(List<Recipe> recipes)
        {
            for (var i = 0; i < recipes.Count; i++)
            {
                if (_slots.Count <= i)
                {
                    // Created through the container so the new slot gets its injections, and
                    // parented without keeping world position so the layout places it.
                    var slot = _container.InstantiatePrefab(_slotPrefab).GetComponent<UIRecipeSlot>();
                    slot.transform.SetParent(_content, false);
                    _slots.Add(slot);
                }

                _slots[i].name = "Recipe." + recipes[i].Uid;
                _slots[i].gameObject.SetActive(true);
                _slots[i].Set(_localization.Get(recipes[i].Uid, "Name"), recipes[i].Icon);
                _slots[i].Listen(i, _onSelect);
            }

            // Slots left over from a longer earlier list are hidden, not destroyed.
            for (var i = recipes.Count; i < _slots.Count; i++)
            {
                _slots[i].gameObject.SetActive(false);
            }
        }

        public void Select(int index)
        {
            // Clearing the old highlight first keeps at most one slot selected. An index beyond
            // the pool throws.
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

        public void FocusElement(int index)
        {
            var scroll = GetComponent<ScrollToObject>();
            if (scroll != null)
            {
                // Scrolling happens only if a ScrollToObject component sits on this panel; the
                // select callback fires either way.
                scroll.MoveToObject(index);
            }

            _onSelect?.Invoke(index);
        }
    }
}
