/*
 * Drives the popup shown when the player has no boat. It shows a localized reason and offers a
 * build button that goes to boat crafting. Listen puts the view into its popup transform before
 * wiring the buttons, and OnClose restores the normal transform, so the two always pair up.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Islands.View.Windows.View;
using Survival.Windows.Panels;

namespace DefaultNamespace.Survival.Islands.View.Windows.Managers
{
    public class NoBoatWindowManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly NoBoatWindow _view;
        private readonly OnBack _onBack;
        private readonly HudControlsManager _hudControls;
        private readonly LocalizationManager _localizationManager;

        public NoBoatWindowManager(NoBoatWindow view, OnBack onBack, HudControlsManager hudControls, LocalizationManager localizationManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _hudControls = hudControls;
            _localizationManager = localizationManager;
        }

        public override void Listen()
        {
            _view.SetPopupTransofrm();
            
            _view.Listen(OnClose, OnBuild);
           
        }
        
        private void OnClose()
        {
            _onBack.Fire();
            _view.SetNormalTransform();
        }

        /// <summary>
        /// The string passed to Open is a key in the "Islands" localization table, not display
        /// text.
        /// </summary>
        private void SetDescription(string desc)
        {
            _view.SetTextDescription(_localizationManager.Get("Islands",desc));
            
        }

        private void OnBuild()
        {
            // Closes first, so the back signal and transform reset happen before the crafting
            // screen is opened.
            OnClose();
            _hudControls.OnCrafting("Boat");
        } 
      
        public void Open(string value)
        {
            SetDescription(value);
        }
    }
}
