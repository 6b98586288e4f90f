/*
 * Routes damage from a hit game object to the enemy that owns it. It walks each manager from the
 * enemy factory, checks whether the hit transform lies in that enemy's hierarchy, and forwards the
 * damage to the first match, then stops.
 */
using DefaultNamespace.Survival.Ai.Enemy;
using Survival.Ai.Enemy;
using Survival.Ai.Spider;
using UnityEngine;

namespace DamageSystem
{
    public class DamageManager
    {
        private readonly EnemyFabric _enemyFabric;

        public DamageManager(EnemyFabric enemyFabric)
        {
            _enemyFabric = enemyFabric;
        }

        public void DoDamage(GameObject target, float damage)
        {
            if (target == null)
            {
                return;
            }

            foreach (var pair in _enemyFabric.GetManagers())
            {
                if (!IsPartOf(target.transform, pair.Value.GetObject.transform))
                {
                    continue;
                }

                // EnemyManager is tested before BaseEnemyManager. A match that is neither type
                // still ends the search.
                if (pair.Value is EnemyManager spider)
                {
                    spider.DoDamage(damage);
                }
                else if (pair.Value is BaseEnemyManager enemy)
                {
                    enemy.DoDamage(damage);
                }

                return;
            }
        }

        private static bool IsPartOf(Transform part, Transform root)
        {
            // Walks up the parent chain, so a hit on any child object counts; the root itself also
            // matches.
            for (var t = part; t != null; t = t.parent)
            {
                if (t == root)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
