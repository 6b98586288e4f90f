/*
 * Serializable config for one kind of drop container: a uid, an animation flag and a content block
 * of weighted item entries. Each entry is flagged either special or common. GetEntries splits the
 * entries into those two pools, rolls how many to take from each, and draws that many from each
 * pool by weight without replacement. Common picks come first in the result, then special picks.
 * An entry whose uid is "Nothing" uses up a draw but adds nothing, so the result can be shorter
 * than the rolled counts.
 */
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;

namespace DropContainers.Models
{
    [System.Serializable]
    public class DropContainerModel
    {
        public string Uid;
        public bool IsAnimation;
        [HideInInspector]
        public string Name;
        public Container Content;

        [System.Serializable]
        public class Container
        {
            public string Icon;
            public int MinSpecial;
            public int MaxSpecial;
            public List<ItemEntry> Items;
            public int MinCommon = 1;
            public int MaxCommon = 1;

            public List<ItemEntry> GetEntries()
            {
                var common = new List<ItemEntry>();
                var special = new List<ItemEntry>();

                foreach (var entry in Items)
                {
                    if (entry.Special)
                    {
                        special.Add(entry);
                    }
                    else
                    {
                        common.Add(entry);
                    }
                }

                // The integer Random.Range excludes its upper bound, so the +1 makes MaxCommon
                // inclusive. For example, Min 1 and Max 3 yields 1, 2 or 3.
                var commonCount = Random.Range(MinCommon, MaxCommon + 1);
                var commonEntries = SetEntries(common, commonCount);
                var specialCount = Random.Range(MinSpecial, MaxSpecial + 1);
                var specialEntries = SetEntries(special, specialCount);

                var result = new List<ItemEntry>();
                result.AddRange(commonEntries);
                result.AddRange(specialEntries);
                return result;
            }

            /// <summary>
            /// Weighted draw without replacement. It removes picked entries from the list it is
            /// given, which here is always a fresh local pool and never Items itself.
            /// </summary>
            private ItemEntry[] SetEntries(List<ItemEntry> items, int attempts)
            {
                // Asking for more picks than the pool holds is logged and clamped. For example, 4
                // requested from a 3-entry pool gives 3.
                if (attempts > items.Count)
                {
                    Debug.LogErrorFormat("[DropContainerModel] check your 'Containers' table or 'DropContainers.asset'!\n Какой то контейнер имеет генерируемое кол-во позиций({0}) больше чем возможное число предметов({1}).", attempts, items.Count);
                    attempts = items.Count;
                }

                var totalChance = 0f;
                var index = 0;
                var result = new ItemEntry[attempts];

                for (int i = 0, count = items.Count; i < count; i++)
                {
                    totalChance += items[i].Chance;
                }

                // With an empty pool or a zero total chance, no draw happens and the array is
                // returned at its allotted length without being filled.
                if (items.Count > 0 && totalChance > 0f)
                {
                    while (attempts > 0)
                    {
                        // For example, with chances 2, 3 and 5 (total 10), a roll of 4.2 misses
                        // [0,2), lands in [2,5) and picks the second entry.
                        var roll = Random.Range(0f, totalChance);
                        var threshold = 0f;

                        // totalChance keeps the full sum after removals. A roll past the remaining
                        // entries therefore matches none, and the while loop rolls again without
                        // using up an attempt.
                        for (int i = 0, count = items.Count; i < count; i++)
                        {
                            if (roll >= threshold && roll < threshold + items[i].Chance)
                            {
                                if (items[i].Uid == "Nothing")
                                {
                                    // A "Nothing" pick shrinks the result instead of advancing
                                    // index, so no slot is left unfilled.
                                    System.Array.Resize(ref result, result.Length - 1);
                                }
                                else
                                {
                                    result[index] = items[i];
                                    index++;
                                }

                                // Removing the pick stops the same entry from being drawn twice in
                                // one call.
                                items.RemoveAt(i);
                                attempts--;
                                break;
                            }

                            threshold += items[i].Chance;
                        }
                    }
                }

                return result;
            }
        }
    }
}
