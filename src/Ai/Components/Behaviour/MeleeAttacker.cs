/*
 * Melee enemy attacker that takes its range, speed and damage bounds from an enemy model. When the
 * base attacker's timing calls DoAttack, it rolls an integer damage and fires two damage signals.
 */
namespace Survival.Ai.Components.Behaviour
{
    using Enemy.Models;
    using Interfaces;
    using Models;
    using Signals;
    using UnityEngine;
    using Zenject;


    public class MeleeAttacker : AttackerBase, IAttacker
    {
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;

        private EnemyIndex _index;

        [SerializeField]
        private float _damageMin = 1;
        [SerializeField]
        private float _damageMax = 1;
        

        public void Initialize(IAlive alive, IAttackAnimation animation, EnemyModel model,float reaction)
        {
            Initialize(alive, animation, model.AttackRange, model.AttackSpeed, reaction);
            _damageMin = model.MinDamage;
            _damageMax = model.MaxDamage;
            _index = model.Index;
        }

        protected override void DoAttack()
        {
            // Next excludes its upper bound, so the +1 makes the maximum reachable; with min 3.7
            // and max 5.2 the casts give Next(3, 6), which yields 3 to 5.
            var damage = _random.Next((int)_damageMin, (int)_damageMax + 1);
            _damage.Fire(_index.Uid, damage);
            _damageWithPosition.Fire(_index.ToString(), damage, transform.position);
        }
    }
}
