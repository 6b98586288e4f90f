/*
 * Picks which StatisticEntry figure its indexer returns: the running Total or the Last added
 * value.
 */
namespace Quests.Enums
{
    public enum ValueKeyEnum
    {
        Total,
        Last
    }
}
