/*
 * Attack contract for enemies: melee attacks, attack cooldown timing, uid binding, stopping,
 * unsubscribing and pausing.
 */
namespace DefaultNamespace.Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyAttack
    {
        void MeleeAttack(params string[] parameters);
        void StartTimerForNextAttack();
        void SetUid(string uid);
        void Stop();
        void Unlisten();
        void Pause();
        void Resume();
    }
}
