/*
 * Empty interface with no members; it declares no behaviour itself.
 */
namespace DefaultNamespace.Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyAct
    {
    }
}
