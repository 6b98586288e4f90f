/*
 * A Marker that also carries the StationInstance it belongs to; all display and click settings go
 * to the base Marker, and the type is always Default.
 */
using Survival.Models;
using UnityEngine;

namespace Markers.Models
{
    public class StationMarker : Marker
    {
        /// <summary>
        /// Set only by the constructor here.
        /// </summary>
        public StationInstance Instance;
        
        public StationMarker(string uid, string icon, Vector3 position, float drawDistance, bool less, bool isAlwaysVisible, bool isPulse, System.Action onClick, StationInstance instance) 
            : base(uid, icon, position, drawDistance, less, isAlwaysVisible, isPulse, onClick)
        {
            Instance = instance;
            MarkerType = Type.Default;
        }
    }
}
