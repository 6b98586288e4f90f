/*
 * Switches between a choose-recipe placeholder and the recipe detail panel, and passes every
 * craft, study, in-progress and not-enough-level call and its callbacks on to the detail panel.
 * Which state is shown depends only on which Set method was called last.
 */
#region

using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Models;
using Things.Models;
using UnityEngine;

#endregion

namespace Survival.Views.Panels {
    public class UICraftStudiedInfoPanel : AbstractPanel {
        [SerializeField]
        private GameObject _chooseRecipePanel;

        [SerializeField]
        private UICraftShowRecipePanel _showRecipePanel;

        public void Listen( Action onCraft, Action onNotEnoughLevel, Action onStudy, Action onSpeedUpForGold, Action onSpeedUpForVideo, Action onStudyComplete, Action onResume ) {
            _showRecipePanel.Listen( onCraft, onNotEnoughLevel, onStudy, onSpeedUpForGold, onSpeedUpForVideo, onStudyComplete );
        }

        public void StartDisableTimer() {
            _showRecipePanel.StartDisableTimer();
        }

        public override void Unlisten() {
            _showRecipePanel.Unlisten();
        }

        /// <summary>
        /// Shows the placeholder and hides the details; SetRecipe does the reverse and then fills
        /// them.
        /// </summary>
        public void ResetRecipe() {
            _chooseRecipePanel.SetActive( true );
            _showRecipePanel.Deactivate();
        }

        /// <summary>
        /// Must run before SetCraft, because the detail panel stores the recipe here.
        /// </summary>
        public void SetRecipe( string header, string desc, Recipe recipe ) {
            _chooseRecipePanel.SetActive( false );
            _showRecipePanel.Activate();
            _showRecipePanel.Set( header, desc, recipe );
        }

        public void SetCraft( Containers.Controllers.StackContainer container, bool alreadyHave ) {
            _showRecipePanel.SetCraft( container, alreadyHave );
        }

        public void ShowHint( int count, string icon ) {
            _showRecipePanel.ShowHint( count, icon );
        }

        /// <summary>
        /// SetStudy maps to the detail panel's recipe-available state.
        /// </summary>
        public void SetStudy( int timer ) {
            _showRecipePanel.SetRecipeAvailable( timer );
        }

        public void SetStudyInProgress( int timer, int cost, string time ) {
            _showRecipePanel.SetRecipeInProgress( timer, cost, time );
        }

        public void SetNotEnoughLevel( string text, int cost ) {
            _showRecipePanel.SetNotEnoughLevel( text, cost );
        }
    }
}
