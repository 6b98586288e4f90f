/*
 * Controls the map window's interface layer on top of MapWindowManager. Show registers cloud,
 * island and anchor click handlers with the map, touchpad panning and the home button with the
 * view, and a swim listener, then tweens the camera to the player marker. Close detaches these
 * listeners, fires the back signal, closes the map and shows the swim-anchor control. Map clicks
 * are ignored while more than two windows are open. Otherwise a cloud click opens the Radar
 * station or its crafting, an island click asks GlobalMapManager to visit, and an anchor click
 * fires the anchor-swim open signal.
 */
using Acme;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace.MapView;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.GlobalMap.MapView.PopWindows;
using Survival.Islands.Data;
using Survival.Signals;
using Survival.Widgets.UI.Controll;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap.MapView.MapWindowInterface
{
    public class MapWindowInterfaceManager : AbstractWindowManager
    {
        private readonly MapWindowInterfaceView 	_view;
        private readonly MapIslandGenerator 		_mapIslandGenerator;
        private readonly MapWindowManager 			_mapWindowManager;
        private readonly OnBack 					_onBack;
        private readonly OpenStation			    _openStation;
        private readonly HudControlsManager			_hudControlsManager;
        private readonly GlobalMapManager			_globalMapManager;
        private readonly PlayerOnIsland			    _playerOnIsland;
        private readonly Transitions				_transitions;
        private readonly WindowsController 			_windowsController;

        public MapWindowInterfaceManager(
            MapWindowInterfaceView 					view,
            MapIslandGenerator 						mapIslandGenerator,
            MapWindowManager 						mapWindowManager,
            OnBack 									onBack,
            OpenStation 							openStation,
            HudControlsManager 						hudControlsManager,
            GlobalMapManager 						globalMapManager,
            PlayerOnIsland 							playerOnIsland,
            Transitions								transitions,
            WindowsController 						windowsController)
            : base(view)
        {
            _view = view;
            _mapIslandGenerator = mapIslandGenerator;
            _mapWindowManager = mapWindowManager;
            _onBack = onBack;
            _openStation = openStation;
            _hudControlsManager = hudControlsManager;
            _globalMapManager = globalMapManager;
            _playerOnIsland = playerOnIsland;
            _transitions = transitions;
            _windowsController = windowsController;
        }

        /// <summary>
        /// World units the camera moves per unit of touchpad input; an input of 0.2 moves it 5
        /// units.
        /// </summary>
        private const float SPEED_MOVE_CAMERA = 25;

        public override void Show()
        {
            // Callbacks are stored before _mapWindowManager.Show, because Show builds the map
            // buttons from the stored callbacks.
            _mapWindowManager.Listen(OnCloudClick, OnIslandClick, OnAnchorClick);
            _mapWindowManager.Show();
            _view.Listen(OnMoveX, OnMoveY);
            _view.Listen(Close);
            _playerOnIsland.Listen(PlayerSwimToIsland);
            MoveToPlayerPosition();
            base.Show();
        }

        public override void Listen()
        {
        }

        /// <summary>
        /// Only a true notification closes the window; false is ignored.
        /// </summary>
        private void PlayerSwimToIsland(bool swim)
        {
            if (!swim)
            {
                return;
            }
            
            Close();
        }

        /// <summary>
        /// Input is inverted: the camera moves by -value × 25 on x, so a value of -0.2 moves it +5.
        /// At or beyond the max x, a push further right snaps it to max instead of moving. At or
        /// below the min x, a push further left snaps it to min. The check runs before the move, so
        /// a single step can pass a limit.
        /// </summary>
        private void OnMoveX(float value)
        {
            if (_view.GetCameraX() >= _mapIslandGenerator.MaxCoords().x
                && value < 0)
            {
                _view.SetCameraPosition(_mapIslandGenerator.MaxCoords().x, _view.GetCameraY());
                return;
            }
            if (_view.GetCameraX() <= _mapIslandGenerator.MinCoords().x 
                && value > 0)
            {
                _view.SetCameraPosition(_mapIslandGenerator.MinCoords().x, _view.GetCameraY());
                return;
            }
            _view.MoveCamera(-value * SPEED_MOVE_CAMERA, 0);
        }
        
        /// <summary>
        /// Same inversion and clamping as OnMoveX, applied to the y axis.
        /// </summary>
        private void OnMoveY(float value)
        {
            if (_view.GetCameraY() >= _mapIslandGenerator.MaxCoords().y
                && value < 0)
            {
                _view.SetCameraPosition(_view.GetCameraX(), _mapIslandGenerator.MaxCoords().y);
                return;
            }
            if (_view.GetCameraY() <= _mapIslandGenerator.MinCoords().y 
                && value > 0)
            {
                _view.SetCameraPosition(_view.GetCameraX(), _mapIslandGenerator.MinCoords().y);
                return;
            }
            _view.MoveCamera(0, -value * SPEED_MOVE_CAMERA);
        }

        /// <summary>
        /// Reads the player marker position from the generator and tweens the camera there, keeping
        /// the camera's z.
        /// </summary>
        private void MoveToPlayerPosition()
        {
            _view.MoveToCameraPosition(_mapIslandGenerator.GetPlayerPosition().x, _mapIslandGenerator.GetPlayerPosition().y);
        }
        
        /// <summary>
        /// Detaches the touchpad, home button and swim listener, fires OnBack around
        /// MapWindowManager.OnClose, then re-enables the swim-anchor HUD control.
        /// </summary>
        public void Close()
        {
            _view.UnlistenOnClose();
            _playerOnIsland.Unlisten(PlayerSwimToIsland);
            _onBack.Fire();
            _mapWindowManager.OnClose();
            _onBack.Fire();
            _hudControlsManager.ShowSwimAnchor(true);
        }

        /// <summary>
        /// Searches the scene for a UIStationComponent whose Station equals "Radar". If one exists,
        /// the window closes first and that station is opened through the signal. Otherwise the
        /// window closes and the HUD is asked for Radar crafting.
        /// </summary>
        private void OnCloudClick(int region)
        {
            if (IsOneWindowOpened())
            {
                return;
            }
            
            Debug.Log("region =" + region);
            var array = Object.FindObjectsOfType<Survival.Components.UIStationComponent>();
            foreach (var component in array)
            {
                if (component.Station.Equals("Radar"))
                {
                    Close();
                    _openStation.Fire(component);
                    return;
                }
            }
            
            Close();
            _hudControlsManager.OnCrafting("Radar");
        }
        
        /// <summary>
        /// The click is only forwarded to GlobalMapManager.TryVisitIsland; its result is not used
        /// here.
        /// </summary>
        private void OnIslandClick(Index index)
        {
            if (IsOneWindowOpened())
            {
                return;
            }
            
            Debug.Log("click on island " + index.Archipelago + "." + index.Island);
            _globalMapManager.TryVisitIsland(index);
        }

        /// <summary>
        /// True when WindowsController reports more than two open windows; every map click handler
        /// returns early in that case.
        /// </summary>
        private bool IsOneWindowOpened()
        {
            return _windowsController.OpenWindows() > 2;
        }
        
        /// <summary>
        /// Fires the OpenSignal obtained for AnchorSwimManager, passing the clicked anchor index as
        /// its argument.
        /// </summary>
        private void OnAnchorClick(int index)
        {
            if (IsOneWindowOpened())
            {
                return;
            }
            
            Debug.Log("Click on anchor = " + index);
            _transitions.AnchorSwim.Fire(index);
        }

        /// <summary>
        /// Holds the window-opening signal this manager uses; the installer binds it as a single so
        /// the constructor can inject it.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AnchorSwimManager, int> AnchorSwim;
            
            public Transitions(WindowsController windows)
            {
                AnchorSwim = windows.Window<AnchorSwimManager, int>();
            }
        }
    }
}
