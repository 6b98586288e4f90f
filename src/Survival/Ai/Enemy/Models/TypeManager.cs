/*
 * Chooses which manager EnemyFabric builds: EnemyManager for Spider, ManagerEnemyShark for Shark.
 */
namespace Survival.Ai.Enemy.Models
{
    public enum TypeManager
    {
        Spider,
        Shark
    }
}
