/*
 * Serializable definition of one quest condition; Visible defaults to true, so new conditions
 * count in Quest.LastStepNumber.
 */
using System;
using Quests.Enums;

namespace Quests
{
    [Serializable]
    public class QuestConditionEntry
    {
        public string Key;
        public double Value;
        public ValueKeyEnum ValueKey;
        public bool InInventory;
        public bool IsBaseStep;
        public bool Visible = true;
    }
}
