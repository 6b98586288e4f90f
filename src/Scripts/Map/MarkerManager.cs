/*
 * Creates one location controller and one on-screen marker for each entry in the locations
 * database. Marker clicks and LookAt signals are turned into ZoomIn signals carrying the matching
 * location. Marker clicks are ignored while markers are hidden, which MapManager does during a
 * zoom-in, whereas Focus zooms regardless.
 */
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Acme.Helpers;
using Diagnostics.Extensions;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    using Installers;

    public class MarkerManager : IMap, IPanel
    {
        private readonly LocationsDb _dataBase;
        private readonly LocationsView _view;

        private Camera _markerCamera;

        public string Uid => "Locations";

        private readonly List<MarkerView> _markers = new List<MarkerView>();
        private readonly MapSignals.ZoomIn _zoomIn;
        private readonly MapSignals.LookAt _lookAt;
        private readonly LocationFactory _factory;
        private bool _initialized;
        private object _panels;
        private List<ILocation> _locations = new List<ILocation>();

        public MarkerManager(LocationsDb dataBase, LocationsView view, MapSignals.ZoomIn zoomIn,
            MapSignals.LookAt lookAt, LocationFactory factory)
        {
            _dataBase = dataBase;
            _view = view;
            _zoomIn = zoomIn;
            _lookAt = lookAt;
            _factory = factory;
  
            // Runs once at construction, so markers and locations exist before any Listen; both
            // lists keep database order.
            foreach (var locationView in _dataBase.Locations)
            {
                // The factory builds the controller from the entry's uid, which must equal that
                // controller's Uid for later lookups to match.
                var location = _factory.Create(locationView.Uid);
                _locations.Add(location);

                var markerView = Object.Instantiate(_dataBase.MarkerPrefab);
                _markers.Add(markerView);
                markerView.Set(location);
                
                markerView.Activate();
                markerView.Show(true);
                markerView.SetIcon(locationView.MarkerSprite);
                
                var canvas = markerView.GetComponent<Canvas>();

                // Marker canvases render with whichever camera is Camera.main when the manager is
                // constructed.
                canvas.worldCamera = Camera.main;
                // Moved last among its siblings so it draws above the earlier ones.
                markerView.transform.SetAsLastSibling();
            }
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _lookAt.Listen(OnMarker);
            // The view's clicks and the LookAt signal both deliver a uid to the same handler.
            _view.Listen(OnMarker, _markers);
        }

        public void Unlisten()
        {
            _lookAt.Unlisten(OnMarker);
            _view.Unlisten();
        }

        private bool _isMarkerVisible = true; 

        public void ShowMarkers(bool state)
        {
            _isMarkerVisible = state;
            _view.ShowMarkers(state);
        }

        private void OnMarker(string uid)
        {
            if (!_isMarkerVisible)
                return;
            
            // List.Find returns null when no location has the uid, and MapCameraManager.ZoomIn
            // ignores a null location.
            _zoomIn.Fire(_locations.Find(f => f.Uid == uid));
        }

        public void Focus(string uid)
        {
            // Skips the visibility check, so MapManager can zoom at startup whatever the marker
            // state.
            _zoomIn.Fire(_locations.Find(f => f.Uid == uid));
        }
    }
}
