/*
 * Shared base for enemy controllers. Initialize binds a scene object and a model, fetches the
 * movement, attack, damage-view and drop components, creates a health bar and subscribes to
 * action-completion signals. Subclasses drive behaviour through StartEnemy and ActionStart,
 * walking a list of steps in which each finished action picks the next step marker. Damage lowers
 * hit points, updates the bar and calls OnDie once hit points reach zero. Initialize must run
 * before any other member, since they all read the stored object, model or components.
 */
using System.Collections.Generic;
using DamageSystem.HealthBar;
using DamageSystem.HelthBar;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using global::Survival.Ai.Enemy.Interfaces;
using global::Survival.Ai.Enemy.Models;
using global::Survival.Components;
using global::Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public abstract class BaseEnemyManager : IEnemyManager
    {
        [Inject] protected EnemyActionDone _actionDone;
        [Inject] protected EnemyCreate _enemyCreate;
        [Inject] protected EnemyDestroy _enemyDestroy;
        [Inject] private HealthBarManager _healthBarManager;

        protected GameObject _obj;
        protected EnemyModel _model;
        protected IEnemyMove _move;
        protected IEnemyAttack _attack;
        protected EnemyDamageable _damageable;
        protected DropContainerComponent _dropContainer;
        protected UIHealthBarPanel _healthBar;
        protected List<Step> _sequence;
        protected int _markerForSequence;
        protected float _currentHp;
        /// <summary>
        /// DoDamage does nothing while this flag is true. It starts true and is set true again on
        /// death, so damage after OnDie is ignored.
        /// </summary>
        protected bool abs = true;

        public GameObject GetObject => _obj;

        /// <summary>
        /// Model uid followed by the object's instance id. This is the same form as the enemy
        /// marker uid, and it is the value that action signals are matched against.
        /// </summary>
        public string GetUid => GetTruncateUid + _obj.GetInstanceID();

        public string GetTruncateUid => _model.Uid;

        public EnemyModel GetModel => _model;

        public void Initialize(GameObject obj, EnemyModel model)
        {
            _obj = obj;
            _model = model.Clone();
            _currentHp = _model.MaxHP;
            _move = obj.GetComponent<IEnemyMove>();
            _attack = obj.GetComponent<IEnemyAttack>();
            _damageable = obj.GetComponent<EnemyDamageable>();
            _dropContainer = obj.GetComponent<DropContainerComponent>();
            _healthBar = _healthBarManager.Create(obj);
            _actionDone.Listen(OnActionDone);
        }

        public abstract void StartEnemy();

        public abstract void ActionStart();

        protected abstract void OnDie();

        public virtual void DoDamage(float damage)
        {
            if (abs)
            {
                return;
            }

            // Clamped to 0..MaxHP, so negative damage heals but never past the maximum; 30 hp
            // minus 50 damage gives 0.
            _currentHp = Mathf.Clamp(_currentHp - damage, 0f, _model.MaxHP);
            if (damage > 0f)
            {
                _damageable.OnDamage();
            }

            _healthBar.SetNormalizedValue(_currentHp / _model.MaxHP);
            // The bar is only offered for display while hit points are below the maximum.
            _healthBar.AvailableToShow = _currentHp < _model.MaxHP;
            if (_currentHp <= 0f)
            {
                abs = true;
                OnDie();
            }
        }

        protected int ScoreDamage()
        {
            return Mathf.RoundToInt(Random.Range(_model.MinDamage, _model.MaxDamage));
        }

        public void Pause()
        {
            _move.Pause();
            _attack.Pause();
        }

        public void Resume()
        {
            _move.Resume();
            _attack.Resume();
        }

        public void Destroy()
        {
            _damageable.OnDie();
            _damageable.OnPickup();
        }

        private void OnActionDone(string uid, TypeEndAction type)
        {
            // A destroyed Unity object compares equal to null, so the handler unsubscribes itself
            // once the enemy is gone.
            if (_obj == null)
            {
                _actionDone.Unlisten(OnActionDone);
                return;
            }

            if (uid != GetUid || _sequence == null)
            {
                return;
            }

            // Steps are looked up by Marker, not by list index. With Step(0, 1, 2) at marker 0, a
            // Done result moves to marker 1 and Fail moves to 2. An AddAction result, or a missing
            // step, gives -1 and the sequence stops.
            var step = _sequence.Find(s => s.Marker == _markerForSequence);
            var next = step?.Next(type) ?? -1;
            if (next < 0)
            {
                return;
            }

            _markerForSequence = next;
            ActionStart();
        }
    }
}
