/*
 * Serializable state of one island on the map: its index, type, world position and per-island
 * spawn lists. IslandManager fills id and TimerId and clears InMoving on arrival.
 */
using System.Collections.Generic;
using DefaultNamespace.Survival.Islands;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Islands.Data
{
    using System;

    [Serializable]
    public class IslandModel
    {
        public Index Index;
        /// <summary>
        /// Not set by the constructor; IslandManager.CreateIsland sets it to "Island" plus the
        /// instance ID, and spawned trash and resources are looked up by it.
        /// </summary>
        public string id;
        public IslandTypes IslandType;
        public Vector3 Position;
        public List<EnemyIndex> Enemies;
        public List<DropContainersForIsland> Containers;
        public List<TrashForIsland> Trash;
        /// <summary>
        /// Handle from GameTimer.Start, read back to get the remaining swim time; left unchanged
        /// when a trip starts with time 0.
        /// </summary>
        public int TimerId;
        public bool InMoving;

        public IslandModel(IslandTypes islandType, Index index, Vector3 position)
        {
            Index = index;
            IslandType = islandType;
            Position = position;
            Enemies = new List<EnemyIndex>();
            Containers = new List<DropContainersForIsland>();
            Trash = new List<TrashForIsland>();
        }

        public string GetDescription()
        {
            // The enum name doubles as the island's display text and the analytics location.
            return IslandType.ToString();
        }
    }
}
