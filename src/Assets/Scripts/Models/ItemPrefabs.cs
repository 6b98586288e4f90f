/*
 * Maps a uid to a prefab GameObject through an inspector-filled array of uid and object pairs.
 * Single throws when the uid is missing or appears more than once.
 */
using System.Linq;
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Item Prefabs", fileName = "ItemPregabs")]
    public class ItemPrefabs : ScriptableObject, IPrefabProvider
    {
        [SerializeField]
        private Prefab[] _icons;

        public GameObject Get(string uid)
        {
            return _icons.Single(x => x.Uid == uid).Object;
        }

        [System.Serializable]
        public class Prefab
        {
            public string Uid;
            public GameObject Object;
        }
    }
}
