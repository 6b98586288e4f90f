/*
 * Publishes a marker for this enemy and keeps its position in sync each LateUpdate. Initialize
 * replaces any existing marker and fires ListenMarker; DestroyMarker fires UnlistenMarker once and
 * drops the marker. Both signals are optional, so without bindings the marker is only tracked
 * here.
 */
using Markers.Models;
using Markers.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Enemy.Models
{
    public class EnemyMarker : MonoBehaviour
    {
        [SerializeField] private float _drawDistance = 50f;

        [InjectOptional] private ListenMarker _listen;
        [InjectOptional] private UnlistenMarker _unlisten;

        private Marker _marker;

        public void Initialize(string uid, string icon)
        {
            DestroyMarker();
            _marker = new Marker(uid, icon, transform.position, _drawDistance);
            _listen?.Fire(_marker);
        }

        private void LateUpdate()
        {
            if (_marker != null) _marker.Position = transform.position;
        }

        public void DestroyMarker()
        {
            if (_marker == null) return;
            _unlisten?.Fire(_marker);
            _marker = null;
        }
    }
}
