/*
 * Base state for a map place: whether it is open and how many times it was visited, both
 * serialized so they are saved with the object.
 */
using System;
using Survival.GlobalMap.Data.Interfaces;
using UnityEngine;

namespace Survival.GlobalMap.Data {
    [Serializable]
    public class PlaceBase : IPlace, IVisit {
        [SerializeField]
        protected bool _open;
        [SerializeField]
        protected int _visitCount;

        public PlaceBase(bool open = true, int count = 0) {
            _open = open;
            _visitCount = count;
        }

        public bool Open => _open;

        public int VisitCount => _visitCount;

        /// <summary>
        /// Counts only while open and returns whether the visit counted, so a closed place keeps
        /// its count.
        /// </summary>
        public bool Visit() {
            if(_open) _visitCount++;
            return _open;
        }

        public void Unlock() {
            _open = true;
        }
    }
}
