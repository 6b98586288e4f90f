/*
 * Item description categories: item, item find, food, station and tools.
 */
namespace InteractableDescription.Enums
{
    public enum ItemDescriptionType
    {
        Item,
        ItemFind,
        Food,
        Station,
        Tools
    }
}
