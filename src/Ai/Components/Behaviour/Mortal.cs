/*
 * Tracks an enemy's health, plays its hit and death animations and drives its health bar. Damage
 * subtracts from health and returns true on the hit that brings health to zero or below. That hit
 * hides the bar and starts a coroutine that plays the death animation, waits the dying time and
 * then creates a pickup marker. Destroy calls the base view's OnPickup.
 */
namespace Survival.Ai.Components.Behaviour
{
    using DamageSystem;
    using Enemy;
    using Signals;
    using Interfaces;
    using System.Collections;
    using DamageSystem.HelthBar;
    using DamageSystem.HealthBar;
    using UnityEngine;
    using Zenject;

    public class Mortal : DamageView, IMortal
    {
        [Inject] private EnemyFabric _enemyFabric;
        [Inject] private HealthBarManager _barManager;

        [SerializeField] private float _health = 1000F;
        [SerializeField] private float _maxHealth = 1000F;
        [SerializeField] private float _timeForDying = 1F;
        private UIHealthBarPanel _healthBar;
        private IMortalAnimation _animator;

        public void Initialize(IMortalAnimation animator, float health)
        {
            _animator = animator;
            _health = health;
            // Max health is set to the starting health, so the bar fraction starts at 1.
            _maxHealth = _health;
            _healthBar = _barManager.Create(gameObject);
        }

        public bool Damage(float damage)
        {
            // A disabled component ignores damage and reports no kill.
            if (!enabled)
                return false;

            OnDamage();
            _health -= damage;
            _animator.GetHit();
            if (_health <= 0F)
            {
                _healthBar.Show(false);
                _healthBar.AvailableToShow = false;
                StartCoroutine(Die());
                return true;
            }

            // The bar shows the remaining fraction; 250 of 1000 health gives 0.25.
            _healthBar.SetNormalizedValue(_health / _maxHealth);
            _healthBar.AvailableToShow = true;
            return false;
        }
        
        private IEnumerator Die()
        {
            _animator.Die();
            yield return new WaitForSeconds(_timeForDying);
            CreateMarkerForPickUp();
        }

        public void Destroy()
        {
            OnPickup();
        }
    }
}
