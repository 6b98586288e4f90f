/*
 * Movement contract for enemies: idling, moving to targets or nearby objects, playing indexed
 * animations with optional completion callbacks, and pause control.
 */
using System;

namespace DefaultNamespace.Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyMove
    {
        void Idle(params string[] parameters);
        void MoveToNearObject(float acceleration = 1f, Action endMove = null);
        void MoveTo(float acceleration, Action startAttack = null);
        void StartAnimation(int index, Action endAnimation = null);
        void SetUid(string uid);
        void Stop();
        void Pause();
        void Resume();
    }
}
