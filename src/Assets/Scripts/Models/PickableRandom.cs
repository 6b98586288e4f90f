/*
 * Describes a pickable whose contents are drawn at random. Each call to GetEntries draws between
 * MinCommon and MaxCommon entries from Items, weighting each by its Chance, and never picks the
 * same entry twice. ChanceToSpawn and IsAvailable are read by the generator that chooses among
 * these pickables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Models
{
    [Serializable]
    public class PickableRandom : IPickable
    {
        public string Id;
        public bool IsSpecial;
        public List<ItemEntry> Items;
        public bool IsAvailable;
        public int MinCommon = 1;
        public int MaxCommon = 1;
        public float ChanceToSpawn = 1;

        public string Uid { get { return Id; } }

        public bool Special { get { return IsSpecial; } }

        public IEnumerable<IItemEntry> GetEntries()
        {
            // SetEntries removes each entry it picks, so it works on this copy and Items keeps
            // every entry.
            var entry = new List<ItemEntry>();
            foreach (var item in Items)
            {
                entry.Add(item);
            }

            // Unity's int Range excludes the upper bound, so the +1 lets the count reach
            // MaxCommon.
            var length = UnityEngine.Random.Range(MinCommon, MaxCommon + 1);
            var items1 = SetEntries(entry, length);
            var items2 = new ItemEntry[length];
            items1.CopyTo(items2, 0);
            return items2;
        }

        private ItemEntry[] SetEntries(List<ItemEntry> items, int attempts)
        {
            float max = 0f;
            int j = 0;
            // If items is empty, the array comes back with all of its slots null.
            var result = new ItemEntry[attempts];
            for (int i = 0, iMax = items.Count; i < iMax; i++)
            {
                max += items[i].Chance;
            }

            if (items.Count > 0)
            {
                // Only a successful pick lowers attempts, so the count asked for must not exceed
                // the entries that can be picked (those with a nonzero chance).
                while (attempts > 0)
                {
                    float rnd = UnityEngine.Random.Range(0f, max);
                    float type = 0f;

                    for (int i = 0, iMax = items.Count; i < iMax; i++)
                    {
                        if (rnd >= type && rnd < type + items[i].Chance)
                        {
                            result[j] = items[i];
                            items.RemoveAt(i);
                            attempts--;
                            j++;
                            break;
                        }

                        type += items[i].Chance;
                    }
                }
            }

            return result;
        }
    }
}
