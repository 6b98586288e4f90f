/*
 * Spawns enemies for an island scene through the shared EnemyFabric, records the ones it spawns in
 * a list, and can destroy all of them at once. Pause is relayed to every manager the fabric
 * returns, not only the recorded ones.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Signals;
using ModestTree;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai
{
  public class EnemySpawingManagerForIsland
  {
    private readonly EnemyFabric _enemyFabric;
    private readonly Pause _pauseInGame;

    private List<IEnemyManager> _enemies = new List<IEnemyManager>();

    public EnemySpawingManagerForIsland(EnemyFabric enemyFabric,
      Pause pauseInGame)
    {
      _enemyFabric = enemyFabric;
      _pauseInGame = pauseInGame;
      Listen();
    }

    private void Listen()
    {
      _pauseInGame.Listen(OnPauseInGame);
    }

    private void OnPauseInGame(bool isPause)
    {
      Dictionary<int, IEnemyManager> enemyManagers = _enemyFabric.GetManagers();
      foreach (KeyValuePair<int, IEnemyManager> enemy in enemyManagers)
      {
        if (isPause)
        {
          enemy.Value.Pause();
        }
        else
        {
          enemy.Value.Resume();
        }
      }
    }

    /// <summary>
    /// Uses the given transform's position and rotation; a null result is returned but not
    /// recorded.
    /// </summary>
    public IEnemyManager Spawn(EnemyIndex index, Transform transform)
    {
      IEnemyManager enemy = _enemyFabric.Create(index, transform.position, transform.eulerAngles);
      if (enemy != null)
      {
        _enemies.Add(enemy);
      }

      return enemy;
    }

    public void CreateCrab(Vector3 pos)
    {
      // Crabs get a uniformly random rotation.
      var enemy = _enemyFabric.Create(new EnemyIndex("Crab", 1), pos, Random.rotationUniform.eulerAngles);
      _enemies.Add(enemy);
    }

    /// <summary>
    /// Destroys each recorded enemy through the fabric, passing false as its second argument.
    /// </summary>
    public void RemoveAllEnemies()
    {
      if (_enemies == null || _enemies.IsEmpty())
      {
        return;
      }
      Debug.Log("enemy destroy "+_enemies.Count);
      foreach (IEnemyManager enemyManager in _enemies)
      {
        _enemyFabric.Destroy(enemyManager.GetObject, false);
      }
    }
  }
}
