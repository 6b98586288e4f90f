/*
 * A marker interface with no members.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IDamage
    {
    }
}
