/*
 * Holds the island records as a ScriptableObject asset and answers lookups over them: an island by
 * Index, the anchor of an island, the distinct anchors of a region, the region of an anchor, and
 * the islands at an anchor. Each lookup is a linear scan that takes the first match. They differ
 * on a miss: one falls back with an error, some return zero, and one returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace.Survival.Islands;
using Survival.GlobalMap.Data.Interfaces;
using Survival.Islands.Data;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap.Data {
    [CreateAssetMenu(menuName = "Islands/IslandsSystem", fileName = "IslandsSystem")]
    public class IslandsSystem : DownloadableScriptableObject {

        [SerializeField, FormerlySerializedAs("_islands")]
        private List<ModelIsland> _islands;

        public List<ModelIsland> Islands => _islands;

        public ModelIsland GetModelIsland(Index island) {
            var model = _islands.Find(i => i.Island == island);
            if (model == null) {
                Debug.LogErrorFormat("[{0}] can't find model with index == {1}\nReturn first island.", GetType(), island);
                // A missing island falls back to the first record after logging, so callers get a
                // record whenever the list is not empty.
                return _islands[0];
            }
            return model;
        }

        public int GetMaxIslands() {
            return    _islands.Count;
        }
        
        public int GetAnchor(Index island) {
            var model = _islands.Find(i => i.Island == island);
            // Unlike GetModelIsland, a miss here returns 0 without logging.
            return model == null ? 0 : model.Anchor;
        }

        public List<int> GetAnchorsFromRegion(int region) {
            var anchors = new List<int>();
            var models = _islands.FindAll(i => i.Region == region);
            foreach (var m in models) {
                var anchor = m.Anchor;
                // Several islands can share an anchor, so each anchor is kept once in order of
                // first appearance: islands on anchors 3, 3, 5 give [3, 5].
                if (!anchors.Contains(anchor)) anchors.Add(anchor);
            }

            return anchors;
        }

        public int GetRegion(int anchor) {
            // When several islands share the anchor, the first record's region is used; a miss
            // logs and returns 0.
            var model = _islands.Find(i => i.Anchor == anchor);
            if (model == null) {
                Debug.LogErrorFormat("[{0}] can't find island with anchor = {1}", GetType(), anchor);
                return 0;
            }

            return model.Region;
        }

        public List<PlaceIndex> GetIslandsFromAnchor(int anchor) {
            var islands = new List<PlaceIndex>();
            var models = _islands.FindAll(i => i.Anchor == anchor);
            if (models.Count == 0) {
                Debug.LogErrorFormat("[{0}] can't find island with anchor = {1}", GetType(), anchor);
                return islands;
            }

            foreach (var m in models) {
                // Each island becomes a place with its Open flag from the record and a visit count
                // of zero.
                var place = new PlaceIndex(m.Island, m.Open);
                islands.Add(place);
            }

            return islands;
        }

        public override void Clear() {
            _islands.Clear();
        }

    }

    [Serializable]
    public class ModelIsland {

        [HideInInspector]
        public string Header;
        
        public Index Island;
        
        public int Region;
        
        public int Anchor;

        public bool Open;

        public IslandTypes Type;

    }
}
