/*
 * Root window of the map scene. It attaches the side, camera and event panels to its own view,
 * wires the zoom signals, and decides on each Listen which startup windows to show. ZoomIn moves
 * the camera, hides the markers, activates the chosen location and opens its event panel, and
 * ZoomOut undoes these steps. Both paths are ignored while a camera timeline is playing. The last
 * location zoomed into is kept, so the next Listen focuses it again, falling back to "Raft".
 */
using System;
using System.Globalization;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using DefaultNamespace;
using LoadLevelManager;
using Other;
using Push.Local;
using Survival.Controllers;
using Survival.Windows;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using Zenject;
using Plugins.Extensions;
using Plugins.Extensions.CrossPromoModule.CrossPromoWindow;

namespace Survival.Map
{
    using Acme.Gui.Interfaces;

    public class MapManager : AbstractWindowManager, IDisposable, IOpen<string>
    {
        private readonly MapView _view;
        private readonly AnalyticsManager _analytics;
        private readonly MapSignals.LookAt _lookAt;
        private readonly Statistics.StatisticsManager _statistics;
        private readonly EventPanelManager _eventPanel;
        private readonly SidePanelManager _sidePanel;
        private readonly MapCameraManager _cameraManager;
        private readonly AnnounceManager _announce;
        private readonly MarkerManager _locations;
        private readonly MapSignals.ZoomIn _zoomIn;
        private readonly MapSignals.ZoomOut _zoomOut;
        private readonly PlayerManager _playerManager;
        private readonly Acme.Joys.JoysPlayer _joys;
        private readonly Transitions _transitions;
        /// <summary>
        /// The location zoomed into most recently. It is not cleared on zoom-out, so ZoomOut's null
        /// check only matters before the first zoom-in.
        /// </summary>
        private ILocation _active;
        private readonly IDataService _service;
        private readonly LocalPushManager _localPushManager;
        private readonly ExitFromGameManagerForMap _exitFromGameManager;
        private readonly LevelManager _levelManager;
        private readonly CrossPromoWindowStarter _crossPromoWindowStarter;
        private string _lastScene;
        private bool _isCrosspromAlreadyStarted;

        public MapManager(Statistics.StatisticsManager statistics, MapView view, AnalyticsManager analytics, 
            MapSignals.LookAt lookAt, MapSignals.ZoomIn zoomIn, MapSignals.ZoomOut zoomOut, MarkerManager locations, 
            PlayerManager playerManager, IDataService service, EventPanelManager eventPanel, 
            SidePanelManager sidePanel, MapCameraManager cameraManager, AnnounceManager announce, Transitions transitions,
            LocalPushManager localPushManager, ExitFromGameManagerForMap exitFromGameManager, LevelManager levelManager,
            CrossPromoWindowStarter crossPromoWindowStarter) 
            : base(view)
        {
            _statistics = statistics;
            _view = view;
            _analytics = analytics;
            _lookAt = lookAt;
            _zoomIn = zoomIn;
            _zoomOut = zoomOut;
            _locations = locations;
            _playerManager = playerManager;
            _eventPanel = eventPanel;
            _sidePanel = sidePanel;
            _cameraManager = cameraManager;
            _announce = announce;
            _service = service;
            _transitions = transitions;
            _localPushManager = localPushManager;
            _exitFromGameManager = exitFromGameManager;
            _levelManager = levelManager;
            _crossPromoWindowStarter = crossPromoWindowStarter;

            // Starts the window timer that TimeManager.CloseWindow reads when the game scene is
            // launched from the raft or home button.
            TimeManager.OpenWindow();
        }

        public override void Show()
        {
            // Sub-panels are attached before base.Show, so they are already under the view's
            // transform when it appears.
            _sidePanel.Attach(_view.transform);
            _cameraManager.Attach(_view.transform);
            _eventPanel.Attach(_view.transform);
            
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnExitFromGame);
            
            // A first session is reported only when the local launch statistic is zero and no
            // global entry exists either.
            if (_statistics.Get("player.gameLaunch") == 0 &&  _statistics.GetGlobalEntry("player.gameLaunch")==null)
            {
                _analytics.Event("game.session.start.first");
            }
            
            _zoomIn.Listen(ZoomIn);
            _zoomOut.Listen(ZoomOut);
            _sidePanel.Listen();
            _cameraManager.Listen();
            _locations.Listen();
            
            // Players with fewer than two launches see the side panel message; later launches get
            // announcements instead.
            if (_statistics.GetEntry("player.gameLaunch").Total < 2)
                _sidePanel.ShowMessage();
            else
                _announce.Initialize();

            // Cross-promotion starts when the permission flag is absent or true. When the flag is
            // stored as false, the only possible follow-up is the privacy window.
            if (_service.Has("IsPermissionShow"))
            {
                var accept = _service.GetBool("IsPermissionShow");

                if (!accept)
                {
                    var lastGameVersion = _service.GetString("Save.Version");
                    var currentGameVersion = Application.version;
                    // The privacy window needs a non-empty saved version that differs from the
                    // running one and parses below 1.48 with the invariant culture. Saved "1.40"
                    // with current "1.50" shows it; saved "1.50" does not.
                    if (!string.IsNullOrEmpty(lastGameVersion) && 
                        !currentGameVersion.Equals(lastGameVersion) && 
                        float.Parse(lastGameVersion, CultureInfo.InvariantCulture) <1.48)
                    {
                        _transitions.Privacy.Fire();
                    }
                }
                else
                {
                    _crossPromoWindowStarter.Start();
                }
            }
            else
            {
                _crossPromoWindowStarter.Start();
            }

            // Focus fires the ZoomIn signal, which comes back into ZoomIn here and zooms straight
            // to that location.
            _locations.Focus(_active == null ? "Raft" : _active.Uid);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _zoomIn.Unlisten(ZoomIn);
            _zoomOut.Unlisten(ZoomOut);
            _sidePanel.Unlisten();
            _cameraManager.Unlisten();
            _locations.Unlisten();
        }

        private void ZoomIn(ILocation location)
        {
            // A zoom requested while a camera timeline is playing is dropped without any state
            // change.
            if (_cameraManager.IsPlaying)
                return;
            
            _cameraManager.ZoomIn(location);
            // The zoom-out button is shown only to returning players who did not arrive from the
            // "Splash" scene.
            _cameraManager.ActiveZoomButton(!_playerManager.IsNewPlayer && _levelManager.LastScene != "Splash");
            _active = location;
            // Hiding the markers also makes MarkerManager ignore marker clicks until ZoomOut shows
            // them again.
            _locations.ShowMarkers(false);
            _active.Listen();
            _active.SetState(true);
            _eventPanel.Listen();
            // The event panel looks up its event by the location's uid and refreshes itself.
            _eventPanel.Open(location.Uid);
        }

        private void ZoomOut()
        {
            if(_cameraManager.IsPlaying)
                return;
            
            if (_active == null)
                return;

            // Undoes ZoomIn's steps; the event panel is hidden before it stops listening.
            _cameraManager.ZoomOut();
            _locations.ShowMarkers(true);
            _active.Unlisten();
            _active.SetState(false);
            _eventPanel.Hide();
            _eventPanel.Unlisten();
        }

        private void OnExitFromGame()
        {
            _exitFromGameManager.Show();
        }

        public void Dispose()
        {
        }

        public void Open(string panel)
        {
        }

        /// <summary>
        /// Opens the privacy-update window used by Listen.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PrivacyUpdateManager> Privacy;

            public Transitions(WindowsController window)
            {
                Privacy = window.Window<PrivacyUpdateManager>();
            }
        }
    }
}
