/*
 * Lists recipes as slots that are created from a prefab when needed and reused on later calls.
 * Each slot is shown as locked, not yet unlocked, or unlocked with a studied flag, based on the
 * player's level, learned recipe uids and study timers. Selecting a slot highlights it and
 * remembers its index for Deselect. SetRecipes fires the interface tree update after the list is
 * built.
 */
#region

using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Save.Models;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

#endregion

namespace Survival.Views.UIPanels {
    public class UICraftRecipesStudiedPanel : AbstractPanel {
        [SerializeField]
        private Scrollbar _scroll;

        [SerializeField]
        private UICraftRecipeStudiedSlot _recipePrefab;

        [SerializeField]
        private Transform _recipesContainer;

        [Inject]
        private LocalizationManager _localization;

        [Inject]
        private DiContainer _container;

        [Inject]
        private UpdateInterfaceTree _interactableUpdate;

        /// <summary>
        /// New slots' interactables are only ever added here, never removed.
        /// </summary>
        private List<InteractableComponent>      _interactables = new List<InteractableComponent>();
        private List<UICraftRecipeStudiedSlot> _recipeSlots   = new List<UICraftRecipeStudiedSlot>();

        private Action<int> _onSelect;

        /// <summary>
        /// -1 means no slot has been selected yet.
        /// </summary>
        private          int  _previous = -1;
        private readonly int  SHOW     = Animator.StringToHash( "Show" );

        /// <summary>
        /// The callback is stored and handed to slots on the next SetRecipes; slots wired earlier
        /// keep the callback they had.
        /// </summary>
        public void Listen( Action<int> onSelect ) {
            _onSelect = onSelect;
        }

        public override void Unlisten() {
            foreach ( var recipeSlot in _recipeSlots ) {
                recipeSlot.Unlisten();
            }

            _onSelect = null;
        }

        public void Refresh( List<Recipe> recipes, PlayerJson player ) {
            // Loops over every slot, including slots hidden by a shorter list, so recipes needs at
            // least _recipeSlots.Count entries.
            for ( var i = 0; i < _recipeSlots.Count; i++ ) {
                SetRecipe( i, recipes[i], player );
            }
        }

        public void SetRecipes( List<Recipe> recipes, PlayerJson player ) {
            // Every slot is hidden first, then only as many as there are recipes are shown again.
            foreach ( var recipeSlot in _recipeSlots ) {
                recipeSlot.gameObject.SetActive( false );
            }

            int i = 0;
            foreach ( var recipe in recipes ) {
                int index = i;
                if ( _recipeSlots.Count <= index ) {
                    var slot = _container.InstantiatePrefab( _recipePrefab ).GetComponent<UICraftRecipeStudiedSlot>();
                    slot.transform.SetParent( _recipesContainer, false );
                    var interactable = slot.GetComponent<InteractableComponent>();
                    // The uid is set only when a slot is created, not when an existing slot is
                    // reused.
                    interactable.SetComponentUid( recipe.Uid );
                    _interactables.Add( interactable );
                    slot.Deselect();
                    _recipeSlots.Add( slot );
                }

                _recipeSlots[index].gameObject.SetActive( true );
                _recipeSlots[index].Listen( index, _onSelect );
                SetRecipe( index, recipe, player );

                i++;
            }

            _interactableUpdate.Fire();
        }

        private void SetRecipe( int index, Recipe recipe, PlayerJson player ) {
            // The displayed level is recipe.Level + 1. A player at level 2 passes this check for
            // recipe level 3, while a recipe at level 4 is locked and shows "… 5".
            var enough = player.Level + 1 >= recipe.Level;
            var text   = _localization.Get( "Recipe.RequiredLevel" );
            text = $"{text} {recipe.Level + 1}";

            if ( !enough ) {
                // A locked slot shows the lock icon, is marked locked and has its listener
                // removed.
                _recipeSlots[index].Set( text, "lock_icon_02", true );
                _recipeSlots[index].Unlisten();
                return;
            }

            // At one level ahead, a recipe opens only if its uid is in RecipeUids. If not (player
            // 2, recipe 3), the slot shows the required-level text with the recipe icon, marked
            // not enough.
            enough = player.Level >= recipe.Level || player.RecipeUids.Contains( recipe.Uid );
            var recepyText = enough ? _localization.Get( recipe.Uid, "Name" ) : text;
            _recipeSlots[index].Set( recepyText, recipe.Icon, enough );
            var studied = false;
            if ( enough ) {
                // The study deadline sits at the same index as the uid; a recipe open only by
                // level has no uid entry, so studied stays false.
                var i = player.RecipeUids.FindIndex( r => r == recipe.Uid );
                if ( i > -1 ) {
                    studied = player.RecipeTimers[i] <= DateTime.Now.Ticks;
                }

                _recipeSlots[index].Set( studied );
            }
        }

        /// <summary>
        /// Select does not clear the previously selected slot; Deselect does that.
        /// </summary>
        public void Select( int index ) {
            _recipeSlots[index].Select();
            _previous = index;
        }

        public void Deselect() {
            // _previous is not reset, so calling Deselect again reaches the same slot.
            if ( _previous != -1 ) {
                _recipeSlots[_previous].Deselect();
            }
        }

        /// <summary>
        /// Plays the animator state cached in SHOW on the chosen slot.
        /// </summary>
        public void ShowText( int index ) {
            var current = _recipeSlots[index];
            current.ShowText( SHOW);
        }
    }
}
