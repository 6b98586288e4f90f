/*
 * Moves the map camera between a far overview and a close shot of one location by playing timeline
 * assets on a PlayableDirector: index 0 zooms in and index 1 zooms out. Before the close-up plays,
 * ZoomIn moves a dummy object to the location's position. IsPlaying blocks new shots until a
 * DOTween delayed call, timed to the timeline's duration, clears it; MapManager checks IsPlaying
 * before acting. The class also starts the game from the home button and turns misclicks into
 * zoom-out when that is allowed.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Joys;
using DG.Tweening;
using Other;
using Survival.Controllers;
using Survival.Windows;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Survival.Map
{
    using Utils;

    public class MapCameraManager : IPanel
    {
        public string Uid => "CameraManager";

        private CameraShot _currentShot;
        private readonly CameraPanel _view;
        private readonly PlayableDirector _playableDirector;
        private readonly TimelineAsset[] _timeLines;
        private readonly Dummy _dummy;
        private readonly JoysPlayer _joys;
        private readonly MapSignals.ZoomOut _zoomOut;
        private readonly MapSignals.Misclick _misclick;
        private readonly AnalyticsManager _analytics;
        private readonly Loading _loading;

        public MapCameraManager(CameraPanel view, PlayableDirector playableDirector, TimelineAsset[] timeLines,
            Dummy dummy, JoysPlayerSettings joysSettings, MapSignals.ZoomOut zoomOut, MapSignals.Misclick misclick,
            AnalyticsManager analytics, Loading loading)
        {
            _view = view;
            _playableDirector = playableDirector;
            _timeLines = timeLines;
            _dummy = dummy;
            _joys = joysSettings.Joys;
            _zoomOut = zoomOut;
            _misclick = misclick;
            _analytics = analytics;
            _loading = loading;

            // The view receives the joystick player taken from the injected settings.
            _view.Init(_joys);
        }
        
        public bool IsPlaying { get; private set; }
        public void Listen()
        {
            _misclick.Listen(OnMissClick);
            _view.Listen(OnZoomOut, StartGame);
        }

        private void StartGame()
        {
            var time = TimeManager.CloseWindow();
            
            var windowParams = new Dictionary<string, object>()
            {
                {"Time", time}
            };
            
            _analytics.Event("window.look.Map", windowParams);
            _analytics.Event("game.session.start.homebutton");
            _loading.LoadScene("Game");
        }

        public void Unlisten()
        {
            _view.Unlisten();
            _misclick.Unlisten(OnMissClick);
        }

        public void ZoomIn(ILocation location)
        {
            if (location == null)
                return;
            
            
            // A second ZoomIn while already close does not replay the timeline, but it still
            // disables scrolling and marks the zoom.
            if (_currentShot != CameraShot.Close)
            {
                _dummy.SetPosition(location.GetPosition());
                PlayCamera(_timeLines[0]);
                _currentShot = CameraShot.Close;
            }
            _view.DisableScroll();
            // _zoom is what permits a later ZoomOut; without a prior ZoomIn, ZoomOut does nothing.
            _zoom = true;
        }

        public void ZoomOut()
        {
            // Returns before any state changes, so a zoom-out requested mid-animation is dropped,
            // not queued.
            if (IsPlaying || !_zoom)
                return;
            
            PlayCamera(_timeLines[1]);
            _currentShot = CameraShot.Far;
            _view.EnableScroll();
            _zoom = false;
        }

        public void ActiveZoomButton(bool active)
        {
            // Remembered so that misclicks zoom out only while the button is shown.
            _zoomOutActive = active;
            _view.ActiveZoomButton(active);
        }

        private void OnMissClick()
        {
            // Misclicks come from EventPanelManager's close button, through the shared Misclick
            // signal.
            if(_zoomOutActive)
                _zoomOut.Fire();
        }

        private void OnZoomOut()
        {
            _zoomOut.Fire();
        }

        private bool _zoom;
        private bool _zoomOutActive;
        
        private void PlayCamera(TimelineAsset asset)
        {
            // A shot requested while another is playing is dropped rather than queued.
            if (IsPlaying)
                return;

            IsPlaying = true;
            // Hold keeps the timeline's last frame after it ends, so the camera stays at the shot
            // it reached.
            _playableDirector.Play(asset, DirectorWrapMode.Hold);
            // duration is read after Play sets the new asset, so the delay matches the timeline
            // just started; a 1.5-second timeline clears IsPlaying 1.5 seconds later.
            DOVirtual.DelayedCall((float)_playableDirector.duration, Hold);
        }

        private void Hold()
        {
            IsPlaying = false;
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }
    }
}
