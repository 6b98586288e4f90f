/*
 * Shows a recipe's header, description and result item, and holds four sub-panels: craft, study,
 * study in progress and not enough level. Each state method turns on exactly one sub-panel, turns
 * off the other three, and then fills the one it turned on. Listen and Unlisten send callbacks to
 * all four at once, whichever is visible. Set must run before SetCraft, because it stores the
 * recipe that SetCraft hands to the craft sub-panel.
 */
#region

using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Controllers;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Survival.Views.Panels {
    public class UICraftShowRecipePanel : MonoBehaviour {
        [SerializeField]
        private Text _header;

        [SerializeField]
        private Text _description;

        [SerializeField]
        private UIUpgradableResultSlot _resultSlot;

        [SerializeField]
        private CraftStudiedCraftSubPanel _craft;

        [SerializeField]
        private CraftStudiedStudySubPanel _study;

        [SerializeField]
        private CraftStudiedStudyInProgressSubPanel _studyInProgress;

        [SerializeField]
        private CraftStudiedNotEnoughLevelSubPanel _notEnoughLevel;

        /// <summary>
        /// Null until Set is called; SetCraft reads it.
        /// </summary>
        private Recipe _recipe;

        public void Set( string header, string desc, Recipe recipe ) {
            _header.text = header;
            _description.text = desc;
            // The result slot always shows the item with a count of 0 and enabled.
            _resultSlot.Set( recipe.Result.Item, 0, true );
            _recipe = recipe;
        }

        /// <summary>
        /// Every sub-panel is wired at once, so switching states later needs no rewiring.
        /// </summary>
        public void Listen( Action onCraft, Action onNotEnoughLevel, Action onStudy, Action onSpeedUpForGold, Action onSpeedUpForVideo, Action onStudyComplete ) {
            _craft.Listen( onCraft );
            _notEnoughLevel.Listen( onNotEnoughLevel );
            _study.Listen( onStudy );
            _studyInProgress.Listen( onSpeedUpForGold, onSpeedUpForVideo, onStudyComplete );
        }

        public void StartDisableTimer() {
            _studyInProgress.StartDisableTimer();
        }

        public void Unlisten() {
            _craft.Unlisten();
            _notEnoughLevel.Unlisten();
            _study.Unlisten();
            _studyInProgress.Unlisten();
        }

        /// <summary>
        /// The panel is activated before it is filled, so its own Set runs on an active object.
        /// </summary>
        public void SetCraft( StackContainer container, bool alreadyHave ) {
            _craft.Activate();
            _study.Deactivate();
            _studyInProgress.Deactivate();
            _notEnoughLevel.Deactivate();
            _craft.SetCraft( _recipe, container, alreadyHave );
        }

        /// <summary>
        /// Hints go only to the craft sub-panel and are not shown in the other states.
        /// </summary>
        public void ShowHint( int count, string icon ) {
            _craft.ShowHint( count, icon );
        }

        /// <summary>
        /// "Available" means the study sub-panel is shown with its duration in seconds.
        /// </summary>
        public void SetRecipeAvailable( int timer ) {
            _craft.Deactivate();
            _study.Activate();
            _studyInProgress.Deactivate();
            _notEnoughLevel.Deactivate();
            _study.Set( timer );
        }

        /// <summary>
        /// The cost and time strings are passed straight through to the gold and video speed-up
        /// labels.
        /// </summary>
        public void SetRecipeInProgress( int timer, int cost, string time ) {
            _craft.Deactivate();
            _study.Deactivate();
            _studyInProgress.Activate();
            _notEnoughLevel.Deactivate();
            _studyInProgress.Set( timer, cost, time );
        }

        public void SetNotEnoughLevel( string text, int cost ) {
            _craft.Deactivate();
            _study.Deactivate();
            _studyInProgress.Deactivate();
            _notEnoughLevel.Activate();
            _notEnoughLevel.Set( text, cost );
        }
    }
}
