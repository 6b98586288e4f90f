using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;

namespace Plugins.Extensions.CrossPromoModule.CrossPromoWindow
{
    public class CrossPromoWindowManager : AbstractWindowManager, IPopUp, global::Acme.Gui.Interfaces.IOpen<int>
    {
        private readonly CrossPromoWindowView _view;
        private readonly OnBack _onBack;

        private int _randomApp;
        
        public CrossPromoWindowManager(
            CrossPromoWindowView view,
            OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnOk);
            _view.SetImage(_randomApp);
        }
        
        private void OnOk()
        {
            CrossPromoManager.Instance.OpenAppLink(_randomApp);
            OnClose();
        }
        
        private void OnClose()
        {   
            _onBack.Fire();
        }

        public void Open(int value)
        {
            _randomApp = value;
        }
    }
}
