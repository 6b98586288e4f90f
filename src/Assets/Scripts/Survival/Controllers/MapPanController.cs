/*
 * Moves the map view every frame from the joystick: pitch drives x and yaw drives z, passed along
 * with the Dummy's transform.
 */
using Acme.Joys;
using Spreadsheets.Stepables;
using Survival.Map;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class MapPanController : ITickable
    {
        private readonly JoysPlayer _player;
        private readonly Dummy _dummy;
        private readonly MapPanView _view;

        public MapPanController(MapPanView view, JoysPlayerSettings playerSettings, Dummy dummy)
        {
            _view = view;
            _player = playerSettings.Joys;
            _dummy = dummy;
        }

        /// <summary>
        /// Always false, so Step runs on every Tick.
        /// </summary>
        public bool IsPaused => false;
        public void Step()
        {
            _view.Move(new Vector3(_player.Pitch.Value, 0, _player.Yaw.Value), _dummy.transform);
        }

        public void Tick()
        {
            Step();
        }
    }
}
