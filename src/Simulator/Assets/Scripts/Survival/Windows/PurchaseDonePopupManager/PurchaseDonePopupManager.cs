/*
 * Confirms a purchase in a popup: Open looks up the catalogue entry for the bought goods by Uid,
 * and Show draws that entry's icon and first reward amount. Both view buttons fire the back
 * signal.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Market;
using Survival.Views.UIView;

using UnityEngine;

namespace Survival.Windows
{
    public class PurchaseDonePopupManager : AbstractWindowManager,
        IOpen<Goods>,IPopUp
    {
        private readonly PurchaseDonePopup _view;
        private readonly OnBack _onBack;
        private readonly IAPsDataBase _db;
        
        private IAPItem _item;
        
        public PurchaseDonePopupManager(
            PurchaseDonePopup view,
            OnBack onBack,
            IAPsDataBase db) : base(view) 
        {
            _view = view;
            _onBack = onBack;
            _db = db;
        }

        public override void Unlisten() => base.Unlisten();

        public override void Listen() => _view.Listen(OnClose,OnClose);

        public override void Show()
        {
            base.Show();
            // Relies on Open having run first to fill _item, and on the entry having at least one
            // reward.
            _view.Set(_item.Icon_id, _item.Rewards[0].Amount);
        }

        public void Open(Goods item)
        {
            _item = _db.Get(item.Uid);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
