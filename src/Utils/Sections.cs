/*
 * Holds WallAir, a flag set of Air combining its eight lower and upper side flags with Center.
 */
using Construct.Model;

namespace Utils
{
    public static class Sections
    {
        public const Air WallAir = Air.LowerFront | Air.LowerBack | Air.LowerLeft | Air.LowerRight
                                   | Air.UpperFront | Air.UpperBack | Air.UpperLeft | Air.UpperRight | Air.Center;
    }
}
