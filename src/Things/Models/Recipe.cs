/*
 * Serializable record of one recipe: its result, ingredient and tool lists (empty arrays, not
 * null, by default), integer level, timing, cost and order fields, and a visibility flag that
 * starts true.
 */
using System;
using Things.Enums;

namespace Things.Models
{
    [Serializable]
    public class Recipe
    {
        public string Uid;
        public string Icon;
        public ThingClass Kind;
        public Ingredient Result;
        public Ingredient[] Ingredients = new Ingredient[0];
        public ThingType[] Tools = new ThingType[0];
        public int Level;
        public int Time;
        public int SpeedUpTime;
        public int UnlockCost;
        public bool IsVisible = true;
        public int Order;
    }
}
