/*
 * Where something is on the global map: at or toward anchor or island.
 */
namespace Survival.GlobalMap.Data
{
    public enum Position
    {
        Anchor,
        ToAnchor,
        Island,
        ToIsland
    }
}
