/*
 * Keeps one shark enemy in the level and recreates it seven seconds after it is destroyed. It also
 * passes pause state to every enemy the fabric manages, and spawns a tutorial raft carrying an
 * enemy when a quest whose name ends in "06" wakes. Signal handlers only record state such as the
 * respawn time or a pending raft; Step does the timed work and skips entirely while paused.
 * Subscriptions are made in the constructor, so they exist before Initialize creates the first
 * shark.
 */
using System.Collections.Generic;
using Acme.Gui.Signals;
using LoadLevelManager.Signals;
using Quests;
using Quests.Signals;
using Spreadsheets.Stepables;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Ai.Vehicles;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai
{
  public class EnemySpawingManager : IInitializable, IStepable
  {
    private int _indexForSelectSpawn;
    private readonly EnemyFabric _enemyFabric;
    private readonly QuestSignals _questSignals;
    private readonly VehiclesSpawingManager _vehiclesSpawing;
    private readonly Pause _pauseInGame;
    private readonly TutorialDone _tutorialDone;
    private readonly UnloadLevel _unloadLevel;
    private readonly EnemyDestroy _enemyDestroy;
    private readonly TutorialManager _tutorialManager;
    private const float TIME_TO_RESURRECT_SHARK = 7;
    /// <summary>
    /// Game time at which a destroyed shark is recreated; -1 means no respawn is pending.
    /// </summary>
    private float _timeFindShark;
    /// <summary>
    /// Set when the raft quest fires during pause, so that Step creates the raft after resume.
    /// </summary>
    private bool _needCreateZombieTutorialRaft;

    public EnemySpawingManager(EnemyFabric enemyFabric, QuestSignals questSignals,
      VehiclesSpawingManager vehiclesSpawing, Pause pauseInGame, TutorialDone tutorialDone,
      UnloadLevel unloadLevel, TutorialManager tutorialManager, EnemyDestroy enemyDestroy)
    {
      _questSignals = questSignals;
      _vehiclesSpawing = vehiclesSpawing;
      _pauseInGame = pauseInGame;
      _tutorialDone = tutorialDone;
      _unloadLevel = unloadLevel;
      _enemyDestroy = enemyDestroy;
      _enemyFabric = enemyFabric;
      _tutorialManager = tutorialManager;
      Listen();
      _tutorialDone.Listen(OnTutorialDone);
      _timeFindShark = -1;
    }

    /// <summary>
    /// One-shot handler that only removes itself from the signal.
    /// </summary>
    private void OnTutorialDone()
    {
      _tutorialDone.Unlisten(OnTutorialDone);
    }

    public void Initialize()
    {
      CreateShark();
    }

    /// <summary>
    /// Does nothing while a manager named Shark exists, so repeated calls keep a single shark.
    /// </summary>
    public void CreateShark()
    {
      if (_enemyFabric.HasManager("Shark"))
      {
        return;
      }

      Debug.Log("CREATE SHARK");

      _enemyFabric.Create(new EnemyIndex("Shark", 1), Vector3.zero, Vector3.zero);
    }

    private void Listen()
    {
      _pauseInGame.Listen(OnPauseInGame);
      _questSignals.Awake.Listen(InitialiazeZombieRaft);
      _unloadLevel.Listen(UnloadLevel);
      _enemyDestroy.Listen(OnEnemyDestroy);
    }

    private void UnloadLevel()
    {
      _enemyFabric.DestroyAllEnemies();
    }

    private void OnEnemyDestroy(IEnemyManager enemy)
    {
      if (enemy.GetTruncateUid == "Shark")
      {
        SharkRestart();
      }
    }

    /// <summary>
    /// Schedules the respawn: a shark destroyed at Time.time 100 is due at 107, and Step does the
    /// creation.
    /// </summary>
    public void SharkRestart()
    {
      _timeFindShark = Time.time + TIME_TO_RESURRECT_SHARK;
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

      IsPaused = isPause;
    }

    private void InitialiazeZombieRaft(string questName)
    {
      // Matches on the last two characters, so the quest name needs at least two characters for
      // Substring.
      if (!questName.Substring(questName.Length - 2).Equals("06")) return;

      if (!IsPaused)
      {
        CreateZombieTutorialRaft();
        _needCreateZombieTutorialRaft = false;
        return;
      }

      _needCreateZombieTutorialRaft = true;
    }

    private void CreateZombieTutorialRaft()
    {
      if (_enemyFabric.HasManager("ZombieTutorial"))
      {
        return;
      }

      VehicleManager raft = _vehiclesSpawing.CreateRaft("Raft");
      var enemy = _enemyFabric.Create(new EnemyIndex("SpiderTutorial", 1), Vector3.zero,
        new Vector3(0, 90, 0));
      
      // Seats the spawned enemy on the raft 0.086 units up before the raft starts moving.
      raft.SetPassenger(enemy.GetObject, new Vector3(0, 0.086f));
      raft.StartMove();
    }

    public bool IsPaused { get; private set; }

    public void Step()
    {
      if (IsPaused)
      {
        return;
      }

      if(_needCreateZombieTutorialRaft)
      {
        _needCreateZombieTutorialRaft = false;
        CreateZombieTutorialRaft();
      }
      
      // Clears the sentinel before creating, and waits until any existing shark is gone.
      if (_timeFindShark != -1 && Time.time >= _timeFindShark && !_enemyFabric.HasManager("Shark"))
      {
        _timeFindShark = -1;
        CreateShark();
      }
    }
  }
}
