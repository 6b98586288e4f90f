namespace Construct.Model
{
    public enum Air
    {
        Center,
        Ground,
        NorthEast,
        NorthWest,
        SouthEast,
        SouthWest,
        LowerBack,
        LowerFront,
        LowerLeft,
        LowerRight,
        UpperBack,
        UpperFront,
        UpperLeft,
        UpperRight
    }
}
