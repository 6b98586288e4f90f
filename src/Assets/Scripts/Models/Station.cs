/*
 * Serializable data-only station record, with no methods or validation.
 */
using System;
using static Containers.Models.Storage;

namespace Survival.Models
{
    [Serializable]
    public class Station
    {
        public string Uid;

        public string Kind;

        public LongEntry[] Entries;

        /// <summary>
        /// Settings is the nested type of Containers.Models.Storage, reached through the static
        /// using above.
        /// </summary>
        public Settings[] Containers;

        public StationRecipe[] Recipes;

        public StationUpgrade[] Upgrades;

        public int Slots;

        public int[] SlotCosts;
    }
}
