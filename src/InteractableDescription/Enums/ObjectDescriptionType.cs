/*
 * Object kinds that DescriptionManager matches when choosing a manager for a click.
 */
namespace InteractableDescription.Enums
{
    public enum ObjectDescriptionType
    {
        Standart,
        Item,
        ItemFind,
        Food,
        Link,
        Quest
    }
}
