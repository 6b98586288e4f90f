/*
 * A PlaceBase keyed by an island Index, with the id serialized next to the open flag and visit
 * count; IslandsSystem.GetIslandsFromAnchor builds these from island records.
 */
using System;
using Survival.Islands.Data;
using Survival.Islands.View;
using UnityEngine;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap.Data {
    [Serializable]
    public class PlaceIndex : PlaceBase {
        [SerializeField]
        private Index _uid;

        public PlaceIndex(Index uid, bool open = true, int count = 0) : base(open, count) {
            _uid = uid;
        }

        public Index Uid => _uid;
    }
}
