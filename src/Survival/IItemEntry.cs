/*
 * Read-only view of an item entry: uid, count and special flag.
 */
namespace Survival
{
    public interface IItemEntry
    {
        string Uid { get; }

        int Count { get; }

        bool Special { get; }
    }
}
