/*
 * Serialized list mapping enemy uids to prefabs; Get returns the prefab of the first entry whose
 * Uid matches exactly, or null when none does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Setting.ScriptableObject
{
    public class EnemyPrefab : UnityEngine.ScriptableObject
    {
        [SerializeField] private List<Entry> _prefabs = new List<Entry>();

        public GameObject Get(string uid)
        {
            return _prefabs.Find(p => p.Uid == uid)?.Prefab;
        }

        [Serializable]
        public class Entry
        {
            public string Uid;
            public GameObject Prefab;
        }
    }
}
