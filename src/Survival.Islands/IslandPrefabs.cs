/*
 * Asset that links each island type to its prefab, picture name and map icon, and turns trophy
 * names into items. Each lookup takes the single entry for the type and returns null (or the
 * "otmel" picture) when the type is missing. GetEnvironmentModel goes through GetPrefab and then
 * looks for the EnvironmentModel component among the prefab's children.
 */
using Survival.Islands.Data;
using System;
using System.Linq;
using UnityEngine;

namespace DefaultNamespace.Survival.Islands
{
    using Things.Models;

    [CreateAssetMenu(menuName = "Enemy/Islands", fileName = "Islands")]
    public class IslandPrefabs : ScriptableObject
    {
        [SerializeField] private Items _items;
        [SerializeField] private IslandPrefab[] _prefabs;

        public EnvironmentModel GetEnvironmentModel(IslandTypes type)
        {
            IslandGameObject islandGameObject = GetPrefab(type);
            // Both failure cases log and return null, so callers must handle a missing
            // environment.
            if (islandGameObject == null)
            {
                Debug.LogError("[IslandPrefabs] can't find prefab for type = " + type);
                return null;
            }

            EnvironmentModel environmentModel = islandGameObject.GetComponentInChildren<EnvironmentModel>();
            if (environmentModel == null)
            {
                Debug.LogError("[IslandPrefabs] can't find EnvironmentModel in prefab = " + islandGameObject.name);
                return null;
            }

            return environmentModel;
        }

        public IslandGameObject GetPrefab(IslandTypes type)
        {
            // SingleOrDefault returns null when no entry matches but throws when two entries share
            // a type, so each type may appear at most once.
            IslandPrefab prefab = _prefabs.SingleOrDefault(x => x.Type == type);

            return prefab != null ? prefab.Prefab : null;
        }

        public Item[] GetItems(string[] trophies)
        {
            // Always yields exactly four items, so trophies must have at least four entries or the
            // loop throws.
            Item[] items = new Item[4];
            for (int i = 0; i < items.Length; i++)
            {
                string nameItem = trophies[i];
                if (string.IsNullOrEmpty(nameItem))
                {
                    // Blank slots become the "Nothing" item, so the array never holds an empty
                    // name lookup.
                    nameItem = "Nothing";
                }

                items[i] = _items.Get(nameItem);
            }

            return items;
        }

        public Sprite GetMapIcon(IslandTypes type)
        {
            IslandPrefab prefab = _prefabs.SingleOrDefault(x => x.Type == type);

            return prefab != null ? prefab.MapIcon : null;
        }

        public string GetPicture(IslandTypes type)
        {
            IslandPrefab prefab = _prefabs.SingleOrDefault(x => x.Type == type);

            // Both a missing entry and an empty picture name give "otmel".
            return prefab == null || string.IsNullOrEmpty(prefab.Picture) ? "otmel" : prefab.Picture;
        }

        [Serializable]
        public class IslandPrefab
        {
            public IslandTypes Type;
            public IslandGameObject Prefab;
            public string Picture;
            public Sprite MapIcon;
        }
    }
}
