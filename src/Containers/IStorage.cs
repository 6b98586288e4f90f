/*
 * Contract for a collection of cells with a uid, a selected-cell lookup, change listeners, manual
 * change notification and clearing.
 */
using System;
using Containers.Models;

namespace Containers
{
    public interface IStorage
    {
        string Uid { get; }

        Cell[] Cells { get; }

        int Length { get; }

        Cell Selected { get; }

        void Listen(Action callback);

        void Unlisten(Action callback);

        void Fire();

        void Clear();
    }
}
