/*
 * Supplies a station's recipe list to an upgradable-recipes panel view and turns slot clicks into
 * recipe-selection signals. SetStation builds the list. Listen then passes the stored station and
 * list to the view, so SetStation must run before Listen for the view to receive them. Slot
 * indices from the view index straight into that same list. While listening, a reset signal clears
 * the view's selection.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Survival.GlobalMap;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class RecipesUpgradableManager : ICrafting, IPanel
    {
        private readonly UIRecipesUpgradablePanel _view;

        private readonly StationRecipeSelect _onSelect;

        private StationInstance _station;
        private List<StationRecipe> _recipes;

        private readonly StationRecipeReset _recipeReset;
        private GlobalMapManager _mapManager;

        public RecipesUpgradableManager(UIRecipesUpgradablePanel view, StationRecipeSelect onSelect, GlobalMapManager mapManager, StationRecipeReset recipeReset)
        {
            _onSelect = onSelect;
            _view = view;
            _recipeReset = recipeReset;
            _mapManager = mapManager;
        }

        public string Uid
        {
            get { return "RecipesUpgradable"; }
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
            _recipeReset.Listen(OnReset);
            _view.Listen(OnSlot, OnLowLevel);
            _view.SetRecipes(_station, _recipes);
            _view.Deselect();
        }

        public void Unlisten()
        {
            _recipeReset.Unlisten(OnReset);

            _view.Unlisten();
        }

        private void OnSlot(int index)
        {
            _view.Select(index);
            // Index is a position in _recipes, which matches the view because the view was filled
            // from this same list in Listen.
            _onSelect.Fire(_recipes[index]);
        }

        private void OnLowLevel(int index)
        {
            _view.ShowText(index);
        }

        private void OnReset()
        {
            _view.Deselect();
        }

        public void SetStation(StationInstance value)
        {
            _station = value;
            // A station named Radar keeps at most one recipe per region that the map manager
            // reports as open to discovery, in the order of those regions. Any other station gets
            // all of its recipes, sorted by ascending Level.
            if (value.Name == "Radar")
            {
                _recipes = new List<StationRecipe>();
                var regionUids = _mapManager.GetAvailableToDiscoverRegions();
                foreach (var regionUid in regionUids)
                {
                    foreach (var sr in value.Recipes)
                    {
                        // Matches on the second dot-separated part of the first result item's uid,
                        // so an item uid like a.7 matches region 7. The break keeps only the first
                        // matching recipe for each region.
                        if (sr.Result[0].Item.Uid.Uid.Split('.')[1] == regionUid.ToString())
                        {
                            _recipes.Add(sr);
                            break;
                        }
                    }
                }
            }
            else
            {
                // ToList builds a new list, so the sort below does not reorder the station's own
                // Recipes collection.
                _recipes = value.Recipes.ToList();
                _recipes.Sort((a, b) => a.Level.CompareTo(b.Level));
            }
        }
    }
}
