/*
 * Moves and turns the player each tick from input axes, and tracks when the player enters or
 * leaves water. Step runs movement, footstep sounds and look while movement is enabled, and only a
 * narrowed look while it is disabled. On every water transition it fires signals, then adds up
 * swim distance, which it reports to statistics in chunks of at least one unit. Screen-state and
 * auto-move signals change the shared velocity and target fields that Move reads on the next tick.
 * Initialize must run before IsOnIsland; until then the squared threshold is zero and every
 * position counts as on the island.
 */
using System;
using Acme.Joys;
using Statistics.Signals;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using UnityEngine;
using Zenject;
using EventMessage = Survival.Signals.EventMessage;
using Object = UnityEngine.Object;

namespace Survival.Controllers
{
    public class MovementController : Spreadsheets.Stepables.IStepable, IInitializable
    {
        private const float IslandDistance = 300f;
        private readonly JoysPlayer _player;
        private readonly Movement _view;
        private readonly HideBeltBar _onHideBeltBar;
        private readonly Swimming _onSwimming;
        private readonly Settings _settings;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly EventMessage _eventMessage;
        private readonly PlayerLookAt _playerLookAt;
        /// <summary>
        /// Persists across ticks, so the vertical part keeps building up under gravity while the
        /// player is airborne.
        /// </summary>
        private Vector3 _velocity;
        /// <summary>
        /// Earliest realtimeSinceStartup at which the next footstep or splash may play.
        /// </summary>
        private float _last;
        private bool _swimming;
        private bool _jump;
        private bool _isPause;
        private readonly Construct.Replace.Signals.ReplaceSignals _replaceSignals;
        private float _swimDistance;
        /// <summary>
        /// Reset on each water transition, so swim distance is measured only from the point where
        /// the player entered the water.
        /// </summary>
        private Vector3 _oldPosition;
        private ScreenState _opened;
        private float _sqrIslandDistance;
        private bool _disableMove;
        private Transform _autoTarget;
        private float _minDistanceSqr;
        private float _turningTime;
        private float _startingTime;
        private Action _moveFinish;

        public MovementController(Movement view, MovementControllerSettings movementControllerSettings,
            JoysPlayerSettings playerSettings,
            HideBeltBar onHideBeltBar, Swimming onSwimming, ScreenStateChange screenState, StatisticsAdd statisticsAdd,
            EventMessage eventMessage, PlayerLookAt playerLookAt, Construct.Replace.Signals.ReplaceSignals replaceSignals, AutoMove autoMove)
        {
            _onHideBeltBar = onHideBeltBar;
            _onSwimming = onSwimming;
            _statisticsAdd = statisticsAdd;
            _view = view;
            _settings = movementControllerSettings.Settings;
            _player = playerSettings.Joys;
            _eventMessage = eventMessage;
            _playerLookAt = playerLookAt;
            _replaceSignals = replaceSignals;
            screenState.Listen(OnScreenStateChange);
            autoMove.Listen(OnAutoMove);
        }

        private void OnAutoMove(Transform target, float minDistance, float turningTime, Action moveFinish)
        {
            _autoTarget = target;
            // Stored squared so MoveToTarget can compare against sqrMagnitude without a square
            // root; a minDistance of 1.5 becomes 2.25.
            _minDistanceSqr = minDistance * minDistance;
            _turningTime = turningTime;
            // Start of the half-second speed ramp used by AutoMovement.
            _startingTime = Time.time;
            _moveFinish = moveFinish;
        }

        private void OnScreenStateChange(ScreenState state)
        {
            _opened = state;
            // Any open screen zeroes velocity and pushes that to the view once; Move then returns
            // early until the state is None again, so the player stays still.
            if (_opened != ScreenState.None)
            {
                _velocity = Vector3.zero;
                _view.Move(ref _velocity);
            }
        }

        public bool IsOnIsland()
        {
            // Measures distance from the world origin; with the 300 threshold, a position at (300,
            // 0, 0) gives 90000 >= 90000 and returns true.
            return GetPosition().sqrMagnitude >= _sqrIslandDistance;
        }

        public void Initialize()
        {
            _sqrIslandDistance = Mathf.Pow(IslandDistance, 2f);
        }

        /// <summary>
        /// The stepper never pauses this controller; StopMoving is the way to limit it.
        /// </summary>
        public bool IsPaused => false;

        public void Step()
        {
            if (!_disableMove)
            {
                Move();
                Footstep();
                Look();
            }
            else
            {
                // While movement is disabled the view gets no Move call, but the water checks
                // below still run.
                LookLimited();
            }

            var inWater = _view.IsSwimming();
            if (_swimming != inWater)
            {
                // ResetReplace fires only on entering water, because _swimming still holds the old
                // state here.
                if (!_swimming)
                {
                    _replaceSignals.ResetReplace.Fire();
                }
                _swimming = inWater;
                _onHideBeltBar.Fire(inWater);
                _onSwimming.Fire(inWater);
                _oldPosition = _view.transform.position;
                var type = inWater ? EventMessageType.SwimmingOn : EventMessageType.SwimmingOut;
                _eventMessage.Fire("Swimming", type);
            }

            // Swim distance left under 1 when the player leaves the water is not cleared, so it
            // carries into the next swim.
            if (!_swimming)
                return;

            if (_view.transform.position != _oldPosition)
            {
                _swimDistance += Vector3.Distance(_view.transform.position, _oldPosition);
                _oldPosition = _view.transform.position;
            }

            // Moving 0.4 per tick reports 1.2 on the third tick and then starts again from zero.
            if (_swimDistance >= 1f)
            {
                _statisticsAdd.Fire("player.swimDistance", _swimDistance);
                _swimDistance = 0f;
            }
        }

        private void Move()
        {
            if (_opened != ScreenState.None)
                return;

            var speed = _swimming && !_view.UseLadder ? _settings.Swiming : _settings.Walk;
            // Compares by value, so when Swiming equals Walk a swimming player beyond 200 units
            // also gets Run; at (250, 0, 0) walking speed 2 becomes 4.
            if (_view.Position.magnitude > 200f && speed == _settings.Walk)
            {
                speed = _settings.Run;
            }

            if (!_view.UseLadder)
            {
                _velocity.x = _player.Sideways.Value * speed;
                _velocity.z = _player.Straight.Value * speed;
                if (_view.Grounded)
                {
                    // A small constant downward push while grounded; it also makes the following
                    // sqrMagnitude test pass without any horizontal input, so the inner horizontal
                    // check is what skips the jump when standing still.
                    _velocity.y = -_settings.AntiBumpFactor;
                    if (_swimming && _velocity.sqrMagnitude > 0)
                    {
                        var results = Physics.OverlapSphere(_view.Position, _settings.Radius, (int)_settings.Layer);
                        if (results != null && results.Length > 0)
                        {
                            foreach (var result in results)
                            {
                                var self = new Vector2(_view.Position.x, _view.Position.z);
                                var other = new Vector2(result.transform.position.x, result.transform.position.z);
                                var difVec = other - self;
                                var velocity = new Vector2(_velocity.x, _velocity.z);
                                var dot = Vector2.Angle(difVec, velocity);
                                if (velocity.sqrMagnitude > 0)
                                {
                                    // Angle between the horizontal direction to the collider and
                                    // the horizontal velocity: 0 to 30, 60 to 120, or 150 and
                                    // above triggers a jump, so 45 does not and 90 does.
                                    if (dot <= 30 || (dot >= 60 && dot <= 120) || dot >= 150)
                                    {
                                        _velocity.y = _settings.Jump;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                AutoMovement(speed);

                // Applied after the anti-bump push or jump, so a jump of 7 with gravity 20 and a
                // 0.02 s frame leaves 6.6.
                _velocity.y -= _settings.Gravity * Time.deltaTime;
            }
            else
            {
                // Pressing backward near the ground turns the ladder input into backward movement
                // instead of climbing down.
                if (_view.UseLadder && _view.GroundDistance < 0.4 && _player.Straight.Value < 0)//только с земли
                {
                    _velocity.z = _player.Straight.Value * speed;
                    _velocity.y = 0;
                }
                else
                {
                    _velocity.y = _player.Straight.Value * speed;
                    _velocity.z = 0;
                }
                _velocity.x = _player.Sideways.Value * speed;
            }

            _view.Move(ref _velocity);
        }

        private void AutoMovement(float speed)
        {
            // X and Z were just set from the input axes, so any nonzero value here, or any yaw
            // input, means the player is steering and the automatic target is dropped.
            if (_velocity.x != 0f || _velocity.z != 0f || _player.Yaw.Value != 0f)
            {
                _autoTarget = null;
                return;
            }

            if (_autoTarget == null)
            {
                return;
            }
            
            _playerLookAt.Fire(_autoTarget.position, _turningTime);
            // Lerp clamps its factor to 0..1, so speed ramps up over half a second; 0.25 s after
            // start with speed 2 gives 1, and after 0.5 s it stays at 2.
            MoveToTarget(Mathf.Lerp(0f, speed, (Time.time - _startingTime) / 0.5f));
        }

        private void MoveToTarget(float speed)
        {
            var target = _autoTarget.position;
            var current = _view.gameObject.transform.position;
            // Uses full 3D distance, height included, against the squared minimum from OnAutoMove.
            if ((target - current).sqrMagnitude < _minDistanceSqr)
            {
                _moveFinish?.Invoke();
                _autoTarget = null;
                return;
            }

            // Only forward velocity is set; reaching the target relies on the look-at signal
            // turning the player toward it.
            _velocity.z = speed;
        }

        private void Footstep()
        {
            // Uses real time, so the sound spacing does not change with the time scale.
            if (_view.Grounded && Time.realtimeSinceStartup - _last > 0f)
            {
                if (_view.Velocity.sqrMagnitude > 0f)
                {
                    var clip = _swimming ? _settings.GetSwimming() : _settings.GetGround();
                    // A sound at 10.0 with Footstep 0.6 blocks the next until after 10.6.
                    _last = Time.realtimeSinceStartup + (_swimming ? _settings.Splash : _settings.Footstep);
                    _view.Play(clip);
                }
            }
        }

        private void Look()
        {
            _view.Yaw(_player.Yaw.Value * _settings.Yaw * _player.Sensitivity, _settings.YawClamp);
            _view.Pitch(_player.Pitch.Value * _settings.Pitch * _player.Sensitivity, _settings.PitchClamp);
        }

        private void LookLimited()
        {
            // Fixed clamps of 30 and 60 replace the settings' YawClamp and PitchClamp while
            // movement is disabled.
            _view.Yaw(_player.Yaw.Value * _settings.Yaw * _player.Sensitivity, 30f);
            _view.Pitch(_player.Pitch.Value * _settings.Pitch * _player.Sensitivity, 60f);
        }

        public void StopMoving(bool stop)
        {
            // Velocity is not cleared; while disabled, Move is skipped, so the view receives no
            // new velocity.
            _disableMove = stop;
        }

        public void SetPosition(Vector3 position)
        {
            _view.SetPosition(position);
        }

        public Vector3 GetPosition()
        {
            // Unity's object bool check is false for a destroyed view, which then yields the
            // origin.
            return _view ? _view.Position : Vector3.zero;
        }

        public void LookAt(Vector3 position)
        {
            _view.LookAt(position);
        }

        [Serializable]
        public class Settings
        {
            public LayerMask Layer;
            [SerializeField] private AudioClip[] _water;
            [SerializeField] private AudioClip[] _raft;
        
            [Header("Moving")]
            public float AntiBumpFactor = 0.75f;
            public float Walk = 2f;
            public float Swiming = 1f;
            public float Jump = 7f;
            public float Gravity = 20f;
            public float Radius = 0.5f;
            public float Run = 4f;
        
            [Header("Footsteps")]
            public float Footstep = 0.6f;
            public float Splash = 0.6f;
        
            [Header("Looking")]
            public float Yaw = 6f;
            public float Pitch = 3f;
            public float YawClamp = 360f;
            public float PitchClamp = 90f;

            public AudioClip GetGround()
            {
                // Random.Range with integers excludes the upper bound, so the index stays within
                // the array; it needs at least one clip, because an empty array makes the index
                // out of range.
                return _raft[UnityEngine.Random.Range(0, _raft.Length)];
            }

            public AudioClip GetSwimming()
            {
                return _water[UnityEngine.Random.Range(0, _water.Length)];
            }
        }
    }
}
