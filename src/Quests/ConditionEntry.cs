/*
 * Runtime record for one quest condition: a fixed Key, a mutable Value and an IsAnalized flag.
 */
namespace Quests
{
    public class ConditionEntry
    {
        public ConditionEntry(string key)
        {
            Key = key;
        }

        public string Key { get; }
        public double Value { get; set; }
        public bool IsAnalized { get; set; }
    }
}
