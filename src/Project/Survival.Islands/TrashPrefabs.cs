/*
 * Asset that maps trash uids to prefabs and holds a pool of grass prefabs. Get looks up a trash
 * prefab and falls back to the first entry when the lookup fails, and GetRandomGrass picks one
 * grass prefab at random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DefaultNamespace.Survival.Islands
{
    [CreateAssetMenu(menuName = "Settings/IslandTrash", fileName = "IslandTrash")]
    public class TrashPrefabs : ScriptableObject
    {
        [SerializeField] private List<UITrash> Prefabs;
        [SerializeField] private List<GameObject> Grass;

        [Serializable]
        private class UITrash
        {
            public string Uid;
            public GameObject Prefab;
        }

        public GameObject Get(string uid)
        {
            try
            {
                // Single throws on no match and also on duplicate uids; both cases log and return
                // the first prefab.
                return Prefabs.Single(x => x.Uid.Equals(uid)).Prefab;
            }
            catch (Exception e)
            {
                D.Plain("Добавьте префаб элемента острова " + uid + " в файл Settings/IslandTrasj");
                Debug.LogError(e.Message);
                return Prefabs[0].Prefab;
            }
        }

        public GameObject GetRandomGrass()
        {
            // The int overload of Random.Range excludes the upper bound, so the result is 0 to
            // Count - 1; with an empty Grass list the index is 0 and the indexer throws.
            int rnd = UnityEngine.Random.Range(0, Grass.Count);
            return Grass[rnd];
        }
    }
}
