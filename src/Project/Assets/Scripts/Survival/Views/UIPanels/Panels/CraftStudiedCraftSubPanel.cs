/*
 * Lists a recipe's ingredients in result slots, each shown as enabled when the container holds
 * enough of it. It also switches between the enabled and disabled craft buttons and an "already
 * have" label.
 */
#region

using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Controllers;
using Other.UISupport;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Survival.Views.Panels {
    public class CraftStudiedCraftSubPanel : MonoBehaviour {
        [SerializeField]
        private UISimpleButton _buttonCraftEnabled;

        [SerializeField]
        private UISimpleButton _buttonCraftDisbaled;

        [SerializeField]
        private UIHintSlot _hint;

        [SerializeField]
        private Text                 _alreadyHave;
        [SerializeField]
        private UIUpgradableResultSlot[] _slots;

        /// <summary>
        /// Only the enabled button gets the callback; the disabled button is never wired here.
        /// </summary>
        public void Listen( Action onCraft ) {
            _buttonCraftEnabled.Listen( onCraft );
        }

        public void Unlisten() {
            _buttonCraftEnabled.Unlisten();
        }

        /// <summary>
        /// The "already have" label is hidden every time the panel is disabled.
        /// </summary>
        private void OnDisable() {
            _alreadyHave.Deactivate();
        }

        public void ShowHint( int count, string icon ) {
            _hint.Show( count, icon );
        }

        public void SetCraft( Recipe recipe, StackContainer container, bool alreadyHave ) {
            // All slots are cleared first, so slots left over from an earlier, longer recipe do
            // not stay visible.
            foreach ( var slot in _slots ) {
                slot.Deactivate();
            }

            int i = 0;
            // Ingredients whose Item is null are skipped and take no slot, so i counts only the
            // shown ones; more shown ingredients than _slots throws.
            foreach ( var ingredient in recipe.Ingredients ) {
                if ( ingredient.Item == null ) {
                    continue;
                }

                _slots[i].Activate();
                // With Amount 3 and a container count of 2, the slot is shown but marked not
                // enabled.
                bool enabled = container.Count( ingredient.Thing ) >= ingredient.Amount;
                _slots[i].Set( ingredient.Item, ingredient.Amount, enabled );
                ++i;
            }

            // alreadyHave swaps in the disabled button and the label; otherwise the enabled button
            // shows alone.
            if ( alreadyHave ) {
                _buttonCraftDisbaled.Activate();
                _buttonCraftEnabled.Deactivate();
                _alreadyHave.Activate();
            }
            else {
                _buttonCraftEnabled.Activate();
                _buttonCraftDisbaled.Deactivate();
                _alreadyHave.Deactivate();
            }
        }
    }
}
