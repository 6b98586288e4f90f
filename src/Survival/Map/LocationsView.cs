/*
 * Panel holding the map markers: Listen takes over a marker list, moves each marker under the
 * panel and wires it to report its location uid. Unlisten and ShowMarkers act on whichever list
 * was given last.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;

namespace Survival.Map
{
    public class LocationsView : AbstractPanel
    {
        private List<MarkerView> _markers = new List<MarkerView>();

        public void Listen(Action<string> onMarker, List<MarkerView> markers)
        {
            _markers = markers;
            foreach (var marker in _markers)
            {
                marker.transform.SetParent(transform, true);
                marker.Listen(onMarker);
            }
        }

        public override void Unlisten()
        {
            foreach (var marker in _markers)
            {
                marker.Unlisten();
            }

            base.Unlisten();
        }

        public void ShowMarkers(bool state)
        {
            foreach (var marker in _markers)
            {
                marker.Show(state);
            }
        }
    }
}
