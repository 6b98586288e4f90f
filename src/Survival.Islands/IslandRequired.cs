/*
 * Holds the travel requirements and travel cost for each island as a downloadable asset, looked up
 * by index. GetRequirements returns null for an unknown island, which IslandCheckConditions treats
 * as no requirements, while GetCost always returns a cost.
 */
using System;
using Index = Survival.Islands.Data.Index;
using System.Collections.Generic;
using Survival.Islands.Data;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace DefaultNamespace.Survival.Islands
{
    [CreateAssetMenu(menuName = "Islands/IslandRequired", fileName = "IslandRequired")]
    public class IslandRequired : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_requirements")]
        [SerializeField] private List<IslandRequiredModel> _requirements;

        public IslandRequiredModel GetRequirements(Index number)
        {
            // Index == compares only Archipelago and Island, so Arcipelago plays no part in
            // matching.
            return _requirements.Find(r => r.Index == number);
        }

        public override void Clear()
        {
            _requirements.Clear();
        }

        public IslandRequiredModel.CostModel GetCost(Index island)
        {
            IslandRequiredModel requirement = _requirements.Find(r => r.Index == island);

            if (requirement != null)
            {
                return requirement.Cost;
            }

            // Falls back first to the first entry's cost and then to an all-zero cost, so callers
            // never receive null.
            Debug.LogError("[IslandRequired] can't find Cost for island " + island);
            if (_requirements != null && _requirements.Count > 0)
            {
                return _requirements[0].Cost;
            }
            Debug.LogError($"[IslandRequired] load Islands/IslandRequired. Now it is null." + island);
            return new IslandRequiredModel.CostModel
            {
                Water = 0,
                Food = 0,
                Time = 0
            };
        }
    }

    [Serializable]
    public class IslandRequiredModel
    {
        public Index Index;
        public List<Requirement> Requirements;
        public CostModel Cost;
        public string Prize;

        [Serializable]
        public class Requirement
        {
            /// <summary>
            /// When Constructions is true, Uid and Count name a construction that must be built
            /// Count times; otherwise they name an item and the minimum amount stored.
            /// </summary>
            public string Uid;
            public int Count;
            public bool Constructions;
        }

        [Serializable]
        public class CostModel
        {
            public int Water;
            public int Food;
            public int Time;
        }
    }
}
