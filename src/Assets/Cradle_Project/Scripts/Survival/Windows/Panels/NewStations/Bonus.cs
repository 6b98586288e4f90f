/*
 * Immutable name-and-count pair, with Clear giving an empty one.
 */
namespace Survival.Windows.Panels.NewStations
{
    public class Bonus
    {
        public readonly string Name;
        public readonly int Count;

        public Bonus(string name = "", int count = 0)
        {
            Name = name;
            Count = count;
        }

        /// <summary>
        /// Builds a new instance on each access.
        /// </summary>
        public static Bonus Clear => new Bonus(string.Empty, 0);
    }
}
