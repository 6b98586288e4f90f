/*
 * Exit-confirmation popup that neither saves nor uses the back signal. Both dismiss callbacks hide
 * the window directly. The third hides it and then quits through the view.
 */
#region Imports

using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Controllers;
using Survival.Views.UIView;
using Zenject;

#endregion

namespace Survival.Windows
{
    public class ExitFromGameManagerForMap : AbstractWindowManager, IPopUp
    {
        #region Properties

        private readonly UIExitFromGameView _view;

        #endregion

        #region Constructors

        public ExitFromGameManagerForMap(UIExitFromGameView view) : base(view)
        {
            _view = view;
        }
        #endregion

        #region Methods

        public override void Listen()
        {
            // The first two callbacks are the same handler, so either view action only hides the
            // popup.
            _view.Listen(OnClose, OnClose, OnBack);
        }

        private void OnClose()
        {
            Hide();
        }

        private void OnBack()
        {
            // Hides first, then asks the view to quit; no player save happens on this path.
            Hide();
            _view.QuitGame();
        }

        #endregion
    }
}
