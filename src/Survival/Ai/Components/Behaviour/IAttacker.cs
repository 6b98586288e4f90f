/*
 * Attack component contract: pausable, switchable on or off, and initialized with an alive check,
 * attack animation, enemy model and reaction value.
 */
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Models;

namespace Survival.Ai.Components.Behaviour
{
    public interface IAttacker
    {
        bool Pause { set; }
        void SetEnable(bool enable);
        void Initialize(IAlive alive, IAttackAnimation animation, EnemyModel model, float reaction);
    }
}
