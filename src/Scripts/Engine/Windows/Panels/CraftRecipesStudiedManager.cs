/*
 * Shows the visible recipes, ordered by Order, and turns a slot choice into a RecipeSelect signal.
 * The recipe list is built once in the constructor and handed to the view, so slot indices match
 * list indices. While a study is reported in progress, choosing a slot only shows its text and
 * selects nothing. Step redraws the list with the player data from the last Listen at most once
 * per second of scaled game time.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using InteractableInterface.Signals;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;
using Things.Models;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIPanels;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class CraftRecipesStudiedManager : ICrafting, IStepable, IPanel
    {
        private readonly UICraftRecipesStudiedPanel _view;
        private readonly RecipeSelect _onSelect;
        private readonly List<Recipe> _recipes;
        private readonly PlayerManager _playerManager;
        private readonly UpdateInterfaceTree _updateInterface;
        private readonly RecipeStudyInProgress _recipeStudyInProgress;
        private readonly UnloadLevel _unloadLevel;

        private int _index = -1;
        private float _nextTimeRefresh;
        private Save.Models.PlayerJson _player;
        private bool _isStudyInProgress;

        public CraftRecipesStudiedManager(UICraftRecipesStudiedPanel view, Items items, PlayerManager playerManager, UpdateInterfaceTree updateInterface,
            RecipeStudyInProgress recipeStudyInProgress, UnloadLevel unloadLevel, RecipeSelect onSelect)
        {
            _view = view;
            _onSelect = onSelect;
            _playerManager = playerManager;
            _updateInterface = updateInterface;
            _recipeStudyInProgress = recipeStudyInProgress;
            _unloadLevel = unloadLevel;
            _recipes = items.Recipes.Where(r => r.IsVisible).OrderBy(r => r.Order).ToList();
            _player = _playerManager.GetPlayerJson();

            // The view is filled here only if player data already exists; Listen fills it again
            // with fresh data.
            if (_player != null)
            {
                _view.SetRecipes(_recipes, _player);
            }

            // These two subscriptions outlast Listen and Unlisten, and OnUnloadLevel removes them
            // when the level unloads.
            _recipeStudyInProgress.Listen(OnStudyInProgress);
            _unloadLevel.Listen(OnUnloadLevel);
        }

        public string Uid
        {
            get { return "CraftRecipesStudied"; }
        }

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
            _view.Listen(OnSlot);
            _player = _playerManager.GetPlayerJson();
            _view.SetRecipes(_recipes, _player);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnUnloadLevel()
        {
            _recipeStudyInProgress.Unlisten(OnStudyInProgress);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        private void OnStudyInProgress(bool cond)
        {
            _isStudyInProgress = cond;
        }

        private void OnSlot(int index)
        {
            _view.Deselect();

            // During a study, a valid slot only shows its text and the view stays deselected.
            if (_isStudyInProgress)
            {
                if (index > -1)
                {
                    _view.ShowText(index);
                }

                return;
            }

            if (index < 0)
            {
                return;
            }

            _view.Select(index);

            // The selection is fired 0.1 s later, with DOTween's ignoreTimeScale set so the delay
            // also runs when the time scale is zero. The lambda captures the index, so the recipe
            // at that position is sent.
            DG.Tweening.DOVirtual.DelayedCall(0.1f, () =>
                {
                    _onSelect.Fire(_recipes[index]);
                    _updateInterface.Fire();
                }, true);
        }

        public void FocusOnRecipie(string value)
        {
            // An empty value or an unknown Uid gives -1, which only clears the selection.
            _index = string.IsNullOrEmpty(value) ? -1 : _recipes.FindIndex(f => f.Uid == value);
            OnSlot(_index);
        }

        public bool IsPaused
        {
            get { return !_view.gameObject.activeInHierarchy; }
        }

        public void Step()
        {
            // Time.time is scaled game time, so the refresh slows or stops along with the time
            // scale.
            if (Time.time >= _nextTimeRefresh)
            {
                _view.Refresh(_recipes, _player);
                _nextTimeRefresh = Time.time + 1f;
            }
        }
    }
}
