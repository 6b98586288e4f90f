/*
 * Runs the popup shown when the backpack lacks room and offers a paid extension. Open takes the
 * callbacks to run after extending or declining. Show works out the next backpack size and its
 * dublon cost before displaying. A successful dublon payment grows the backpack, runs the extend
 * callback and closes the popup, while every other button declines and goes back.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers;
using Containers.Models;
using Dublons.Signals;
using Survival.Drag;
using Survival.Views.UIView;
using UnityEngine.SceneManagement;
using Zenject;

namespace Survival.Windows
{
    public class NotEnoughSpacePopupManager : AbstractWindowManager, IOpen<Action[]>, IPopUp
    {
        private readonly UINotEnoughSpacePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly IStorage _inventory;
        private readonly ExtendableBackpackSettings _settings;
        private readonly Signals.InventoryNext _inventoryNext;
        private readonly DublonSignals _dublonSignals;
        private int _nextCost;
        private int _nextSize;
        private Action _onExtend;
        private Action _onNotExtend;

        public NotEnoughSpacePopupManager(UINotEnoughSpacePopup view, OnBack onBack, [Inject(Id = "backpack")] IStorage inventory,
            ExtendableBackpackSettings settings, Signals.InventoryNext inventoryNext, LocalizationManager localization,
            DublonSignals dublonSignals) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _inventory = inventory;
            _settings = settings;
            _inventoryNext = inventoryNext;
            _dublonSignals = dublonSignals;
        }

        public override void Listen()
        {
            // Three of the four view actions decline; only the third starts the extension
            // purchase.
            _view.Listen(OnClose, OnClose, OnExtend, OnClose);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        public override void Show()
        {
            string description;
            RefreshNext(out description);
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
            _dublonSignals.DublonSubtract.Fire(_nextCost, OnEnoughDublons, null, "backpack_extension");
        }

        private void OnEnoughDublons()
        {
            // In the scene with build index 1 the backpack is resized directly, which needs the
            // injected storage to be a Storage; in other scenes the InventoryNext signal handles
            // the growth.
            if (SceneManager.GetActiveScene().buildIndex == 1)
                ((Storage)_inventory).Resize(_nextSize);
            else
                _inventoryNext.Fire();

            _onExtend();
            _onBack.Fire();
        }


        public void Open(Action[] values)
        {
            _onExtend = values[0];
            // values[0] is required; a missing or null second entry becomes a no-op, so OnClose
            // can always invoke it.
            if (values.Length < 2 || values[1] == null)
            {
                _onNotExtend = () => { };
            }
            else
                _onNotExtend = values[1];
        }

        private void RefreshNext(out string description)
        {
            // At or above the configured maximum there is no further size, so the full state and
            // its text are shown, and _nextSize and _nextCost keep their earlier values.
            if (_inventory.Cells.Length >= _settings.MaxSize("Backpack"))
            {
                _view.InventoryFull(true);
                description = _localization.Get("Popups.NotEnoughSpace.Description");
                return;
            }
            
            _view.InventoryFull(false);
            description = _localization.Get("Popups.NotEnoughSpaceEx.Description");
            // The first placeholder of the extension text is filled with the literal 5.
            description = string.Format(description, 5);
            _settings.Next("Backpack",
                _inventory.Cells.Length, out _nextSize, out _nextCost);
        }
    }
}
