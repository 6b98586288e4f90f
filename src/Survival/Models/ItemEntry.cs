/*
 * Serializable item entry whose public fields are exposed read-only through IItemEntry; Name and
 * Chance are not part of that interface.
 */
using System;

namespace Survival.Models
{
    [Serializable]
    public class ItemEntry : IItemEntry
    {
        public string Uid;
        public string Name;
        public int Count;
        public float Chance;
        public bool Special;

        string IItemEntry.Uid
        {
            get { return Uid; }
        }

        int IItemEntry.Count
        {
            get { return Count; }
        }

        bool IItemEntry.Special
        {
            get { return Special; }
        }
    }
}
