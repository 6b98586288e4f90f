/*
 * Settings asset for island spawning: a cap on enemy places and on trash places per island type,
 * plus the enemy and trash lists available for spawning. The per-type caps come from the first
 * entry for the type and default to 1 when the type is missing.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Islands.Data;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Settings/Islands objects settings", fileName = "IslandsObjectSettings")]
    public class IslandsEnvironmentObjects : ScriptableObject
    {
        [SerializeField] private MaxPlaces[] _maxEnemiesPlaces;
        [SerializeField] private MaxPlaces[] _maxTrashPlaces;

        [Header("Островная живность и окружение")] [SerializeField]
        private Enemy[] _enemy;

        [SerializeField] private Trashes[] _trashes;

        public int GetMaxEnemiesPlacesForIsland(DefaultNamespace.Survival.Islands.IslandTypes type)
        {
            var isl = _maxEnemiesPlaces.FirstOrDefault(x => x.ForIsland == type);
            // An island type without an entry gets 1, so a missing row still allows one enemy
            // place.
            return isl == null ? 1 : isl.MaxPlace;
        }

        public int GetMaxTrashPlacesForIsland(DefaultNamespace.Survival.Islands.IslandTypes type)
        {
            var isl = _maxTrashPlaces.FirstOrDefault(x => x.ForIsland == type);
            // Same rule as for enemies: the first matching entry wins and a missing type gives 1.
            return isl == null ? 1 : isl.MaxPlace;
        }

        public List<Enemy> GetAvailableEnemies()
        {
            // ToList returns a new list each call, so callers can add or remove entries without
            // changing the asset's array, though the elements are shared.
            return _enemy.ToList();
        }

        public List<Trashes> GetAvailableTrash()
        {
            return _trashes.ToList();
        }

        [System.Serializable]
        public class Trashes
        {
            public string Uid;
            /// <summary>
            /// Stored as configured; nothing in this class reads it.
            /// </summary>
            public int Probability;
        }

        [System.Serializable]
        private class MaxPlaces
        {
            public DefaultNamespace.Survival.Islands.IslandTypes ForIsland;
            public int MaxPlace;
        }
    }
}
