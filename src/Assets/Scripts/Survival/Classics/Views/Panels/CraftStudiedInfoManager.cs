/*
 * Drives the recipe detail panel. It decides whether the selected recipe must be bought, studied,
 * is being studied, or can be crafted, and it acts on the player's choice. Player progress lives
 * in two parallel lists on the player record, RecipeUids and RecipeTimers, both addressed by
 * _recipeIndex. A timer of long.MaxValue marks a recipe that is unlocked but not yet studied, and
 * any other value is the tick deadline of its study. Listen must run first, since it loads the
 * player record and restores any running study. Each state change then ends in SetRecipe, which
 * redraws the view from the lists, and Step ticks the countdown about once a second while a study
 * runs.
 */
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Utils;
using Adrvertise;
using Advertising.Enums;
using Construct.Model;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Dublons.Signals;
using Plugins.Extensions.Acme.Utils;
using Save.Models;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class CraftStudiedInfoManager : ICrafting, IStepable
    {
        private readonly UICraftStudiedInfoPanel _view;
        private readonly StackContainer _container;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly RecipeSelect _select;
        private readonly LocalizationManager _localization;
        private readonly AddItemGroup _addItems;
        private readonly Transitions _transitions;
        private readonly Builder _builder;
        private readonly HudBeltManager _beltManager;
        private readonly PlayerManager _playerManager;
        private readonly DublonSignals _signals;
        private readonly AdvertiseShow _advertise;
        private readonly StatisticsInc _statisticsInc;
        private readonly Items _items;
        private readonly RecipeStudyInProgress _studyInProgress;
        private readonly CraftBuilding _craftBuilding;
        private readonly OnBack _onBack;
        private readonly FindConstructionPlace _findConstructionPlace;

        /// <summary>
        /// Recipe currently shown; it stays null until SetRecipe first runs, which is why Refresh
        /// and SendRecipeCraftAnalytics check for null.
        /// </summary>
        private Recipe _recipe;
        private PlayerJson _player;
        private bool _isStudyInProgress;
        /// <summary>
        /// Position of _recipe in the player's RecipeUids and RecipeTimers lists, or -1 when the
        /// player does not have it; SetRecipe recomputes it, and CheckStudyInProgress may point it
        /// at the running study.
        /// </summary>
        private int _recipeIndex;
        /// <summary>
        /// Game time at which Step next redraws the countdown.
        /// </summary>
        private float _nextTimeUpdate;

        public CraftStudiedInfoManager(
            UICraftStudiedInfoPanel view,
            RecipeSelect select,
            LocalizationManager localization,
            AddItemGroup addItems,
            Transitions transitions,
            Builder builder,
            HudBeltManager beltManager,
            PlayerManager playerManager,
            DublonSignals signals,
            AdvertiseShow advertise,
            StatisticsInc statisticsInc,
            Items items,
            RecipeStudyInProgress studyInProgress,
            StackContainer container,
            CraftBuilding craftBuilding,
            OnBack onBack,
            FindConstructionPlace findConstructionPlace,
            AnalyticsRaft analyticsRaft
        )
        {
            _view = view;
            _container = container;
            _analyticsRaft = analyticsRaft;
            _select = select;
            _localization = localization;
            _addItems = addItems;
            _transitions = transitions;
            _builder = builder;
            _beltManager = beltManager;
            _playerManager = playerManager;
            _signals = signals;
            _advertise = advertise;
            _statisticsInc = statisticsInc;
            _items = items;
            _studyInProgress = studyInProgress;
            _craftBuilding = craftBuilding;
            _onBack = onBack;
            _findConstructionPlace = findConstructionPlace;
        }

        #region IPanel

        public string Uid => "CraftStudiedInfo";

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
            _view.Listen(
                OnCraft,
                OnNotEnoughLevel,
                OnStudy,
                OnSpeedUpForGold,
                OnSpeedUpForVideo,
                OnStudyComplete,
                Refresh
            );
            _select.Listen(SetRecipe);
            // The player record has to be loaded before ResetRecipe, which reads its timers.
            _player = _playerManager.GetPlayerJson();
            ResetRecipe();
            _nextTimeUpdate = Time.time + 1f;
        }


        public void Unlisten()
        {
            _view.Unlisten();
            _select.Unlisten(SetRecipe);
        }

        #endregion

        /// <summary>
        /// Step only runs while the panel is in the active hierarchy and a study is running.
        /// </summary>
        public bool IsPaused => !(_view.gameObject.activeInHierarchy && _isStudyInProgress);

        public void Step()
        {
            if (Time.time < _nextTimeUpdate)
            {
                return;
            }

            // Advances the threshold by exactly one second instead of resetting it from the
            // current time, so after a long frame gap Step redraws on successive calls until the
            // threshold catches up.
            _nextTimeUpdate++;
            SetStudyInProgress();
        }

        private void SetStudyInProgress()
        {
            // Remaining study time in ticks; zero or below means the deadline has passed and the
            // study is finished.
            var delta = _player.RecipeTimers[_recipeIndex] - DateTime.Now.Ticks;
            if (delta <= 0)
            {
                OnStudyComplete();
                return;
            }

            var speedUp = TimeUtil.GetHDSFromSecons(_recipe.SpeedUpTime);
            speedUp = $"- {speedUp}";

            // Truncates to whole seconds, so 25,000,000 ticks gives 2 seconds, and the gold price
            // is derived from that count.
            var time = (int) (delta / TimeSpan.TicksPerSecond);
            _view.SetStudyInProgress(time, Cost.GetInt(time), speedUp);
        }

        private void SetRecipe(Recipe recipe)
        {
            _recipe = recipe;
            // FindIndex gives -1 when the recipe is not in the player's list; every timer lookup
            // below relies on this index.
            _recipeIndex = _player.RecipeUids.FindIndex(r => r == _recipe.Uid);
            var title = _localization.Get(recipe.Uid, "Name");
            var subtitle = _localization.Get(recipe.Uid, "Description");
            _view.SetRecipe(title, subtitle, recipe);

            // Below the recipe's level, only recipes already in the player's list get past the buy
            // prompt.
            var level = _player.Level >= recipe.Level;
            if (!level)
            {
                if (!_player.RecipeUids.Contains(recipe.Uid))
                {
                    // The level shown is recipe.Level + 1, so a recipe with Level 4 displays 5.
                    var levelReq = _localization.Get("RecipesStudied.Unlock.LevelRequired") +
                                   " " + (recipe.Level + 1);
                    _view.SetNotEnoughLevel(levelReq, recipe.UnlockCost);
                    return;
                }
                else
                {
                    // long.MaxValue marks a recipe bought but not studied; a past deadline falls
                    // through to crafting.
                    if (_player.RecipeTimers[_recipeIndex] != long.MaxValue)
                    {
                        var study = _player.RecipeTimers[_recipeIndex] <= DateTime.Now.Ticks;
                        if (!study)
                        {
                            SetStudyInProgress();
                            return;
                        }
                    }
                    else
                    {
                        _view.SetStudy(recipe.Time);
                        return;
                    }
                }
            }
            else if (_recipeIndex > -1)
            {
                if (_player.RecipeTimers[_recipeIndex] == long.MaxValue)
                {
                    _view.SetStudy(recipe.Time);
                    return;
                }

                var study = _player.RecipeTimers[_recipeIndex] <= DateTime.Now.Ticks;
                if (!study)
                {
                    SetStudyInProgress();
                    return;
                }
            }
            else
            {
                // The level is met but the recipe is not in the player's lists, so it is offered
                // for study.
                _view.SetStudy(recipe.Time);
                return;
            }

            // A tool already held, or a single-instance item already owned or built, is flagged so
            // the view can treat the recipe as unique.
            var uniqueRecipe = CheckForUniqueTools() || CheckForUniqueBuildedItem();

            _view.SetCraft(_container, uniqueRecipe);
        }

        private void OnSpeedUpForVideo()
        {
            _advertise.ShowVideo(
                "Recipes.Study.SpeedUpForVideo",
                OnVideoShow,
                _recipe.Uid
            );
        }

        /// <summary>
        /// Only a fully watched video shortens the study; every other result is ignored.
        /// </summary>
        private void OnVideoShow(Result result)
        {
            if (result != Result.Finished)
            {
                return;
            }

            // Moves the deadline earlier by SpeedUpTime seconds; for example, 600 seconds
            // subtracts 6,000,000,000 ticks.
            _player.RecipeTimers[_recipeIndex] -= _recipe.SpeedUpTime * TimeSpan.TicksPerSecond;
            // When the new deadline has already passed, the running flag is cleared here, and
            // Refresh then sees a past timer and shows crafting.
            if (_player.RecipeTimers[_recipeIndex] <= DateTime.Now.Ticks)
            {
                SetStudyInProgress(false);
            }

            SendRecipeCraftAnalytics();

            Refresh();
            _view.StartDisableTimer();
        }

        private void OnSpeedUpForGold()
        {
            // The price is fixed from the time remaining at the moment of the click, using the
            // same Cost.GetInt conversion as the countdown display.
            var delta = _player.RecipeTimers[_recipeIndex] - DateTime.Now.Ticks;
            SendRecipeCraftAnalytics();
            // UnlockRecipe is handed to the currency signal as its callback; for a known recipe,
            // that sets the deadline to now.
            _signals.DublonSubtract.Fire(
                Cost.GetInt((int) (delta / TimeSpan.TicksPerSecond)),
                UnlockRecipe,
                null,
                "recipe_study_speedup");
        }

        private void OnCraft()
        {
            var success = true;
            // Each ingredient with an item must be in the container in at least its amount, and
            // the first shortfall stops the check.
            foreach (var ingr in _recipe.Ingredients)
            {
                if (ingr.Item == null)
                {
                    continue;
                }

                if (_container.Count(ingr.Thing) < ingr.Amount)
                {
                    success = false;
                    break;
                }
            }

            if (success)
            {
                // A fresh cell carries the result so it can be handed either to building placement
                // or to the belt.
                var cell = new Cell();
                cell.Put(_recipe.Result.Item, _recipe.Result.Amount);

                // Buildings are placed in the world instead of being added to the inventory, so
                // the panel closes and placement starts.
                if (cell.Thing.Kind == ThingClass.Build)
                {
                    _analyticsRaft.OnCraftBuilding(cell.Thing.Uid.Uid);
                    _onBack.Fire();
                    _findConstructionPlace.Fire(cell.Thing.Uid.Uid);
                    // Captures the recipe now, so the callbacks act on it even if _recipe changes
                    // while the player places the building.
                    var recipe = _recipe;
                    _craftBuilding.Fire(cell, () => OnBuildSucces(recipe), () => OnBuildCancel(recipe));
                }
                else
                {
                    // Ingredients are only taken once the item lands, in OnCraftSuccess.
                    _addItems.Fire(new[] {cell}, 1f, "Belt", OnCraftSuccess);
                }
            }
            else
            {
                _transitions.Alert.Fire("NotEnoughProducts");
            }
        }

        /// <summary>
        /// Ingredients are removed only after placement succeeds, so a cancelled placement costs
        /// nothing.
        /// </summary>
        private void OnBuildSucces(Recipe recipe)
        {
            Debug.Log("[CraftStudiedInfoManager] OnBuildSucces");
            RemoveIngridients(recipe);
            _statisticsInc.Fire($"craft.item.{recipe.Uid}");
        }

        private void OnBuildCancel(Recipe recipe)
        {
            Debug.Log("[CraftStudiedInfoManager] OnBuildCancel");
            // Reopens the crafting window on the same recipe after placement is cancelled.
            _transitions.Crafting.Fire(recipe.Uid);
        }

        private void OnCraftSuccess()
        {
            RemoveIngridients(_recipe);
            _view.ShowHint(_recipe.Result.Amount, _recipe.Icon);
            _statisticsInc.Fire($"craft.item.{_recipe.Uid}");
            // Redraws the panel, because the container changed and the result may now count as
            // unique.
            SetRecipe(_recipe);
            _beltManager.OnBelt(_recipe.Result.Item);
        }

        /// <summary>
        /// Mirrors the check in OnCraft by skipping ingredients without an item.
        /// </summary>
        private void RemoveIngridients(Recipe recipe)
        {
            foreach (var ingr in recipe.Ingredients)
            {
                if (ingr.Item == null)
                {
                    continue;
                }

                _container.Remove(ingr.Thing, ingr.Amount);
            }
        }

        private void OnNotEnoughLevel()
        {
            SendRecipeCraftAnalytics();
            // Buying the recipe costs its UnlockCost, with UnlockRecipe as the callback.
            _signals.DublonSubtract.Fire(_recipe.UnlockCost, UnlockRecipe, null, "recipe_buy");
        }

        private void OnStudy()
        {
            // Only one study can run at a time across all recipes, because this flag is not kept
            // per recipe.
            if (_isStudyInProgress)
            {
                _transitions.Alert.Fire("StudyInProgress");
                return;
            }

            // A new recipe is appended to both lists together so they stay aligned by index;
            // _recipeIndex stays -1 until Refresh recomputes it through SetRecipe.
            if (_recipeIndex == -1)
            {
                _player.RecipeUids.Add(_recipe.Uid);
                // The deadline is now plus Time seconds in ticks; for example, 120 seconds adds
                // 1,200,000,000 ticks.
                _player.RecipeTimers.Add(DateTime.Now.Ticks + _recipe.Time * TimeSpan.TicksPerSecond);
            }
            else
            {
                _player.RecipeTimers[_recipeIndex] = DateTime.Now.Ticks + _recipe.Time * TimeSpan.TicksPerSecond;
            }

            SetStudyInProgress(true);

            Refresh();
        }

        /// <summary>
        /// Returns the recipe uid and the whole seconds left for the current index, or null when
        /// there is no index, no timers, or under one second left, since truncation turns 0.9
        /// seconds into 0.
        /// </summary>
        public StudyTimers GetStudyTimer()
        {
            if (_recipeIndex == -1)
            {
                return null;
            }

            if (_player == null || _player.RecipeTimers == null || _player.RecipeTimers.Count < 1)
            {
                return null;
            }

            var delta = _player.RecipeTimers[_recipeIndex] - DateTime.Now.Ticks;
            var time = (int) (delta / TimeSpan.TicksPerSecond);
            if (time <= 0)
            {
                return null;
            }

            var studyTime = new StudyTimers(_player.RecipeUids[_recipeIndex], time);
            return studyTime;
        }

        private void Refresh()
        {
            if (_recipe != null)
            {
                SetRecipe(_recipe);
            }
        }

        /// <summary>
        /// Sets the local flag and fires the same value on the RecipeStudyInProgress signal,
        /// keeping the two in step.
        /// </summary>
        private void SetStudyInProgress(bool cond)
        {
            _isStudyInProgress = cond;
            _studyInProgress.Fire(cond);
        }

        private void OnStudyComplete()
        {
            // Reached from the countdown when the deadline passes, and also wired to the view as a
            // callback.
            SendRecipeCraftAnalytics();
            SetStudyInProgress(false);
            Refresh();
        }

        private void SendRecipeCraftAnalytics()
        {
            if (_recipe != null)
            {
                _analyticsRaft.OnStudyRecipe(_recipe.Uid);
            }
        }

        /// <summary>
        /// Finds the first timer that is in the future and is not the unstudied marker, marks the
        /// study as running and points _recipeIndex at it; when no study is running, both fields
        /// are left as they were.
        /// </summary>
        private void CheckStudyInProgress()
        {
            var recipeIndex = 0;
            foreach (var timer in _player.RecipeTimers)
            {
                if (timer > DateTime.Now.Ticks && timer != long.MaxValue)
                {
                    SetStudyInProgress(true);
                    _recipeIndex = recipeIndex;
                    return;
                }

                recipeIndex++;
            }
        }

        private void UnlockRecipe()
        {
            // A recipe bought before it was known is added with the unstudied marker, so SetRecipe
            // offers to study it next.
            if (_recipeIndex == -1)
            {
                _player.RecipeUids.Add(_recipe.Uid);
                _player.RecipeTimers.Add(long.MaxValue);
            }
            else
            {
                // For a known recipe, setting the deadline to now ends the study, which is how the
                // gold speed-up completes it.
                _player.RecipeTimers[_recipeIndex] = DateTime.Now.Ticks;
                SetStudyInProgress(false);
            }

            // Persists the player record before redrawing.
            _playerManager.Save();
            SetRecipe(_recipe);
        }

        private void ResetRecipe()
        {
            CheckStudyInProgress();
            if (_isStudyInProgress)
            {
                var receipt = _player.RecipeUids[_recipeIndex];


                // First throws if no recipe in Items matches the stored uid.
                var recipe = _items.Recipes.First(r => r.Uid == receipt);
                SetRecipe(recipe);
            }
            else
            {
                _view.ResetRecipe();
            }
        }

        /// <summary>
        /// True for a single-instance result that is already in a chest, already built, or in the
        /// container.
        /// </summary>
        private bool CheckForUniqueBuildedItem()
        {
            return _recipe.Result.Item.Single &&
                   (_builder.IsItemInChest(_recipe.Result.Thing.Uid) ||
                    _builder.IsItemAlreadyBuilded(_recipe.Result.Thing.Uid) ||
                    _container.Contains(_recipe.Result.Thing));
        }

        /// <summary>
        /// True for a tool result that is already held in the container or in a chest.
        /// </summary>
        private bool CheckForUniqueTools()
        {
            return (_recipe.Result.Item.Kind == ThingClass.Tools &&
                    (_container.Contains(_recipe.Result.Thing) ||
                     _builder.IsItemInChest(_recipe.Result.Thing.Uid)));
        }

        /// <summary>
        /// Holds the signals that open the alert popup and the crafting window, each taking a
        /// string argument.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;
            public readonly OpenSignal<CraftingStudiedManager, string> Crafting;

            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
                Crafting = window.Window<CraftingStudiedManager, string>();
            }
        }

        /// <summary>
        /// Uid and whole seconds remaining of the running study, as returned by GetStudyTimer.
        /// </summary>
        public class StudyTimers
        {
            public string Receipt;
            public int Time;

            public StudyTimers(string receipt, int time)
            {
                Receipt = receipt;
                Time = time;
            }
        }
    }
}
