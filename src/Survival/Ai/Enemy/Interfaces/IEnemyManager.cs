/*
 * Handle to one spawned enemy: its object, uid forms and model, plus pause, resume and destroy;
 * EnemyFabric keys these by object.
 */
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyManager
    {
        GameObject GetObject { get; }
        string GetUid { get; }
        string GetTruncateUid { get; }
        EnemyModel GetModel { get; }
        void Pause();
        void Resume();
        void Destroy();
    }
}
