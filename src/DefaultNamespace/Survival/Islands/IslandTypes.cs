/*
 * Three island size categories: small, medium and big.
 */
namespace DefaultNamespace.Survival.Islands
{
    public enum IslandTypes
    {
        Small,
        Medium,
        Big
    }
}
