/*
 * Manages the popup that confirms swimming to an anchor. Open stores the target anchor and fills
 * the view with its localized name and description, a zero cost and the trip time from the global
 * map manager; Listen wires the view's close and swim buttons. Swimming moves to the stored
 * anchor, fires the back signal and closes the map window interface. Open must therefore run
 * before the swim button so the right anchor is used.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.GlobalMap.MapView.PopWindows.DefaultNamespace.Survival.Islands.View.Windows.View;
using UnityEngine;

namespace Survival.GlobalMap.MapView.PopWindows {
    
    public class AnchorSwimManager : AbstractWindowManager, IPopUp, IOpen<int> {
        
        private readonly AnchorSwimWindow _view;
        
        private readonly OnBack _onBack;
        
        private readonly LocalizationManager _localizationManager;
        
        private readonly GlobalMapManager _globalMapManager;
        private readonly MapWindowInterfaceManager _mapWindowInterfaceManager;

        private int _anchor;
        
        public AnchorSwimManager(AnchorSwimWindow view, OnBack onBack, LocalizationManager localizationManager, 
            GlobalMapManager globalMapManager, MapWindowInterfaceManager mapWindowInterfaceManager) : base(view) {
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _globalMapManager = globalMapManager;
            _mapWindowInterfaceManager = mapWindowInterfaceManager;
        }

        public override void Listen() {
            _view.Listen(OnClose, OnSwim);
        }

        private void OnClose() {
            _onBack.Fire();
        }

        /// <summary>
        /// Without a translated region name it falls back to the MapWindow Anchor text plus the
        /// number, so anchor 7 shows that text followed by " 7".
        /// </summary>
        public void SetDescription(int anchor) {
            var description = _localizationManager.Get("Region", anchor + ".Name") == "No Translations" ? _localizationManager.Get("MapWindow", "Anchor") + " " + anchor : _localizationManager.Get("Region", anchor + ".Name");
            var info = _localizationManager.Get("Region", anchor + ".Description");
            _view.SetDescriptions(description, info);
        }

        private void OnSwim() {
            Debug.Log("swim to anchor!!!");
            _globalMapManager.MoveToAnchor(_anchor);
            OnClose();
            _mapWindowInterfaceManager.Close();
        }

        public void Open(int anchor) {
            _anchor = anchor;
            SetDescription(anchor);
            // Zero food and water makes the view hide its cost block.
            _view.SetCost(0,0);
            _view.SetTime(_globalMapManager.GetAnchorTripTime(anchor));
        }
    }
}
