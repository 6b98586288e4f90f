/*
 * Per-enemy control: pause flag, damage that returns true on death as SpittingSpiderBrain
 * implements it, and destruction.
 */
namespace Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyController
    {
        bool Pause { set; }
        bool Damage(float damage);
        void Destroy();
    }
}
