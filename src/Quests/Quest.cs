/*
 * Serializable quest definition: uid, type, icon, experience, message flag, a condition list,
 * ingredient rewards and interactable-selection steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Things.Models;

namespace Quests
{
    [Serializable]
    public class Quest
    {
        public enum Type
        {
            Main,
            Island
        }

        public string Uid;
        public Type QuestType;
        public string Icon;
        public int Exp;
        public bool Message;
        public List<QuestConditionEntry> Conditions = new List<QuestConditionEntry>();
        public List<Ingredient> Rewards = new List<Ingredient>();
        public SelectSteps InteractableSelect = new SelectSteps();

        /// <summary>
        /// Only visible conditions count as steps; e.g. 4 conditions with one hidden gives 3.
        /// </summary>
        public int LastStepNumber()
        {
            return Conditions.Count(c => c.Visible);
        }
    }
}
