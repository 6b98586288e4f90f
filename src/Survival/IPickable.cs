/*
 * Something pickable with a uid and special flag that yields its item entries.
 */
using System.Collections.Generic;

namespace Survival
{
    public interface IPickable
    {
        string Uid { get; }
        bool Special { get; }
        IEnumerable<IItemEntry> GetEntries();
    }
}
