/*
 * Spawns enemies and tracks their managers by the spawned object's instance id. Create picks a
 * model and prefab for an enemy index, instantiates the prefab through Zenject, attaches a drop
 * container and starts a shark or spider manager. GetManagers prunes managers whose object is
 * gone, while Destroy and DestroyAllEnemies tear down managers and objects, optionally firing
 * EnemyDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace.Survival.Ai.EnemyShark;
using Setting.ScriptableObject;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Ai.Spider;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Enemy
{
    public class EnemyFabric
    {
        private readonly DiContainer _container;
        private readonly EnemyModels _models;
        private readonly EnemyPrefab _prefabs;
        private readonly EnemyDestroy _enemyDestroy;
        private readonly DropContainerManager _dropContainers;
        /// <summary>
        /// Keyed by GameObject.GetInstanceID of each spawned enemy, which Destroy uses to find the
        /// manager.
        /// </summary>
        private readonly Dictionary<int, IEnemyManager> _managers = new Dictionary<int, IEnemyManager>();

        public EnemyFabric(DiContainer container, EnemyModels models, EnemyPrefab prefabs, EnemyDestroy enemyDestroy,
            DropContainerManager dropContainers)
        {
            _container = container;
            _models = models;
            _prefabs = prefabs;
            _enemyDestroy = enemyDestroy;
            _dropContainers = dropContainers;
        }

        public IEnemyManager Create(EnemyIndex index, Vector3 position, Vector3 rotation)
        {
            // Prefers the model with the exact level and falls back to the first listed model with
            // the same uid; e.g. asking for level 3 when only levels 1 and 2 exist gets the first
            // listed of those.
            var models = _models.GetAll().Where(m => m.Index != null && m.Index.Uid == index.Uid).ToList();
            var model = models.FirstOrDefault(m => m.Index.Level == index.Level) ?? models.FirstOrDefault();
            var prefab = _prefabs.Get(index.Uid);
            // Logs and returns null when either is missing, so callers must handle a null manager.
            if (model == null || prefab == null)
            {
                Debug.LogErrorFormat("[EnemyFabric] no model or prefab for {0}", index);
                return null;
            }

            // InstantiatePrefab lets Zenject inject the prefab's components.
            var obj = _container.InstantiatePrefab(prefab);
            obj.transform.position = position;
            obj.transform.eulerAngles = rotation;
            _dropContainers.CreateContainer(obj);

            IEnemyManager manager;
            // Any kind other than Shark, including Spider, gets an EnemyManager.
            if (model.Manager == TypeManager.Shark)
            {
                var shark = new ManagerEnemyShark();
                // Each manager is injected before Initialize and registered before StartEnemy, so
                // it is already in the map when it starts.
                _container.Inject(shark);
                shark.Initialize(obj, model);
                _managers[obj.GetInstanceID()] = shark;
                shark.StartEnemy();
                manager = shark;
            }
            else
            {
                var spider = new EnemyManager();
                _container.Inject(spider);
                spider.Initialiaze(obj, model);
                _managers[obj.GetInstanceID()] = spider;
                spider.StartEnemy();
                manager = spider;
            }

            return manager;
        }

        public Dictionary<int, IEnemyManager> GetManagers()
        {
            // Keys are collected first because the dictionary can't change while enumerated; a
            // destroyed Unity object compares equal to null, so its manager is removed.
            foreach (var key in _managers.Where(p => p.Value.GetObject == null).Select(p => p.Key).ToList())
            {
                _managers.Remove(key);
            }

            return _managers;
        }

        public bool HasManager(string uid)
        {
            // Matches on the truncated uid, after pruning managers whose object is gone.
            return GetManagers().Values.Any(m => m.GetTruncateUid == uid);
        }

        /// <summary>
        /// A null object does nothing; a tracked one is removed from the map, its manager destroyed
        /// and, if notify is set, announced through EnemyDestroy.
        /// </summary>
        public void Destroy(GameObject obj, bool notify)
        {
            if (obj == null)
            {
                return;
            }

            if (_managers.TryGetValue(obj.GetInstanceID(), out var manager))
            {
                _managers.Remove(obj.GetInstanceID());
                manager.Destroy();
                if (notify)
                {
                    _enemyDestroy.Fire(manager);
                }
            }

            // Destroys untracked objects too; Object is UnityEngine.Object here, whose Destroy
            // takes effect at the end of the frame.
            Object.Destroy(obj);
        }

        public void DestroyAllEnemies()
        {
            // Iterates a copy because Destroy removes entries; managers whose object is already
            // null are skipped by Destroy, and Clear drops their entries.
            foreach (var manager in _managers.Values.ToList())
            {
                Destroy(manager.GetObject, false);
            }

            _managers.Clear();
        }
    }
}
