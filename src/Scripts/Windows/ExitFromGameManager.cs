/*
 * Exit-confirmation popup. The view gets three callbacks: the first two both fire the back signal
 * and so only dismiss the popup. The third saves through PlayerManager and then asks the view to
 * quit the game. Show adds nothing to the base behaviour.
 */
#region Imports

using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Controllers;
using Survival.Views.UIView;
using Zenject;

#endregion

namespace Survival.Windows
{
    public class ExitFromGameManager : AbstractWindowManager, IPopUp
    {
        #region Properties

        private readonly UIExitFromGameView _view;
        private readonly PlayerManager _playerManager;
        private readonly OnBack _onBack;

        #endregion

        #region Constructors

        public ExitFromGameManager(UIExitFromGameView view, PlayerManager playerManager, OnBack onBack) : base(view)
        {
            _view = view;
            _playerManager = playerManager;
            _onBack = onBack;
        }

        #endregion

        #region Methods

        public override void Listen()
        {
            // The first two callbacks are both OnClose, so either of those view actions only
            // dismisses the popup.
            _view.Listen(OnClose, OnClose, OnBack);
        }

        public override void Show()
        {
            base.Show();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnBack()
        {
            // The save runs before QuitGame, so the player's state is written before the
            // application is asked to exit.
            _playerManager.Save();
            _view.QuitGame();
        }

        #endregion
    }
}
