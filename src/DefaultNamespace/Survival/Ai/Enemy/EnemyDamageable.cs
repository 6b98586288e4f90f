/*
 * Extends an enemy's damage view with a map marker that follows the view position every frame, and
 * with a coroutine that reports hit-point regeneration ticks. The marker is created at most once
 * and is removed on death, which also stops any running regeneration.
 */
using System;
using System.Collections;
using DamageSystem;
using Markers.Models;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public class EnemyDamageable : DamageView
    {
        [SerializeField] private float _drawDistance = 50f;

        private Marker _enemyMarker;
        private Coroutine _restore;

        public void CreateEnemyMarker(bool isPulse)
        {
            if (_enemyMarker != null || _model == null)
            {
                return;
            }

            _enemyMarker = new Marker(_model.Uid + gameObject.GetInstanceID(), _model.MarkerIcon, ViewDamage.position,
                _drawDistance, false, true, isPulse);
            _listenMarker.Fire(_enemyMarker);
        }

        public void DestroyEnemyMarker()
        {
            if (_enemyMarker == null)
            {
                return;
            }

            _unlistenMarker.Fire(_enemyMarker);
            _enemyMarker = null;
        }

        public void RestoreHP(float time, Action<bool> onRestore)
        {
            // Starting a new regeneration first stops the previous one, so only one runs at a
            // time.
            StopRestoreHP();
            _restore = StartCoroutine(Restore(time, onRestore));
        }

        public void StopRestoreHP()
        {
            if (_restore == null)
            {
                return;
            }

            StopCoroutine(_restore);
            _restore = null;
        }

        public void OnDie()
        {
            StopRestoreHP();
            DestroyEnemyMarker();
        }

        private IEnumerator Restore(float time, Action<bool> onRestore)
        {
            // Reports one callback per whole second before the last. A time of 3 gives false after
            // 1 s and 2 s, then true at 3 s; a time of 1 or less gives only the final true after
            // one second.
            for (var i = 1; i < time; i++)
            {
                yield return new WaitForSeconds(1f);
                onRestore(false);
            }

            yield return new WaitForSeconds(1f);
            _restore = null;
            onRestore(true);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (_enemyMarker != null)
            {
                _enemyMarker.Position = ViewDamage.position;
            }
        }
    }
}
