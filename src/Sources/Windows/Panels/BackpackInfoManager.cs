/*
 * Runs the popup that shows the backpack's level and size and sells the next size step for
 * dublons. Show reads the cell count of the storage injected with Id "backpack" and compares it
 * with the settings' maximum. It then writes "current/max" texts plus the next cost. The extend
 * button asks for a dublon payment whose success callback fires InventoryNext and closes the
 * popup.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Dublons.Signals;
using Save.Models;
using Survival.Drag;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Views.UIPanels;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class BackpackInfoManager : AbstractWindowManager, IPopUp
    {
        private readonly UIBackpackInfoPanel _view;
        private readonly OnBack _onBack;
        private readonly ExtendableBackpackSettings _settings;
        private readonly Containers.IStorage _inventory;
        private readonly InventoryNext _inventoryNext;
        private readonly DublonSignals _dublonSignals;

        public BackpackInfoManager(
            UIBackpackInfoPanel view, 
            OnBack onBack,
            ExtendableBackpackSettings settings, 
            [Inject(Id = "backpack")]
            Containers.IStorage inventory, 
            InventoryNext inventoryNext, DublonSignals dublonSignals) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _settings = settings;
            _inventory = inventory;
            _inventoryNext = inventoryNext;
            _dublonSignals = dublonSignals;
        }

        public override void Listen()
        {
            // Three of the view's actions close the popup; only one extends.
            _view.Listen(OnClose, OnExtend, OnClose, OnClose);
        }

        public override void Show()
        {
            base.Show();
            string level;
            string size;
            // At or above the maximum size the texts show the maximum level and size; otherwise
            // the next cost is computed first so the view receives it. For example 20 cells at
            // level 2, with a maximum of 40 cells and level 5, gives "2/5" and "20/40".
            if (_inventory.Cells.Length >= _settings.MaxSize("Backpack"))
            {
                _view.InventoryFull(true);
                level = _settings.Maxlevel("Backpack").ToString();
                size = _settings.MaxSize("Backpack").ToString();
            }
            else
            {
                RefreshNext();
                _view.InventoryFull(false);
                level = _settings.CurrentLevel("Backpack", _inventory.Cells.Length).ToString();
                size = _inventory.Cells.Length.ToString();
                
            }
            level += "/" + _settings.Maxlevel("Backpack");
            size += "/" + _settings.MaxSize("Backpack");
            _view.SetText(level, size, _nextCost);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
        
        private int _nextSize;
        private int _nextCost;

        private void OnExtend()
        {
            // The extension happens only in OnEnoughDublons, the success callback of the payment.
            _dublonSignals.DublonSubtract.Fire(_nextCost, OnEnoughDublons, null, "backpack_extension");
        }

        private void OnEnoughDublons()
        {
            _inventoryNext.Fire();
            OnClose();
        }

        private void RefreshNext()
        {
            // Next fills in the size and price of the step after the current cell count.
            _settings.Next("Backpack", _inventory.Cells.Length, out _nextSize, out _nextCost);
        }
    }
    
}
