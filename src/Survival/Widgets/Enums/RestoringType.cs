/*
 * Names the three stats that can be restored: hunger, thirst and health.
 */
namespace Survival.Widgets.Enums
{
    public enum RestoringType
    {
        Hunger,
        Thirst,
        Health
    }
}
