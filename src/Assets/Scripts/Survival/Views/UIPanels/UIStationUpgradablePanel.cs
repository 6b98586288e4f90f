/*
 * Drives a crafting-station panel that can be upgraded, splitting its work among three child
 * views: an upgrade bar (_uiUpgradableDisplay), a recipe result view (_resultDisplay) and a row of
 * progress slots (_progressDisplay). Listen gives each child its own group of controller
 * callbacks, and Unlisten releases them again. SetRecipe, ResetRecipe and ShowOpenNewSlot switch
 * the central area between three states: a chosen recipe with its duration and bonuses, a recipe
 * picker, and an offer to open a new slot. Most of the other public methods pass a slot index
 * straight through to the progress display.
 */
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Controllers;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Windows.Panels.NewStations;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIStationUpgradablePanel : UIStationAbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _gridOutput;
        [SerializeField] private Text _duration;
        [SerializeField] private UIUpgradableResultDisplay _resultDisplay;
        [SerializeField] private UIBonfireProgressContainerDisplay _progressDisplay;
        
        [SerializeField] private GameObject _choiseRecipe;
        [SerializeField] private GameObject _openNewSlot;
        
        [SerializeField] private Text _resultText;
        [SerializeField] private Text _buttonText;

        [SerializeField] private UIUpgradableDisplay _uiUpgradableDisplay;

        [SerializeField] private BonusesPanel _bonuses;

        [SerializeField] private Text _level;

        public void Listen(string name,System.Action<int> onCollect,System.Action onBack,System.Action onCook, 
                           System.Action<int> onBuy, System.Action<int> onFirstBuy, System.Action<int> onSpeedUp, System.Action onUpgradeEnabled, System.Action onUpgradeDisabled, string level, Bonus[] bonuses = null)
        {
            // The base panel gets only the name and empty handlers. The callbacks that matter go
            // to the child displays below.
            Listen(name, (() => { }), null, () => { });
            _uiUpgradableDisplay.Listen(onUpgradeEnabled, onUpgradeDisabled);
            _resultDisplay.Listen(onBack, onCook);
            _progressDisplay.Listen(onBuy, onCollect, onSpeedUp, onFirstBuy);
            _level.text = level;
            // The coin icon on the progress display is switched off on every Listen, so each
            // binding starts without it.
            _progressDisplay.SetDublonIcon(false);
            SetBonuses(bonuses);
        }

        public override void Unlisten()
        {
            // The child displays are released before the base panel's own listeners.
            _resultDisplay.Unlisten();
            _progressDisplay.Unlisten();
            _uiUpgradableDisplay.Unlisten();
            base.Unlisten();
        }

        public override void ContainerRegister()
        {
            base.ContainerRegister();
            // Adds the output grid under the key "Output" after the base containers are
            // registered. It reuses the input cell prefab, so output cells look the same as input
            // cells.
            _containers.Add("Output", new Container(_cellInputPrefab, _gridOutput));
        }
        
        /// <summary>
        /// A null array clears the bonus panel. Otherwise the bonus panel shows the given bonuses.
        /// </summary>
        private void SetBonuses(Bonus[] bonuses)
        {
            if (bonuses == null)
            {
                _bonuses.Reset();
            }
            else
            {
                _bonuses.SetBonuses(bonuses);
            }
        }
        
        public void ShowHint(int index, string text, string icon)
        {
            _progressDisplay.ShowHint(index, text, icon);
        }

        /// <summary>
        /// Shows the chosen-recipe state: the result view and bonuses are visible, while the picker
        /// and the new-slot offer are hidden.
        /// </summary>
        public void SetRecipe(StationRecipe recipe, StackContainer container, string buttonText)
        {
            _resultDisplay.Activate();
            _choiseRecipe.Deactivate();
            _openNewSlot.Deactivate();
            _bonuses.Activate();
            _duration.text = GetTime(recipe.Duration);
            _resultDisplay.SetRecipe(recipe, container);
           _bonuses.Activate();
            _buttonText.text = buttonText;
        }
        
        /// <summary>
        /// Turns a duration in seconds into "mm:ss" from the TimeSpan's Minutes and Seconds parts.
        /// For example, 125 seconds becomes 2 min 5 s, shown as "02:05".
        /// </summary>
        private string GetTime(int time)
        {
            var t = System.TimeSpan.FromSeconds(time);
            var str = $"{t.Minutes:00}:{t.Seconds:00}";
            return str;
        }

        /// <summary>
        /// Shows the recipe picker and hides the result view, the new-slot offer and the bonuses.
        /// </summary>
        public void ResetRecipe()
        {
            _resultDisplay.Deactivate();
            _openNewSlot.Deactivate();
            _choiseRecipe.Activate();
            _bonuses.Deactivate();
        }

        /// <summary>
        /// Shows only the offer to open a new slot. The result view, bonuses and recipe picker are
        /// hidden.
        /// </summary>
        public void ShowOpenNewSlot()
        {
            _resultDisplay.Deactivate();
            _openNewSlot.Activate();
            _bonuses.Deactivate();
            _choiseRecipe.Deactivate();
            _bonuses.Deactivate();
        }

        /// <summary>
        /// The slot methods from here on use the same index to address one slot in the progress
        /// display.
        /// </summary>
        public void SetTimer(int index, int time)
        {
            _progressDisplay.SetTimer(index, time);
        }

        public void ResetItem(int index)
        {
            _progressDisplay.ResetItem(index);
        }

        public void SetItem(int index, Item sprite, int count, string buttonText)
        {
            _progressDisplay.SetItem(index, sprite, count, buttonText);
        }
        
        public void RefreshSlot(int index, int condition)
        {
            _progressDisplay.SetSlot(index, condition);
        }

        public void SetCostBuyCells(int buyCost, bool firstBuy)
        {
            _progressDisplay.SetCostBuyCells(buyCost, firstBuy);
        }

        public void SetBlink(int index, bool cond)
        {
            _progressDisplay.SetBlink(index, cond);
        }

        /// <summary>
        /// The three level methods only update the upgrade bar and leave the station's slots alone.
        /// </summary>
        public void SetMaxLevel()
        {
            _uiUpgradableDisplay.SetMaxLevel();
        }

        public void SetLevel(string prev, string next)
        {
            _uiUpgradableDisplay.SetLevel(prev, next);
        }

        public void SetProgress(float normalized)
        {
            _uiUpgradableDisplay.SetProgress(normalized);
        }

        public void ActivateSlot(int index, bool cond)
        {
            _progressDisplay.Activate(index, cond);
        }
    }
}
