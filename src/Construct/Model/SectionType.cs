namespace Construct.Model
{
    public enum SectionType
    {
        /// <summary>
        /// Ground is the default value, 0.
        /// </summary>
        Ground,
        Wall,
        Center,
        InWater,
        InWaterConnected,
        AirGround
    }
}
