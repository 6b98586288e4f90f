/*
 * Serialized list mapping vehicle uids to prefabs; Get searches in order and returns the first
 * exact Uid match's prefab, or null when none matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Setting.ScriptableObject
{
    public class ModelVehicles : UnityEngine.ScriptableObject
    {
        [SerializeField] private List<Entry> _vehicles = new List<Entry>();

        public GameObject Get(string uid)
        {
            return _vehicles.Find(v => v.Uid == uid)?.Prefab;
        }

        [Serializable]
        public class Entry
        {
            public string Uid;
            public GameObject Prefab;
        }
    }
}
