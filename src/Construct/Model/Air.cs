/*
 * Positions as bit flags, one bit each, so a single value can hold several; e.g. Center | Ground
 * is 3 and has both bits set.
 */
using System;

namespace Construct.Model
{
    [Flags]
    public enum Air
    {
        Center = 1,
        Ground = 1 << 1,
        NorthEast = 1 << 2,
        NorthWest = 1 << 3,
        SouthEast = 1 << 4,
        SouthWest = 1 << 5,
        LowerBack = 1 << 6,
        LowerFront = 1 << 7,
        LowerLeft = 1 << 8,
        LowerRight = 1 << 9,
        UpperBack = 1 << 10,
        UpperFront = 1 << 11,
        UpperLeft = 1 << 12,
        UpperRight = 1 << 13
    }
}
