/*
 * Shows a station recipe with two input slots and one output slot; the back and cook buttons
 * forward to the callbacks from Listen. SetRecipe always fills input slots 0 and 1, so _input
 * needs at least two entries, and it uses only the first result.
 */
using System;
using Survival.Widgets.UI.Button;
using Containers.Controllers;
using Survival.Models;
using UnityEngine;

namespace Survival.Widgets
{
    public class UIUpgradableResultDisplay : MonoBehaviour
    {
        [SerializeField] private UIUpgradableResultSlot[] _input;
        [SerializeField] private UIUpgradableResultSlot _output;
        [SerializeField] private UISimpleButton _back;
        [SerializeField] private UISimpleButton _cook;

        public void Listen(Action onBack, Action onCook)
        {
            _back.Listen(onBack);
            _cook.Listen(onCook);
        }

        public void Unlisten()
        {
            _back.Unlisten();
            _cook.Unlisten();
        }

        public void SetRecipe(StationRecipe recipe, StackContainer container)
        {
            SetInput(0, recipe, container);
            SetInput(1, recipe, container);
            _output.Set (recipe.Result [0].Item, recipe.Result [0].Amount, true, false);
        }

        private void SetInput(int index, StationRecipe recipe, StackContainer container)
        {
            // A recipe with one ingredient hides slot 1. Otherwise the slot is marked enough when
            // the container holds at least the required amount, for example 3 held against 2
            // needed.
            if (index >= recipe.Consume.Length)
            {
                _input[index].gameObject.SetActive(false);
            }
            else
            {
                _input[index].gameObject.SetActive(true);
                
                var ingredient = recipe.Consume[index];
                var isEnough = container.Count(ingredient.Thing) >= ingredient.Amount;
                var amount = ingredient.Amount;
                

                _input[index].Set(ingredient.Item, amount, isEnough, false);
            }
        }
    }
}
