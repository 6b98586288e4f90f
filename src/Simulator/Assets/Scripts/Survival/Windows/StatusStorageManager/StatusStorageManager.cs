/*
 * Runs the panel for a storage-type station that tracks one player status: FoodStorage maps to
 * Hunger, WaterStorage to Thirst and Canopy to Health. Attach captures the current station from
 * StationManager, and Listen wires the upgrade and video buttons and then calls Show. Show reads
 * the station's Level entry and renders the info and the status readout, plus the next upgrade's
 * ingredients and bonus preview while upgrades remain. An upgrade removes ingredients from the
 * shared container, bumps Level, applies the status change and re-renders. A finished rewarded
 * video restores health.
 */
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;

using Containers.Controllers;
using DefaultNamespace;
using Survival.Controllers;
using Survival.Models;

using Survival.Views.UIPanels;
using Things.Models;
using UnityEngine;
using Advertising.Enums;
using Acme.Gui.Signals;

namespace Survival.Windows.Panels
{
    public class StatusStorageManager : IBackpack, IPanel {
        public string Uid => "StatusStorage";
        private readonly UIStatusStoragePanel _view;
        private readonly StationManager _stationManager;
        private readonly HealthRegenerationSettings _healthRegenerationSettings;
        private readonly AdvertiseShow _advertise;
        private readonly AnalyticsManager _analytics;
        private readonly Transitions _transitions;
        private readonly LocalizationManager _localization;
        private readonly Things.Models.Items _items;
        private readonly StackContainer _container;
        private readonly PlayerStatus _playerStatus;

        /// <summary>
        /// Set in Attach and read by Show and the upgrade path, so Attach must run before Listen.
        /// </summary>
        private StationInstance _instance;
        private int _currentLevel;

        /// <summary>
        /// Status name chosen by Show from the station name and reused by LevelUp; for any other
        /// station name it keeps its previous value.
        /// </summary>
        private string currentStatus;
        public StatusStorageManager(
            UIStatusStoragePanel view, 
            Transitions transitions,
            LocalizationManager localization, 
            Things.Models.Items items, 
            StackContainer container,
            PlayerStatus playerStatus,
            StationManager stationManager,
            HealthRegenerationSettings healthRegenerationSettings,
            AdvertiseShow advertise, 
            AnalyticsManager analytics) {
            _view = view;
            _stationManager = stationManager;
            _healthRegenerationSettings = healthRegenerationSettings;
            _advertise = advertise;
            _analytics = analytics;
            _transitions = transitions;
            _localization = localization;
            _items = items;
            _container = container;
            _playerStatus = playerStatus;
        }
    
        public void Attach(Transform parent) {
            _view.Attach(parent);
            _instance = _stationManager.Current;
        }

        public void Detach() {
            _view.Detach();
        }

        public void Listen() {
            _view.Listen(OnUpgrade, OnVideoHealth);
            Show();
        }

        private void OnVideoHealth() {
            _advertise.ShowVideo("restoring", OnVideoHealthCompleted, null);
        }

        private void OnVideoHealthCompleted(Result result) {
            // Any outcome other than Finished leaves health unchanged.
            if (result != Result.Finished) {
                return;
            }
        
            var status = _playerStatus.Health;
            // Adds one Regenerate step, capped at Maximum: a value of 80 with Regenerate 30 and
            // Maximum 100 becomes 100.
            status.SetValue(Mathf.Min(status.Value + status.Regenerate, status.Maximum));
        
            var eventData = new System.Collections.Generic.Dictionary<string, object>{
                {"restoretype", status.Uid},
            };
            _analytics.Event("player.status.restore", eventData);
            Show();
        }

        public void Unlisten() {
            _view.Unlisten();
        }
        
        private void Show() {

            // Level is stored 0-based in the station's Data list and shown as Level + 1; First
            // throws if no Level entry exists.
            _currentLevel = (int)_instance.Data.First(d => d.Key.Equals("Level")).Value;

            var title = _localization.Get(_instance.Name + ".Name").ToUpper();
            var level = string.Format(_localization.Get("Crafting.Level"), _currentLevel + 1);
            var description = _localization.Get(_instance.Name + ".Description");
            var icon = _items.Get(_instance.Name).Icon;
            _view.Show(title, level, description, icon);
            // Replaces the item icon used above with the status icon for the readout and power-up
            // row.
            switch (_instance.Name) {
                case "FoodStorage":
                    currentStatus = "Hunger";
                    icon = "canned";
                    break;
                case "WaterStorage":
                    currentStatus = "Thirst";
                    icon = "bottle_02";
                    break;
                case "Canopy":
                    currentStatus = "Health";
                    icon = "heart_icon_01";
                    break;
            }

            var locCurrentStatus = _localization.Get("StatusStorage." + currentStatus);
            var curStatus = _playerStatus.GetStatus(currentStatus);
            var textStatus = string.Format("{0}/{1}", curStatus.Value, curStatus.Maximum);
            float status = _playerStatus.Health.Value;
            status /= _playerStatus.Health.Maximum;
            // The video restore button is offered only for Canopy, and only when health is below
            // 75% and Regenerate is above zero; for example, 60/100 gives 0.6 and qualifies.
            _view.SetStatusInfo(textStatus, icon, locCurrentStatus,_instance.Name == "Canopy" && status < 0.75f && _playerStatus.Health.Regenerate > 0);
            // At or past the last upgrade the panel shows no ingredients or bonus preview and
            // stops here.
            if (_currentLevel >= _instance.Upgrades.Length) {
                _view.HidePowerUps();
                _view.HidePanel();
                return;
            }

            string text1, bonus, nextBonus;
            switch (_instance.Name) {
                case "Canopy":
                    {
                        text1 = _localization.Get("Time.For");
                        // Canopy previews the regeneration amount at the current and next level,
                        // which is the same setting LevelUp applies.
                        var val = _healthRegenerationSettings.GetAmountRegeneration(_currentLevel);
                        bonus = val.ToString();
                        val = _healthRegenerationSettings.GetAmountRegeneration(_currentLevel + 1);
                        nextBonus = val.ToString();
                        break;
                    }
                default:
                    {
                        text1 = _localization.Get("Status.Max");
                        bonus = curStatus.Maximum.ToString();
                        // Other stations preview a 5-point rise in the status maximum, matching
                        // the += 5 in LevelUp.
                        nextBonus = (curStatus.Maximum + 5).ToString();
                        break;
                    }
            }
            var ingredients = _instance.Upgrades[_currentLevel].Ingredients;
            _view.ShowPowerUps(_currentLevel + 1, bonus, nextBonus, icon, text1, _instance.Name == "Canopy");
            _view.ShowPanel(ingredients, _container);
        }

        private void OnUpgrade() {
            // All ingredients are checked before any are removed, so an upgrade that falls short
            // takes nothing from the container.
            if (IsEnoughIngredients()) {
                RemoveIngredients();
                LevelUp();
                // Re-renders with the new level, which moves the panel on to the next upgrade's
                // ingredients or to the maxed state.
                Show();
            }
            else {
                _transitions.Alert.Fire("NotEnoughProducts");
            }
        }

        private bool IsEnoughIngredients() {
            var result = true;
            var ingredients = _instance.Upgrades[_currentLevel].Ingredients;
            foreach (var ingredient in ingredients) {
                // Stops at the first ingredient whose container count is below its required
                // amount.
                if (_container.Count(ingredient.Thing) < ingredient.Amount) {
                    result = false;
                    break;
                }
            }
            return result;
        }

        private void RemoveIngredients() {
            var ingredients = _instance.Upgrades[_currentLevel].Ingredients;
            foreach (var ingredient in ingredients) {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }
        }
        
        private void LevelUp() {
            // Level is incremented in the station's own data entry and then read back.
            _instance.Data.First(d => d.Key.Equals("Level")).Value++;
            var level = (int)_instance.Data.First(d => d.Key.Equals("Level")).Value; 
            switch (currentStatus) {
                case "Health":
                    // Health takes its Regenerate from the settings at the new level; every other
                    // status adds 5 to its maximum.
                    _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(level);
                    break;
                default:
                    _playerStatus.GetStatus(currentStatus).Maximum += 5;
                    break;
            }

        }

        public class Transitions {
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window) {
                Alert = window.Window<AlertPopupManager, string>();
            }
        }
    }
}
