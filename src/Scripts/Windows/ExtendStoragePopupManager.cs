/*
 * Shows a not-enough-space popup for a storage and lets the player pay currency to enlarge it.
 * Open stores the storage, its type and the callbacks, then Show works out the next size and cost
 * from the settings and refreshes the view. Paying goes through the dublon subtract signal, whose
 * success callback runs the extend action. Dismissing runs the decline action instead, and both
 * paths then fire the back signal.
 */
#region Imports

using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Drag;
using Survival.Views.UIView;
using Dublons.Signals;
using UnityEngine;
using Zenject;
using IStorage = Containers.IStorage;

#endregion

namespace Survival.Windows
{
    public class ExtendStoragePopupManager
        : AbstractWindowManager, IOpen<ExtendStoragePopupManager.Data>, IPopUp
    {
        #region Types

        /// <summary>
        /// Payload for Open: Actions[0] is the required extend callback, Actions[1] an optional
        /// decline callback, and Type keys both the size settings and the spend tag.
        /// </summary>
        public class Data
        {
            public Action[] Actions;
            public IStorage Storage;
            public string Type;
        }

        #endregion

        #region Properties

        private readonly UINotEnoughSpacePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly ExtendableBackpackSettings _settings;
        private readonly DublonSignals _dublonSignals;

        /// <summary>
        /// RefreshNext leaves this unchanged when the storage is already at its maximum size.
        /// </summary>
        private int _nextCost;
        private int _nextSize;
        private Action _onExtend;
        private Action _onNotExtend;
        private IStorage _storage;
        private string _type;

        #endregion

        #region Constructors

        public ExtendStoragePopupManager(
            UINotEnoughSpacePopup view, OnBack onBack, ExtendableBackpackSettings settings, 
            LocalizationManager localization, DublonSignals dublonSignals
        ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _settings = settings;
            _dublonSignals = dublonSignals;
        }

        #endregion

        #region Methods

        public override void Listen()
        {
            // Three of the four view callbacks dismiss through OnClose, and only one starts the
            // purchase.
            _view.Listen(OnClose, OnClose, OnExtend, OnClose);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// Open must have run first, since RefreshNext reads _storage and _type.
        /// </summary>
        public override void Show()
        {
            RefreshNext(out var description);
            _view.Refresh(description, _nextCost);
            base.Show();
        }

        private void OnClose()
        {
            _onNotExtend();
            _onBack.Fire();
        }

        private void OnExtend()
        {
            // The tag is the type plus a suffix, so type "backpack" gives "backpack_extension".
            // OnEnoughDublons is the success callback.
            _dublonSignals.DublonSubtract.Fire(_nextCost, OnEnoughDublons, null, _type + "_extension");
        }

        private void OnEnoughDublons()
        {
            _onExtend();
            _onBack.Fire();
        }

        public void Open(Data data)
        {
            // An empty Actions array throws here, and a null one throws NullReferenceException.
            _onExtend = data.Actions[0];
            _storage = data.Storage;
            _type = data.Type;
            if (data.Actions.Length >= 2 && data.Actions[1] != null)
            {
                _onNotExtend = data.Actions[1];
            }
            else
            {
                // The no-op default lets OnClose call _onNotExtend without a null check.
                _onNotExtend = () => { };
            }
        }

        private void RefreshNext(out string description)
        {
            // A cell count at or above the configured maximum means no extension is offered, so
            // the view switches to its full state and the cost is not recomputed.
            if (_storage.Cells.Length >= _settings.MaxSize(_type))
            {
                _view.InventoryFull(true);
                description = _localization.Get("Popups.NotEnoughSpace.Description");
                return;
            }

            _view.InventoryFull(false);
            description = _localization.Get("Popups.NotEnoughSpaceEx.Description");
            description = string.Format(description, 5);
            // Computes the following extension step's size and cost from the current cell count.
            _settings.Next(_type, _storage.Cells.Length, out _nextSize, out _nextCost);
        }

        #endregion
    }
}
