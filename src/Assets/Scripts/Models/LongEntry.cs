/*
 * Serializable pairing of a string key with a 64-bit long value.
 */
namespace Survival.Models
{
    [System.Serializable]
    public class LongEntry
    {
        public string Key;
        public long Value;
    }
}
