/*
 * Moves and turns the player through a CharacterController. Body yaw and head pitch come from
 * manual input, from an instant LookAt, or from a timed turn that PlayerLookAt starts and Update
 * advances each frame. While a timed turn runs, manual Yaw and Pitch input is ignored. It also
 * tracks ladder use, water level and ground distance for swimming and grounding checks.
 */
using System;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Views
{
    [RequireComponent(typeof(CharacterController))]
    public class Movement : MonoBehaviour
    {
        [SerializeField] private Transform _head;
        [SerializeField] private AudioSource _audio;
        [SerializeField] private LayerMask _groundMask = -1;
        [SerializeField] private float _waterLevel;

        private CharacterController _controller;
        private PlayerLookAt _playerLookAt;
        private GameObject _ladder;
        private float _yaw;
        /// <summary>
        /// The heading a limited yaw clamp is centered on. It follows the yaw whenever free
        /// turning, LookAt or a finished turn sets a new heading.
        /// </summary>
        private float _yawOrigin;
        private float _pitch;
        private float _turnStart;
        private float _turnTime;
        private float _turnFromYaw;
        private float _turnFromPitch;
        private float _turnToYaw;
        private float _turnToPitch;
        private bool _turning;

        public Vector3 Position => transform.position;

        public Vector3 Velocity { get; private set; }

        public bool Grounded => _controller.isGrounded;

        public bool UseLadder => _ladder != null;

        public float GroundDistance =>
            Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, 100f, _groundMask, QueryTriggerInteraction.Ignore)
                ? hit.distance
                : float.MaxValue;

        [Inject]
        private void Construct(PlayerLookAt playerLookAt)
        {
            _playerLookAt = playerLookAt;
            _playerLookAt.Listen(OnLookAt);
        }

        private void Awake()
        {
            _controller = GetComponent<CharacterController>();
            _yaw = transform.eulerAngles.y;
            _yawOrigin = _yaw;
        }

        private void OnDestroy()
        {
            _playerLookAt?.Unlisten(OnLookAt);
        }

        public bool IsSwimming()
        {
            return !UseLadder && transform.position.y <= _waterLevel;
        }

        public void Move(ref Vector3 velocity)
        {
            // Velocity is taken as local to the body heading. Only yaw turns it, so head pitch
            // never tilts movement.
            var motion = Quaternion.Euler(0f, _yaw, 0f) * velocity;
            _controller.Move(motion * Time.deltaTime);
            Velocity = motion;
            // isGrounded reflects this Move. On the ground a negative y is reset through ref, so
            // the caller's velocity stops carrying fall speed.
            if (_controller.isGrounded && velocity.y < 0f)
            {
                velocity.y = 0f;
            }
        }

        public void Yaw(float delta, float clamp)
        {
            if (delta == 0f || _turning)
            {
                return;
            }

            // A clamp of 360 or more means free turning, and the origin follows the yaw. Otherwise
            // yaw stays within clamp of the origin, e.g. origin 90 and clamp 45 keep it between 45
            // and 135.
            if (clamp >= 360f)
            {
                _yaw += delta;
                _yawOrigin = _yaw;
            }
            else
            {
                _yaw = Mathf.Clamp(_yaw + delta, _yawOrigin - clamp, _yawOrigin + clamp);
            }

            Apply();
        }

        public void Pitch(float delta, float clamp)
        {
            if (delta == 0f || _turning)
            {
                return;
            }

            _pitch = Mathf.Clamp(_pitch - delta, -clamp, clamp);
            Apply();
        }

        public void LookAt(Vector3 position)
        {
            // Cancels any timed turn and faces the point at once, level, making it the new clamp
            // origin.
            _turning = false;
            _yaw = YawTo(position);
            _yawOrigin = _yaw;
            _pitch = 0f;
            Apply();
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void EnterLadder(GameObject ladder)
        {
            _ladder = ladder;
        }

        public void ExitLadder(GameObject ladder)
        {
            // Only the ladder currently held is released, so leaving an old ladder after entering
            // a new one keeps the new one.
            if (_ladder == ladder)
            {
                _ladder = null;
            }
        }

        public void Play(AudioClip clip)
        {
            if (clip != null && _audio != null)
            {
                _audio.PlayOneShot(clip);
            }
        }

        private void OnLookAt(Vector3 target, float time)
        {
            _turnFromYaw = _yaw;
            _turnFromPitch = _pitch;
            // Shortest turn: the difference is wrapped into [-180, 180) before adding. For
            // example, from 350 toward a heading of 10 the target is 370, a 20-degree turn rather
            // than 340 degrees back.
            _turnToYaw = _yaw + (((YawTo(target) - _yaw) % 360f + 540f) % 360f - 180f);
            var eye = _head != null ? _head.position : transform.position;
            var direction = target - eye;
            var flat = new Vector2(direction.x, direction.z).magnitude;
            // Negated because a positive x rotation tilts the head down in Unity, so a target
            // above the eye gives a negative pitch.
            _turnToPitch = -(float)Math.Atan2(direction.y, flat) * Mathf.Rad2Deg;
            _turnStart = Time.time;
            // The floor on the time avoids dividing by zero in Update.
            _turnTime = Mathf.Max(time, 0.0001f);
            _turning = true;
        }

        private void Update()
        {
            if (!_turning)
            {
                return;
            }

            // The frame that starts a turn counts, so a turn started again each frame (auto-move) still closes in.
            var t = Mathf.Clamp01((Time.time - _turnStart + Time.deltaTime) / _turnTime);
            _yaw = Mathf.Lerp(_turnFromYaw, _turnToYaw, t);
            _pitch = Mathf.Lerp(_turnFromPitch, _turnToPitch, t);
            _turning = t < 1f;
            if (!_turning)
            {
                // When the turn completes, its final heading becomes the clamp origin.
                _yawOrigin = _yaw;
            }

            Apply();
        }

        private float YawTo(Vector3 position)
        {
            var direction = position - transform.position;
            // Atan2(x, z) gives the heading in degrees around y, with 0 along +z.
            return (float)Math.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
        }

        private void Apply()
        {
            transform.rotation = Quaternion.Euler(0f, _yaw, 0f);
            if (_head != null)
            {
                _head.localRotation = Quaternion.Euler(_pitch, 0f, 0f);
            }
        }
    }
}
