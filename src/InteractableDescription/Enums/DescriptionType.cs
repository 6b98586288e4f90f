/*
 * Description categories: simple, item, item find, food, link and quest.
 */
namespace InteractableDescription.Enums
{
    public enum DescriptionType
    {
        Simple,
        Item,
        ItemFind,
        Food,
        Link,
        Quest
    }
}
