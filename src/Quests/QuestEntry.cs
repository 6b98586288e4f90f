/*
 * Runtime record of one quest: its uid, start time, current state, per-condition progress and
 * quest type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quests.Enums;

namespace Quests
{
    public class QuestEntry
    {
        public QuestEntry(string uid, long timestart, QuestState state, List<ConditionEntry> conditions, Quest.Type type)
        {
            Uid = uid;
            Timestart = timestart;
            State = state;
            Conditions = conditions;
            Type = type;
        }

        /// <summary>
        /// Starts from a definition: Timestart is the current UTC Unix time in seconds, the state
        /// is Start, and each condition gets a new ConditionEntry with the same key, in the same
        /// order, with Value 0.
        /// </summary>
        public QuestEntry(Quest quest)
            : this(quest.Uid, DateTimeOffset.UtcNow.ToUnixTimeSeconds(), QuestState.Start,
                quest.Conditions.Select(c => new ConditionEntry(c.Key)).ToList(), quest.QuestType)
        {
        }

        public string Uid { get; }
        public long Timestart { get; }
        public QuestState State { get; set; }
        public List<ConditionEntry> Conditions { get; }
        public Quest.Type Type { get; }
    }
}
