/*
 * Serializable definition of one item: its identity, icons, category, tool use and stacking, and
 * what consuming or building it does.
 */
using System;
using Things.Enums;

namespace Things.Models
{
    [Serializable]
    public class Item
    {
        /// <summary>
        /// A shared ThingType whose uid is null.
        /// </summary>
        public static readonly ThingType None = new ThingType(null);

        public ThingType Uid;
        public string Icon;
        public string BackgroundIcon;
        public ThingClass Kind;
        public ThingUse Use;
        public int StackSize = 1;
        public bool Single;
        public bool IsDesctructable = true;
        /// <summary>
        /// New items start with non-null nested consume and build data.
        /// </summary>
        public ConsumeData OnConsume = new ConsumeData();
        public BuildData OnBuild = new BuildData();

        [Serializable]
        public class ConsumeData
        {
            public int Hunger;
            public int Thirst;
            public int Health;
            public bool Remove;
            public string Replacement;
        }

        [Serializable]
        public class BuildData
        {
            public string Element = string.Empty;
        }
    }
}
