/*
 * Value type that names an island by a 1-based archipelago and a 1-based island slot, with at most
 * 21 islands per archipelago. It converts between that pair, a single running number and an "A.I"
 * text uid, and treats archipelago 0, island 1 as the tutorial island.
 */
using System;
using UnityEngine;

namespace Survival.Islands.Data
{
    [Serializable]
    public struct Index
    {
        /// <summary>
        /// Both constructors keep this equal to Archipelago, and Initialize copies it back into
        /// Archipelago.
        /// </summary>
        [HideInInspector] public int Arcipelago;
        public int Archipelago;
        public int Island;
        [NonSerialized] private const int MAX_ISLANDS_IN_ARCHIPELAGO = 21;

        /// <summary>
        /// arcipelago from 1
        /// island from 1
        /// </summary>
        public Index(int arcipelago, int island)
        {
            Archipelago = arcipelago;
            // Only the upper bound is clamped: island 30 becomes 21, while 0 or a negative value
            // is kept as given.
            Island = OverIslands(island) ? MAX_ISLANDS_IN_ARCHIPELAGO : island;
            Arcipelago = Archipelago;
        }

        public Index(int index)
        {
            // Splits a 0-based running index: 23 gives Archipelago 1 + 23/21 = 2 and Island 1 +
            // 23%21 = 3.
            Archipelago = 1 + index / MAX_ISLANDS_IN_ARCHIPELAGO;
            Island = 1 + index % MAX_ISLANDS_IN_ARCHIPELAGO;
            Arcipelago = Archipelago;
        }

        public void Initialize()
        {
            Archipelago = Arcipelago;
        }

        public int GetNumber()
        {
            // Archipelago 2, Island 3 gives 1 * 21 + 3 = 24.
            return (Archipelago - 1) * MAX_ISLANDS_IN_ARCHIPELAGO + Island;
        }

        public static Index GetTutorial()
        {
            return new Index(0, 1);
        }

        public static bool operator ==(Index x, Index y)
        {
            return x.Archipelago == y.Archipelago && x.Island == y.Island;
        }

        public static bool operator !=(Index x, Index y)
        {
            return !(x == y);
        }

        public bool IsTutorial()
        {
            // Uses the default struct Equals, which compares every field including Arcipelago,
            // whereas == compares only Archipelago and Island.
            return Equals(GetTutorial());
        }

        public string GetUid()
        {
            return Archipelago + "." + Island;
        }

        public override string ToString()
        {
            return GetUid();
        }

        private static bool OverIslands(int island)
        {
            return island > MAX_ISLANDS_IN_ARCHIPELAGO;
        }
    }
}
