/*
 * Base enemy attacker that checks every _timeCheck seconds, after a first delay of the reaction
 * time, whether the player is within range. When the player is in range and no cooldown is left,
 * it faces the player and triggers the attack animation. After _attackDelay it plays a sound and
 * calls DoAttack, but only if the player is still in range, the attacker is alive and nothing is
 * paused. The cooldown is counted in checks, not seconds. Start finds the object named Player.
 */
namespace Survival.Ai.Components.Behaviour
{
    using Interfaces;
    using System;
    using System.Collections;
    using UnityEngine;

    public class AttackerBase : MonoBehaviour, IPause
    {
        [SerializeField]
        private float _timeForAttack = 1F;
        [SerializeField]
        private float _timeCheck = 0.05F;
        [SerializeField]
        private float _attackDelay = 0.3F;
        [SerializeField]
        private float _range = 2F;
        [SerializeField]
        private AudioClip _sound;

        private float _sqrDistance;
        private float _reaction;

        private IAlive _alive;
        protected Transform _player;
        protected System.Random _random;
        private IAttackAnimation _animation;
        private AudioSource _audioSource;
        private float _coolDown;
        private bool _inAttack;
        private bool _attacking;

        public bool Pause { protected get; set; }

        private bool Attacking
        {
            get => _attacking;
            set
            {
                _attacking = value;
                if (!_attacking)
                    return;
                if (_inAttack || _coolDown > 0F)
                    return;
                // The cooldown covers the rest of the attack period after the delay: time 1, delay
                // 0.3 and check 0.05 give 14 checks, and CanAttack removes one per check.
                _coolDown = (_timeForAttack - _attackDelay)/_timeCheck;
                _inAttack = true;
                transform.LookAt(new Vector3(_player.transform.position.x, transform.position.y, _player.transform.position.z));
                _animation.Attack();
                StartCoroutine(StartAttack());
            }
        }

        public void Initialize(IAlive alive, IAttackAnimation animation, float range, float speed, float reaction)
        {
            _random = new System.Random(Mathf.RoundToInt(Time.realtimeSinceStartup * 16387));
            _reaction = reaction;
            _alive = alive;
            _animation = animation;
            // Speed is attacks per second; a speed of 2 gives 0.5 seconds per attack.
            _timeForAttack = 1f / speed;
            _range = range;
            if(_audioSource == null)
                _audioSource = GetComponent<AudioSource>();
        }

        private void Start()
        {
            _player = GameObject.Find("Player").GetComponent<Transform>();
            _sqrDistance = _range * _range;
        }

        public void SetEnable(bool enable)
        {
            enabled = enable;
        }

        private void OnEnable()
        {
            // Recomputed on each enable, so a range set through Initialize takes effect once the
            // component is enabled again.
            _sqrDistance = _range * _range;
            InvokeRepeating("CanAttack", _reaction, _timeCheck);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        private void CanAttack()
        {
            if(Pause || !_alive.Alive)
                return;
            // The cooldown only counts down while the attacker is alive and not paused.
            if (_coolDown > 0F)
                _coolDown--;
            if (_player != null)
            {
                var sqrMagnitude = (_player.position - transform.position).sqrMagnitude;
                var canAttack = _sqrDistance > sqrMagnitude;
                Attacking = canAttack;
                return;
            }
            Attacking = false;
        }

        private IEnumerator StartAttack()
        {
            yield return new WaitForSeconds(_attackDelay);
            _inAttack = false;
            // Checked again after the delay, so a player who has left range, a death or a pause
            // cancels the hit.
            if (!Attacking || !_alive.Alive || Pause)
                yield break;
            _audioSource.PlayOneShot(_sound);
            DoAttack();
        }

        protected virtual void DoAttack() { }
    }
}
