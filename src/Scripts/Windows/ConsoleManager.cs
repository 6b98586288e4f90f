/*
 * Shows a "gained item" notice in the console view each time an AddItemMessage signal reports a
 * thing and a count. It also re-reads the localized format text when the language changes. If the
 * view is inactive in the hierarchy when a message arrives, the show is wrapped in a closure and
 * stored in _shows. The next Step replays the stored closures, and IsPaused reports that same
 * inactive state. The three subscriptions made in the constructor are removed when the level
 * unloads. Listen and Unlisten are empty, so the subscriptions last from construction until the
 * level unloads, not while the panel is listening.
 */
#region Imports

using System;
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Views;
using Things.Models;
using UnityEngine;
using Zenject;

#endregion

namespace Survival.Windows
{
    public class ConsoleManager : IHud, IStepable, IPanel
    {
        #region Properties

        private readonly UIConsoleView _view;

        private readonly Items _db;
        private readonly LocalizationManager _localization;
        private readonly AddMessage _addMessage;
        private readonly AddItemMessage _addItemMessage;
        private readonly LocalizationSignal.OnLanguageChanged _languageChanged;
        private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;

        /// <summary>
        /// Shows deferred while the view is inactive, each closure holding its own item and count;
        /// Step runs them and then empties the list.
        /// </summary>
        private readonly List<Action> _shows = new List<Action>();

        #endregion

        #region Constructors

        public ConsoleManager(UIConsoleView view, Items db, LocalizationManager localization,
            AddItemMessage addItemMessage, LoadLevelManager.Signals.UnloadLevel unloadLevel,
            LocalizationSignal.OnLanguageChanged languageChanged)
        {
            _view = view;
            _db = db;
            _localization = localization;
            _addItemMessage = addItemMessage;
            _languageChanged = languageChanged;
            _unloadLevel = unloadLevel;
            _unloadLevel.Listen(OnUnloadLevel);
            _addItemMessage.Listen(Show);
            _languageChanged.Listen(SetLable);
            // Applies the label once now, so the view has text before any language change arrives.
            SetLable();
        }

        #endregion

        #region Methods

        public string Uid => "Console";

        private void SetLable()
        {
            _view.SetLable(_localization.Get("Console", "GainedItemFormat"));
        }

        private void Show(ThingType item, int count)
        {
            // activeInHierarchy is also false when a parent object is inactive, so a hidden parent
            // defers the notice too.
            if (!_view.gameObject.activeInHierarchy)
            {
                _shows.Add(() => { ShowNow(item, count); });
                return;
            }

            ShowNow(item, count);
        }

        private void ShowNow(ThingType thing, int count)
        {
            var item = _db.Get(thing);
            // A thing with no entry in _db produces no notice and no error.
            if (item == null || _view == null)
            {
                return;
            }

            // The display name is looked up under the item's uid as the key with "Name" as the
            // entry.
            _view.Show(item.Icon, _localization.Get(item.Uid.Uid, "Name"), count, item.BackgroundIcon);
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
        }

        public void Unlisten()
        {
        }

        /// <summary>
        /// Removes the same three delegates that the constructor registered; after this, gained
        /// items are no longer shown and the label no longer follows the language.
        /// </summary>
        private void OnUnloadLevel()
        {
            _unloadLevel.Unlisten(OnUnloadLevel);
            _addItemMessage.Unlisten(Show);
            _languageChanged.Unlisten(SetLable);
        }

        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        /// <summary>
        /// For example, two messages arriving while hidden add two entries; one Step shows both in
        /// arrival order and clears the list.
        /// </summary>
        public void Step()
        {
            if (_shows.Count > 0)
            {
                foreach (var action in _shows)
                {
                    action();
                }

                _shows.Clear();
            }
        }

        #endregion
    }
}
