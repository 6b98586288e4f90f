/*
 * Swings a door open away from a player in its trigger, but only when the Building reports the
 * cell on the far side as empty. When PlayerDetect reports the player gone, the door turns back to
 * its starting rotation. The trigger callbacks decide whether the door may open (_collide),
 * PlayerDetect decides whether it stays open (_isPlayerStay), and Update combines both each frame.
 */
using Construct;
using Construct.Model;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class DoorController : MonoBehaviour, IPlayerDetect
    {
        [SerializeField] private float _openAngle;
        [SerializeField] private float _step;
        [SerializeField] private float _closeSpeed;

        [Inject] private Building _building;

        private Vector3 _worldForward;
        private Vector3 _worldBack;
        private Quaternion _defaultRotate;
        private Vector3 _localPoint;
        private bool _collide;
        private bool _isPlayerStay;
        private Transform _player;

        void Start()
        {
            _defaultRotate = transform.localRotation;
            // Sample points one unit below the door, 0.5 to either side along local x and 0.4
            // forward; they are converted to world space once, using the rotation the door has at
            // Start.
            var localForward = new Vector3(0.5f, -1f, 0.4f);
            var localBack = new Vector3(-0.5f, -1f, 0.4f);
            _worldForward = transform.TransformPoint(localForward);
            _worldBack = transform.TransformPoint(localBack);
        }

        private void OnTriggerEnter(Collider other)
        {
            // Without an injected Building, the door never opens.
            if (_building == null)
            {
                return;
            }

            if (other.CompareTag("Player"))
            {
                _player = other.transform;
                _localPoint = transform.InverseTransformPoint(_player.position);

                // A player on the negative-x side checks the positive-x sample point, the side the
                // door will swing toward, and the other side does the reverse.
                if (_localPoint.x < 0f)
                {
                    if (_building.IsEmpty(_worldForward, Air.Center))
                    {
                        _collide = true;
                    }
                }
                else
                {
                    if (_building.IsEmpty(_worldBack, Air.Center))
                    {
                        _collide = true;
                    }
                }
            }
        }


        private void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                // Clearing _player and _collide together keeps Update from reading _player once
                // the player has left.
                _player = null;
                _collide = false;
            }
        }

        private void Update()
        {
            if (!_isPlayerStay)
            {
                if (transform.localRotation != _defaultRotate)
                {
                    // Closes at _closeSpeed degrees per second, frame-rate independent.
                    transform.localRotation = Quaternion.RotateTowards(transform.localRotation, _defaultRotate, _closeSpeed * Time.deltaTime);
                }

                return;
            }

            if (_collide)
            {
                _localPoint = transform.InverseTransformPoint(_player.position);
                if (_localPoint.x < 0f)
                {
                    // Euler y lies in [0, 360). Example: with _openAngle 90 the door turns by
                    // _step each frame until y reaches 90; a value above 270 means it is still
                    // swung the other way, so it keeps turning back through 0.
                    if (transform.localEulerAngles.y < _openAngle || transform.localEulerAngles.y > 270f)
                    {
                        transform.Rotate(Vector3.up, _step);
                    }
                }
                else
                {
                    // Mirror case: with _openAngle 90 it turns negatively until y drops to 270,
                    // and a value below 90 means it is still on the positive side.
                    if (transform.localEulerAngles.y > 360 - _openAngle || transform.localEulerAngles.y < 90f)
                    {
                        transform.Rotate(Vector3.up, -_step);
                    }
                }
            }
        }

        /// <summary>
        /// Called through IPlayerDetect; false starts closing the door in Update regardless of
        /// _collide.
        /// </summary>
        public void PlayerDetect(bool result)
        {
            _isPlayerStay = result;
        }
    }
}
