/*
 * Wraps the Animator found on the given object and drives it only through its parameters: a Move
 * bool, an Alarm bool that is written only when its value changes, a Hit trigger for attacks, a
 * GetHit trigger and an Alive bool that Die clears. Pause freezes playback by setting the animator
 * speed to zero and restores it by setting the speed back to one.
 */
namespace Survival.Ai.Components
{
    using Interfaces;
    using System;
    using UnityEngine;

    public class AnimatorManager : IMortalAnimation, IAttackAnimation, IPause
    {
        private Animator _animator;
        private bool _alarm;

        public AnimatorManager(GameObject crab)
        {
            _animator = crab.GetComponent<Animator>();
            if (!_animator)
                throw new NullReferenceException("[CrabAnimatorManager] Can't find Animator in " + crab.name);
        }

        public bool Pause
        {
            set => _animator.speed = value ? 0 : 1;
        }

        public bool Move
        {
            get { return _animator.GetBool("Move"); }
            set { _animator.SetBool("Move", value); }
        }

        public bool Alarm
        {
            set
            {
                if (value == _alarm)
                    return;
                _alarm = value;
                _animator.SetBool("Alarm", _alarm);
            }
        }

        public void Attack()
        {
            _animator.SetTrigger("Hit");
        }

        public void GetHit()
        {
            // Once Die has cleared Alive, later hits no longer fire the GetHit trigger.
            if(_animator.GetBool("Alive"))
                _animator.SetTrigger("GetHit");
        }

        public void Die()
        {
            _animator.SetBool("Alive", false);
        }
        public AnimatorStateInfo GetState()
        {
            return _animator.GetCurrentAnimatorStateInfo(0);
        }
    }
}
