/*
 * Categories of things, with None as the default. Unity serializes enums by value, so inserting a
 * member shifts stored data.
 */
namespace Things.Enums
{
    public enum ThingClass
    {
        None,
        Resource,
        Food,
        Water,
        Consumable,
        Tools,
        Weapon,
        Build,
        Hat,
        Cape,
        Pants,
        Boots,
        Region
    }
}
