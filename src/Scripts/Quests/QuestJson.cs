/*
 * Converts quest entries into serializable structs with one-letter field names for JSON storage.
 * QuestsJson maps each QuestEntry to a JsonQuestEntry, which copies the entry's uid, start time,
 * state and type and turns its conditions into ItemEntry values.
 */
using System;
using System.Linq;

namespace Assets.Scripts.Quests
{
    [System.Serializable]
    public class QuestsJson
    {
        public JsonQuestEntry[] Quests;

        public QuestsJson(System.Collections.Generic.List<global::Quests.QuestEntry> entries)
        {
            // The array keeps the order of the input list.
            Quests = entries
                .Select(entry => new JsonQuestEntry(entry)).ToArray();
        }
    }

    [System.Serializable]
    public struct JsonQuestEntry
    {
        public string U;
        public long T;
        public ItemEntry[] I;
        public global::Quests.Enums.QuestState S;
        public global::Quests.Quest.Type Type;

        public JsonQuestEntry(global::Quests.QuestEntry entry)
        {
            U = entry.Uid;
            T = entry.Timestart;
            S = entry.State;

            // The array is sized from Conditions.Count and filled by a running index, so
            // conditions keep their enumeration order.
            I = new ItemEntry[entry.Conditions.Count];
            var j = 0;
            foreach (var item in entry.Conditions)
            {
                I[j++] = new ItemEntry(item);
            }

            Type = entry.Type;
        }   
    }


    [Serializable]
    public struct ItemEntry
    {
        public string K;
        public double V;
        public bool A;
        public ItemEntry(global::Quests.ConditionEntry entry)
        {
            K = entry.Key;
            V = entry.Value;
            A = entry.IsAnalized;
        }
    }
}
