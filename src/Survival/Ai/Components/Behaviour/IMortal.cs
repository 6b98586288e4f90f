/*
 * Health component; SpittingSpiderBrain treats a true result from Damage as death.
 */
using Survival.Ai.Components.Interfaces;

namespace Survival.Ai.Components.Behaviour
{
    public interface IMortal
    {
        void Initialize(IMortalAnimation animator, float health);
        bool Damage(float damage);
        void Destroy();
    }
}
