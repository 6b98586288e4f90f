/*
 * Drop container kinds, from Main through Enemy, as plain enum values.
 */
namespace DropContainers
{
    public enum Type
    {
        Main,
        Open,
        Close,
        Close2,
        Enemy
    }
}
