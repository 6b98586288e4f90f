/*
 * Carries out the shark's attacks on the raft and the player, and reports each finished action
 * through _enemyActionDone with the shark's uid. MeleeAttack picks a mode: "normal" starts a
 * raft-chewing countdown with looping sound and camera shake, while "player" queues one hit and a
 * wait based on attack speed. Update drives both countdowns, plus a separate one-second
 * next-attack wait that fires only near the origin once the tutorial is done. Pause and Resume
 * freeze animation, tweens and sound, and shift the countdowns by the paused time.
 */
using System.Linq;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Quests;
using Setting.Models;
using Survival.Ai.Enemy.Interfaces;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.EnemyShark
{
    public class SharkAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
    {
        /// <summary>
        /// Layer searched by GetNearObject for constructions to bite; a _layerBarricade collider
        /// within 1.5 units makes a raft attack finish at once.
        /// </summary>
        [SerializeField] private LayerMask _layerForAttack;
        [SerializeField] private LayerMask _layerBarricade;

        [Inject] private GameSettings _settings;

        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private global::Survival.Signals.Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;
        [Inject] private MovementController _player;

        [Header("Отсчеты времени")] [SerializeField]
        private float _timeForAttack;

        [Header("Звуки")] [SerializeField] private AudioClip _hrumHrumRaft;
        [SerializeField] private AudioClip _destroyRaft;
        [SerializeField] private AudioClip _attackPlayer;

        [Inject] private TutorialDone _tutorialDone;
        [Inject] private TutorialManager _tutorialManager;

        private Animator _animator;
        private Animator _cameraAnimator;
        private AudioSource _audioSource;

        private float _destroyTimer;
        /// <summary>
        /// Time.time when the raft countdown started; 0 means no raft countdown is running.
        /// </summary>
        private float _startDestroy;
        /// <summary>
        /// Next time vibration and shake are refreshed.
        /// </summary>
        private float _vibrateTime;
        /// <summary>
        /// Time after which the next attack may be reported; 0 means disarmed.
        /// </summary>
        private float _timerForNextAttack;
        
        private bool _isPause;
        /// <summary>
        /// Time.time at pause, used by Resume to shift the countdowns.
        /// </summary>
        private float _pauseTime;

        private bool _isPlayerAttack;
        private float _timeToNextPlayerAttack;
        /// <summary>
        /// Pending hit damage; Update deals it once and then zeroes it.
        /// </summary>
        private int _damageToPlayer;
        private string _uid;

        public void MeleeAttack(params string[] parameters)
        {
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
            // CheckParameters must run before the mode checks below, since it sets
            // _isPlayerAttack.
            CheckParameters(parameters);
            GetAnimator().SetBool("Attack", true);
            
            
          
                if (_isPlayerAttack == false)
                {
                    SetScreenAnim(true);
                   EnableSound(true);
                }
      
            
            // A nearby barricade ends the raft attack immediately, clearing the countdown and
            // firing done.
            if (_isPlayerAttack == false && Physics.CheckSphere(transform.position, 1.5f, _layerBarricade))
            {
                _startDestroy = 0.0f;
                RaftDestroy();
            }
        }

        private Animator GetAnimator()
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }

            return _animator;
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        /// <summary>
        /// Cancels both countdowns without reporting done; the next-attack timer is left as it is.
        /// </summary>
        public void Stop()
        {
            _startDestroy = 0.0f;
            _isPlayerAttack = false;
            SetScreenAnim(false);
            EnableSound(false);
        }

        public void Pause()
        {
            // Unity's overloaded null check catches a destroyed component or object.
            if (this == null || gameObject == null || gameObject.transform == null)
            {
                return;
            }
            
            // Repeated calls do nothing, so _pauseTime keeps the time of the first pause.
            if (_isPause)
            {
                return;
            }

            transform.DOPause();
            _isPause = true;

            if (_audioSource != null)
            {
                _audioSource.Pause();
            }

            SetScreenAnim(false);

            GetAnimator().speed = 0;
            _pauseTime = Time.time;

            // When a raft countdown is running and the player is more than 250 units from the
            // origin, the bite completes now instead of waiting.
            if (_startDestroy > 0)
            {
                if (_player.GetPosition().magnitude > 250)
                {
                    _startDestroy = 0;
                    RaftDestroy();
                }
            }
        }

        public void Resume()
        {
            if (!_isPause)
            {
                return;
            }

            if (gameObject == null || gameObject.transform == null || GetAnimator() == null)
            {
                return;
            }

            transform.DOTogglePause();
            GetAnimator().speed = 1;
            _isPause = false;
            if (_audioSource != null)
            {
                _audioSource.UnPause();
            }

            // Shifts the countdowns by the paused length: started at 10, paused at 12 and resumed
            // at 20, _startDestroy becomes 18, so a 5-second timer ends at 23 instead of 15.
            if (_startDestroy > 0f)
            {
                _startDestroy += Time.time - _pauseTime;
                SetScreenAnim(true);
            }

            if (_isPlayerAttack)
            {
                _timeToNextPlayerAttack += Time.time - _pauseTime;
            }
        }

        /// <summary>
        /// parameters[0] selects the mode, and any other value leaves state unchanged. In "player"
        /// mode parameters[1] is integer damage and parameters[2] is attacks per second, so a rate
        /// of 2 waits 0.5 s.
        /// </summary>
        private void CheckParameters(string[] parameters)
        {
            switch (parameters[0])
            {
                case "normal":
                    _destroyTimer = _timeForAttack;
                    _isPlayerAttack = false;
                    _startDestroy = Time.time;
                    break;
                case "player":
                    _isPlayerAttack = true;
                    _damageToPlayer = int.Parse(parameters[1]);
                    _timeToNextPlayerAttack = 1 / float.Parse(parameters[2]) + Time.time;
                    break;
            }
        }

        /// <summary>
        /// Arms a one-second wait. Update reports done once it passes, no player attack is running,
        /// the player is within 150 units of the origin and the tutorial is done; until then it
        /// keeps checking.
        /// </summary>
        public void StartTimerForNextAttack()
        {
            _timerForNextAttack = Time.time + 1;
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }
        public void StartAnimation(string uid, System.Action endAnimation = null)
        {

        }

        /// <summary>
        /// Looks up the main camera's Animator once and toggles its Shaking parameter.
        /// </summary>
        private void SetScreenAnim(bool cond)
        {
            if (_cameraAnimator == null)
            {
                _cameraAnimator = Camera.main.GetComponent<Animator>();
            }
            _cameraAnimator.SetBool("Shaking", cond);
        }

        private void Update()
        {
            if (_isPause)
            {
                return;
            }

            // When the countdown expires the bite completes. Until then vibration and shake
            // refresh every 4 seconds and happen only while the player is off the island;
            // _vibrateTime starts at 0, so the first refresh is immediate.
            if (_startDestroy > 0f)
            {
                if (_startDestroy + _destroyTimer < Time.time)
                {
                    _startDestroy = 0.0f;
                    RaftDestroy();
                }
                else if (_vibrateTime < Time.time)
                {
                    if (_settings != null && _player.IsOnIsland() == false)
                        _settings.HandleVibration();
                    
                    SetScreenAnim(_player.IsOnIsland() ? false : true);
                    _vibrateTime = Time.time + 4f;
                }
            }

            // Player attack: the first frame deals the hit and fires the damage signals, and later
            // frames wait for _timeToNextPlayerAttack before reporting done.
            if (_isPlayerAttack)
            {
                if (_damageToPlayer != 0)
                {
                    _audioSource.PlayOneShot(_attackPlayer);
                    _damage.Fire("Shark", _damageToPlayer);
                    _damageWithPosition.Fire("Shark", _damageToPlayer, transform.position);
                    _damageToPlayer = 0;
                }
                else if (Time.time > _timeToNextPlayerAttack)
                {
                    _isPlayerAttack = false;
                    _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                }
            }

            if (_timerForNextAttack != 0 && _timerForNextAttack < Time.time && !_isPlayerAttack)
            {
                if (_player.GetPosition().magnitude < 150 && TutorDone())
                {
                    _timerForNextAttack = 0;
                    _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                }
            }
        }

        private bool TutorDone()
        {
            // False when no tutorial JSON exists.
            var result = _tutorialManager.GetJson() != null && _tutorialManager.GetJson().IsTutorialDone;
            return result;
        }
        

        /// <summary>
        /// Plays the crash sound and reports the action done.
        /// </summary>
        private void RaftDestroy()
        {
            _audioSource.PlayOneShot(_destroyRaft);
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }

        /// <summary>
        /// Collects colliders within 1.8 units on _layerForAttack, keeps those whose position y is
        /// exactly 0, and returns the nearest one's ConstructionInstance; logs and returns null
        /// when none qualify.
        /// </summary>
        public ConstructionInstance GetNearObject()
        {
            var result = Physics.OverlapSphere(transform.position, 1.8f, _layerForAttack);

            if (result.Length > 0)
            {
                var resList = result.ToList().FindAll(f => f.transform.position.y == 0);
                var res = resList.OrderBy((f => Vector3.Distance(f.transform.position, transform.position)));
                Collider resObj = res.FirstOrDefault();

                if (resObj != null)
                {
                    return resObj.GetComponent<ConstructionInstance>();
                }
            }

            Debug.Log("[SharkAttack] Error find object for destroy");
            return null;
        }

        /// <summary>
        /// Fetches the AudioSource lazily and does nothing if there is none; enabling loops the
        /// raft-chewing clip, and disabling stops playback and turns looping off.
        /// </summary>
        private void EnableSound(bool enable)
        {
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }

            if (_audioSource == null)
            {
                return;
            }

            if (enable)
            {
                _audioSource.clip = _hrumHrumRaft;
                _audioSource.loop = true;
                _audioSource.Play();
            }
            else
            {
                _audioSource.loop = false;
                _audioSource.Stop();
            }
        }
    }
}
