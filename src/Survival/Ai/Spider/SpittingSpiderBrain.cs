/*
 * Coordinates a ranged spider's components found on its GameObject: health, mover, locator and
 * RangeAttacker, all sharing one AnimatorManager. It starts with movement paused, the attacker off
 * and only the locator running; locating a target turns on the attacker and alarm and pauses
 * movement, and losing it reverses that. Pause freezes all four parts, and each hit pauses
 * movement and updates Alive.
 */
using Survival.Ai.Components;
using Survival.Ai.Components.Behaviour;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai.Spider
{
    public class SpittingSpiderBrain : IEnemyController, IMoveController, ILocatorController, IAlive, IPause, IDamage, IDestroy
    {
        private readonly AnimatorManager _animator;
        private readonly IMortal _mortal;
        private readonly IMover _mover;
        private readonly ILocator _locator;
        private readonly RangeAttacker _attacker;
        /// <summary>
        /// Hash of the last seen animator state, so CheckMoveActity reacts only when the state
        /// changes.
        /// </summary>
        private int _stateAnimator;
        private bool _pause;
        private bool _locate;

        public bool Alive { get; private set; }

        public bool Pause
        {
            set
            {
                _pause = value;
                _mover.Pause = _pause;
                _animator.Pause = _pause;
                _attacker.Pause = _pause;
                _locator.Pause = _pause;
            }
        }

        public bool InMove
        {
            set => _animator.Move = value;
        }

        public bool Locate
        {
            set
            {
                // Repeats are ignored so the attacker, alarm and mover are toggled only on a real
                // change.
                if (_locate == value)
                {
                    return;
                }

                _locate = value;
                _attacker.SetEnable(_locate);
                _animator.Alarm = _locate;
                _mover.Pause = _locate;
            }
        }

        public Vector3 LocateTarget
        {
            set => _mover.Point = value;
        }

        /// <summary>
        /// The components must be on the spider; a missing one makes the Initialize call after its
        /// lookup fail.
        /// </summary>
        public SpittingSpiderBrain(GameObject spider, EnemyModel model)
        {
            Alive = true;
            _animator = new AnimatorManager(spider);
            _mortal = spider.GetComponent<IMortal>();
            _mortal.Initialize(_animator, model.MaxHP);
            _mover = spider.GetComponent<IMover>();
            _mover.Initialize(this, model.MovementSpeed);
            _mover.Pause = true;
            _locator = spider.GetComponent<ILocator>();
            _locator.InitializeLocator(this, model.PlayerDetectionRadius);
            _locator.Pause = false;
            _attacker = spider.GetComponent<RangeAttacker>();
            // The attacker gets this brain as its IAlive check and a reaction of 1.
            _attacker.Initialize(this, _animator, model, 1f);
            _attacker.SetEnable(false);
        }

        public bool Damage(float damage)
        {
            // Movement pauses on every hit; CheckMoveActity can resume it once the animator enters
            // a state other than attack or hit.
            _mover.Pause = true;
            // A true result from IMortal.Damage means fatal, so Alive becomes false and true is
            // returned.
            Alive = !_mortal.Damage(damage);
            return !Alive;
        }

        public void Destroy()
        {
            _mortal.Destroy();
        }

        public void CheckMoveActity()
        {
            if (_pause)
            {
                return;
            }

            var stateInfo = _animator.GetState();
            // The same state hash as last time means nothing changed, so nothing is done.
            if (_stateAnimator == stateInfo.GetHashCode())
            {
                return;
            }

            _stateAnimator = stateInfo.GetHashCode();
            // e.g. entering "Attack" or "Get hit" pauses the mover, and any other new state
            // resumes it.
            _mover.Pause = stateInfo.IsName("Attack") || stateInfo.IsName("Get hit");
        }
    }
}
