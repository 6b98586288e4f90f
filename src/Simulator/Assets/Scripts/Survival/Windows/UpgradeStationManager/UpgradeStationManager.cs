/*
 * Runs the upgrade panel for a crafting station. Attach captures the current station, and Listen
 * wires the back and upgrade buttons and then renders. Show reads the 0-based Level from the
 * station's data and lists the ingredients of the upgrade at that index. For FishNet only, it also
 * previews the recipe output and duration at the current and next level. A successful upgrade
 * removes ingredients, bumps Level, clears ProcessCount and reports to analytics, then closes the
 * panel and reopens the upgradable-crafting window.
 */
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Adrvertise;
using Containers.Controllers;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.UIPanels;
using Things.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class UpgradeStationManager : ICrafting, IPanel {
        public string Uid => "UprgadeStation";
        private readonly UIUpgradeStationPanel _view;
        private readonly StationManager _stationManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly Transitions _transitions;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly Things.Models.Items _items;
        private readonly StackContainer _container;

        private StationInstance _instance;
        private int _currentLevel;
        
        public UpgradeStationManager(
            UIUpgradeStationPanel view, 
            Transitions transitions,
            OnBack onBack,
            LocalizationManager localization, 
            Things.Models.Items items,
            StackContainer container,
            StationManager stationManager,
            AnalyticsRaft analyticsRaft) {
            _view = view;
            _stationManager = stationManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transitions;
            _onBack = onBack;
            _localization = localization;
            _items = items;
            _container = container;
        }

        public void Attach(Transform parent) {
            _view.Attach(parent);
            _instance = _stationManager.Current;
        }

        public void Detach() {
            _view.Detach();
        }

        public void Listen() {
            _view.Listen(OnBack, OnUpgrade);
            Show();
        }

        public void Unlisten() {
            _view.Unlisten();
        }
        
        private class BonusData {
            public string Count;
            public string Text;
        }
        
        private void Show() {
            var title = _localization.Get(_instance.Name + ".Name");
            _currentLevel = (int)_instance.Data.First(d => d.Key.Equals("Level")).Value;
            // Formatted with Level + 2, so a stored Level 0 shows 2 while ShowPowerUps gets 1;
            // LevelUp later reports the same 2.
            var level = string.Format(_localization.Get("Crafting.Level"), _currentLevel + 2);
            var description = _localization.Get(_instance.Name + ".Description");
            var icon = _items.Get(_instance.Name).Icon;
            var bonus = GetBonus(_currentLevel);
            var nextBonus = GetBonus(_currentLevel + 1);
            var ingredients = _instance.Upgrades[_currentLevel].Ingredients;
            
            // Only FishNet shows the output and duration comparison; every other station hides
            // that row.
            if(_instance.Name.Equals("FishNet"))
                _view.ShowPowerUps(_currentLevel + 1, bonus.Count, nextBonus.Count, "canned",bonus.Text, nextBonus.Text);
            else
                _view.HidePowerUps();
           
            _view.Show(title, level, description, icon, ingredients, _container, null);
        }

        /// <summary>
        /// Finds the last recipe whose Level is level + 1, and when none matches it retries one
        /// level lower. So level 3 with recipes only up to Level 3 returns the Level 3 recipe.
        /// Count is the first result's amount and Text the formatted duration.
        /// </summary>
        private BonusData GetBonus(int level) {
            var recipe = _instance.Recipes.LastOrDefault(r => r.Level == level + 1);
            if (recipe != null) {
                var count = recipe.Result[0].Amount.ToString();
                var text = FromSecondToText(recipe.Duration);
                return new BonusData {Count = count, Text = text};
            }
            return GetBonus(level - 1);
        }

        /// <summary>
        /// Builds the localized Time.For prefix followed by day, hour, minute and second parts,
        /// leaving out zero parts: 3725 s gives 1 h, 2 min and 5 s, and 0 s gives only the prefix.
        /// </summary>
        private string FromSecondToText(int seconds) {
            var sb = new System.Text.StringBuilder();
            sb.Append(_localization.Get("Time.For"));

            var d = seconds / 86400;
            if (d > 0) {
                sb.AppendFormat(" {0} {1}", d, _localization.Get("Time.D"));
                seconds -= d * 86400;
            }
                
            var h = seconds / 3600;
            if (h > 0) {
                sb.AppendFormat(" {0} {1}", h, _localization.Get("Time.H"));
                seconds -= h * 3600;
            }
                
            var m = seconds / 60;
            if (m > 0) {
                sb.AppendFormat(" {0} {1}", m, _localization.Get("Time.M"));
                seconds -= m * 60;
            }
            if (seconds > 0) {
                sb.AppendFormat(" {0} {1}", seconds, _localization.Get("Time.S"));
            }

            return sb.ToString();
        }
        
        /// <summary>
        /// Closes this panel and reopens the crafting window with StationUpgradable; also used
        /// after a successful upgrade.
        /// </summary>
        private void OnBack() {
            _onBack.Fire();
            _transitions.Craft.Fire("StationUpgradable");
        }
        
        private void OnUpgrade() {
            // Nothing is removed unless every ingredient is available in full.
            if (IsEnoughIngredients()) {
                RemoveIngredients();
                LevelUp();
                OnBack();
            }
            else {
                _transitions.Alert.Fire("NotEnoughProducts");
            }
        }

        private bool IsEnoughIngredients() {
            var result = true;
            var ingredients = _instance.Upgrades[_currentLevel].Ingredients;
            foreach (var ingredient in ingredients) {
                // Stops at the first ingredient the container holds too few of.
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
            _instance.Data.First(d => d.Key.Equals("Level")).Value++;
            // The station's process counter restarts at zero on each upgrade.
            _instance.Data.First(d => d.Key.Equals("ProcessCount")).Value = 0;
            var level = (int)_instance.Data.First(d => d.Key.Equals("Level")).Value;
            // Reports the new stored level plus one: stored 0 becomes 1 and is reported as 2.
            _analyticsRaft.OnBuildingUpgrade(_instance.Name, level + 1);
        }

        public class Transitions {
            public readonly OpenSignal<CraftUpgradableManager, string> Craft;
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window) {
                Craft = window.Window<CraftUpgradableManager, string>();
                Alert = window.Window<AlertPopupManager, string>();
            }
        }
    }
}
