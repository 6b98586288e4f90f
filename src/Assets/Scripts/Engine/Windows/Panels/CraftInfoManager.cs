/*
 * Drives the crafting detail panel for one selected recipe. A RecipeSelect signal feeds SetRecipe,
 * which builds the ingredient and tool icons and then calls RefreshButton. RefreshButton decides
 * whether the panel offers crafting, a level requirement, an inventory shortcut or a uniqueness
 * label. The panel's craft callback goes to OnCraft, which rechecks the queue and uniqueness
 * rules, applies the recipe, puts the result on the belt and reports statistics and analytics. An
 * observable IsCrafting flag is set when crafting starts and cleared by OnCraft on its uniqueness
 * and success paths, and SetRecipe ignores selections while it is set.
 */
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Construct.Model;
using Containers.Controllers;
using Observer;
using Observer.Models;
using Statistics.Signals;
using Things;
using Things.Enums;
using Things.Models;
using Save.Models;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.Panels;

namespace Survival.Windows.Panels
{
    public class CraftInfoManager : ICrafting, IPanel
    {
        private readonly UICraftInfoPanel _panel;
        private readonly Items _db;
        private readonly CraftingQueue _queue;
        private readonly StackContainer _inventory;
        private readonly HudBeltManager _beltManager;
        private readonly ObserverManager _observerManager;
        private readonly LocalizationManager _localization;
        private readonly RecipeSelect _onSelect;
        private readonly StatisticsInc _statisticsInc;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsManager _analytics;
        private readonly Transitions _transitions;
        private readonly ItemCrafted _onItemCrafted;
        private readonly Builder _builder;

        /// <summary>
        /// Recipe currently shown. It is null after Listen until a selection arrives, and
        /// RefreshButton treats null as nothing to craft.
        /// </summary>
        private Recipe _selected;
        /// <summary>
        /// Amount passed to the queue on each craft. Nothing in this class changes it, so each
        /// craft applies the recipe once.
        /// </summary>
        private int _quantity = 1;
        /// <summary>
        /// Registered with the ObserverManager in the constructor so the crafting state can be
        /// observed under the name IsCrafting; this class reads and writes it through _isCrafting.
        /// </summary>
        private readonly Observable<bool> _observerIsCrafting = new Observable<bool>("IsCrafting", true);
        private PlayerJson _player;

        public CraftInfoManager(UICraftInfoPanel panel, Items db, AnalyticsManager analytics, CraftingQueue queue, StackContainer inventory,
            LocalizationManager localization, RecipeSelect onSelect, StatisticsInc statisticsInc, PlayerManager playerManager,
            Transitions transitions, HudBeltManager beltManager, ObserverManager observerManager, ItemCrafted onItemCrafted, Builder builder)
        {
            _analytics = analytics;
            _queue = queue;
            _inventory = inventory;
            _localization = localization;
            _onSelect = onSelect;
            _statisticsInc = statisticsInc;
            _playerManager = playerManager;
            _panel = panel;
            _db = db;
            _transitions = transitions;
            _beltManager = beltManager;
            _observerManager = observerManager;
            _onItemCrafted = onItemCrafted;
            _builder = builder;
            _observerManager.RegisterObservable(ref _observerIsCrafting);
        }

        public string Uid
        {
            get { return "CraftInfo"; }
        }

        private bool _isCrafting
        {
            get { return _observerIsCrafting.Value; }
            set { _observerIsCrafting.SetValue(value); }
        }

        public void Attach(UnityEngine.Transform parent)
        {
            _panel.Attach(parent);
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
            // The panel reports crafting start, the craft action, the inventory shortcut and
            // refresh requests through these callbacks, and OnCraft's bool result is handed back
            // to the panel.
            _panel.Listen(OnCraftStart, OnCraft, OnInventory, RefreshButton);
            _onSelect.Listen(SetRecipe);
            _onItemCrafted.Listen(OnItemCrafted);
            // Each opening starts with no recipe, so RefreshButton only hides the craft button and
            // label; that is why it can run before the player data below is loaded.
            _panel.Deselect();
            _selected = null;
            RefreshButton();
            _player = _playerManager.GetPlayerJson();
        }

        public void Unlisten()
        {
            _panel.Unlisten();
            _onItemCrafted.Unlisten(OnItemCrafted);
            _onSelect.Unlisten(SetRecipe);
        }

        private void OnCraftStart()
        {
            _isCrafting = true;
        }

        private void OnItemCrafted()
        {
            _beltManager.OnBelt(_selected.Result.Item);
        }

        private void OnInventory()
        {
            // Opens the backpack window, passing this string as its argument.
            _transitions.Backpack.Fire("InventoryInfoNEW");
        }

        private void RefreshButton()
        {
            if (_selected == null)
            {
                _panel.SetCraft(false);
                _panel.SetLabel(false);
                return;
            }

            // Checks run in priority order, and only the first failing one is shown: player level,
            // then inventory space for the result, then uniqueness, then ingredient availability.
            // The level shown is one above the recipe's Level: a recipe with Level 4 blocks
            // players below level 4 and displays 5.
            if (_player.Level < _selected.Level)
            {
                _panel.SetLevel(_selected.Level + 1);
            }
            else if (!_inventory.IsEnoughSpace(_selected.Result.Thing, _selected.Result.Amount))
            {
                _panel.SetInventoryButton();
            }
            else if (CheckForUniqueBuildedItem() || CheckForUniqueTools())
            {
                _panel.SetCraft(false);
                _panel.SetLabel(true);
            }
            else
            {
                // Availability is checked for a single craft, whatever _quantity holds.
                _panel.SetCraft(_queue.Check(_selected, 1));
                _panel.SetLabel(false);
            }
        }

        private bool OnCraft()
        {
            // Rejects a non-positive quantity, a missing recipe, or a queue that cannot supply the
            // ingredients. On this path _isCrafting is left as it was.
            if (_quantity < 1 || _selected == null || !_queue.Check(_selected, _quantity))
            {
                return false;
            }

            UnityEngine.Debug.Log("craft");
            // If a unique item already exists, the selection and the crafting flag are cleared and
            // nothing is consumed.
            if (CheckForUniqueTools() || CheckForUniqueBuildedItem())
            {
                D.Log("Unique");
                _selected = null;
                _isCrafting = false;
                return false;
            }

            _queue.Apply(_selected, _quantity);
            _beltManager.OnBelt(_selected.Result.Item);
            // Ingredients with an empty Uid are left out of the report. The rest must have
            // distinct Uids, because ToDictionary throws on a duplicate key.
            var analyticsData = new System.Collections.Generic.Dictionary<string, object>
            {
                {"type", _selected.Kind.ToString()},
                {"item", _selected.Uid},
                {"quantity", _quantity.ToString()},
                {"ingredients", _selected.Ingredients.Where(ingredient => !string.IsNullOrEmpty(ingredient.Thing.Uid))
                    .ToDictionary(t => t.Thing.Uid, t => t.Amount.ToString())}
            };

            _statisticsInc.Fire("craft.item." + _selected.Uid);
            _analytics.Event(
                "game.craft.item",
                analyticsData
            );

            // The flag is cleared before SetRecipe; otherwise SetRecipe would return early and the
            // ingredient counts would not be redrawn after the ingredients were consumed.
            _isCrafting = false;
            SetRecipe(_selected);
            return true;
        }

        private bool CheckForUniqueBuildedItem()
        {
            // True for a Single item that is already in a chest, already built, or already in the
            // inventory.
            return _selected.Result.Item.Single && (_builder.IsItemInChest(_selected.Result.Thing.Uid) ||
                _builder.IsItemAlreadyBuilded(_selected.Result.Thing.Uid) ||
                _inventory.Contains(_selected.Result.Thing));
        }

        private bool CheckForUniqueTools()
        {
            // Tools count as unique too: a tool of this thing already in the inventory or in a
            // chest blocks crafting another.
            return _selected.Result.Item.Kind == ThingClass.Tools &&
                (_inventory.Contains(_selected.Result.Thing) || _builder.IsItemInChest(_selected.Result.Thing.Uid));
        }

        private void SetRecipe(Recipe recipe)
        {
            // Selections that arrive while crafting is in progress are dropped, and the current
            // recipe stays on screen.
            if (_isCrafting)
            {
                return;
            }

            System.Collections.Generic.List<UICraftInfoPanel.Icon> icons = new System.Collections.Generic.List<UICraftInfoPanel.Icon>();
            _selected = recipe;
            // Adds one icon per ingredient slot, with null for an empty slot so positions match
            // the recipe, then exactly one tool slot. Example: ingredients A, empty, B with tools
            // T1, T2 give the icons A, null, B, T1.
            foreach (Ingredient ingredient in recipe.Ingredients)
            {
                if (string.IsNullOrEmpty(ingredient.Thing.Uid))
                {
                    icons.Add(null);
                    continue;
                }

                Item item = _db.Get(ingredient.Thing);
                icons.Add(new UICraftInfoPanel.Icon
                {
                    Sprite = item.Icon,
                    Background = item.BackgroundIcon,
                    Name = item.Uid.Uid,
                    Require = ingredient.Amount,
                    Total = _inventory.Count(ingredient.Thing)
                });
            }

            // Only the first tool is displayed. It is required once and shows its count in the
            // inventory.
            if (recipe.Tools.Length > 0)
            {
                Item item = _db.Get(recipe.Tools[0]);
                icons.Add(new UICraftInfoPanel.Icon
                {
                    Sprite = item.Icon,
                    Background = item.BackgroundIcon,
                    Name = item.Uid.Uid,
                    Require = 1,
                    Total = _inventory.Count(recipe.Tools[0])
                });
            }
            else
            {
                icons.Add(null);
            }

            _panel.SetInfo(_localization.Get(recipe.Uid, "Name"), _localization.Get(recipe.Uid, "Description"), recipe.Icon, icons.ToArray());
            RefreshButton();
        }

        /// <summary>
        /// Holds the window signals this panel uses. Backpack opens the BackpackManager window with
        /// a string argument.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;

            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                this.Backpack = window.Window<BackpackManager, string>();
            }
        }
    }
}
