/*
 * Saves and restores the player's survival session around a shared PlayerJson. The constructor
 * subscribes to quit, level unload and pause. Tick autosaves after 15 seconds of real time, and a
 * pause rewinds that timer so the next Tick saves. Load takes one of three paths: Create builds a
 * fresh world with a starting raft and start items for a new player, Loading restores stats for a
 * living player, and a dead player either goes to the GameOver scene or goes through Respawn. Save
 * copies status and world time into PlayerJson and hands persistence to the builder, player and
 * statistics managers. Save writes into PlayerJson, so Load has to run first.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui;
using Acme.Gui.Signals;
using Construct;
using Construct.Model;
using Containers.Controllers;
using static Containers.Models.Storage;
using DG.Tweening;
using InteractableTutorial;
using LoadLevelManager.Signals;
using Observer;
using Observer.Interfaces;
using Other;
using Quests;
using Save.Models;
using Setting.Models;
using Setting.ScriptableObject;
using Statistics;
using Statistics.Models;
using Statistics.Signals;
using Survival.Ai.Enemy;
using Survival.Ai.Vehicles;
using Survival.MapEvents;
using Survival.Models;
using Survival.Views;
using Things.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Survival.Controllers
{
	public class SaveGameManager : ITickable
	{
		private readonly ContainersFactory _containers;
		private readonly Builder _builder;
		private readonly IDataService _dataService;
		private readonly Constructions _constructions;
		private readonly StartIngridients _startIngredients;
		/// <summary>
		/// Real time of the last save, compared against in Tick.
		/// </summary>
		private double _previous;
		private Save.Models.PlayerJson _playerJson;
		private readonly StatisticsAdd _statisticsAdd;
		private readonly StatisticsInc _statisticsInc;
		private readonly StatisticsManager _statisticsManager;
		private readonly QuestManager _questManager;
		private readonly TutorialManager _tutorial;
		private readonly RegionQuestLineManager _regionQuestLine;
		private readonly InteractableTutorialManager _interactable;
		private readonly Signals.TutorialStepDone _tutorialStepDone;
		private readonly LoadLevelManager.LevelManager _levelManager;
		private readonly ObserverManager _observerManager;
		private readonly WorldTimeManager _worldTimeManager;
		private readonly PlayerManager _playerManager;
		private readonly UnloadLevel _unLoadLevel;
		private readonly MapEventsManager _eventsManager;
		private readonly Pause _pause;
		private readonly ProcessesManager _processesManager;
		private readonly PlayerLevels _levels;
		private readonly PlayerStatus _playerStatus;
		private Action _stepDone;
		private Observer.Interfaces.IObserver<float> _worldTime;
		private Observer.Interfaces.IObserver<float> _totalPlayerTime;
		private CellContainer _inventory;

		public SaveGameManager(
			ContainersFactory containers,
			Builder builder,
			IDataService dataService,
			Constructions constructions,
			StartIngridients startIngredients,
			StatisticsAdd statisticsAdd,
			StatisticsInc statisticsInc,
			StatisticsManager statisticsManager,
			QuestManager questManager,
			TutorialManager tutorial,
			RegionQuestLineManager regionQuestLine,
			InteractableTutorialManager interactable,
			Signals.TutorialStepDone tutorialStepDone,
			LoadLevelManager.LevelManager levelManager,
			ObserverManager observerManager,
			WorldTimeManager worldTimeManager,
			PlayerManager playerManager,
			UnloadLevel unLoadLevel,
			MapEventsManager eventsManager,
			Pause pause,
			PlayerLevels levels,
			PlayerStatus playerStatus,
			ProcessesManager processesManager
			)
		{
			_containers = containers;
			_builder = builder;
			_dataService = dataService;
			_constructions = constructions;
			_startIngredients = startIngredients;
			_previous = Time.realtimeSinceStartup;
			_statisticsAdd = statisticsAdd;
			_statisticsInc = statisticsInc;
			_statisticsManager = statisticsManager;
			_questManager = questManager;
			_tutorial = tutorial;
			_interactable = interactable;
			_tutorialStepDone = tutorialStepDone;
			_levelManager = levelManager;
			_observerManager = observerManager;
			_worldTimeManager = worldTimeManager;
			_playerManager = playerManager;
			_unLoadLevel = unLoadLevel;
			_eventsManager = eventsManager;
			_pause = pause;
			_processesManager = processesManager;
			_levels = levels;
			_playerStatus = playerStatus;
			_regionQuestLine = regionQuestLine;
			// This is a static event, so the handler is removed again in Dispose.
			Installers.SurvivalInstaller.OnQuit += SurvivalInstallerOnOnQuit;
			_worldTime = _observerManager.GetObserver<float>("WorldTime");
			_totalPlayerTime = _observerManager.GetObserver<float>("TotalPlayerTime");
			// On level unload, Dispose saves once more and then detaches every handler attached
			// here.
			_unLoadLevel.Listen(Dispose);
			_pause.Listen(OnPause);
		}

		/// <summary>
		/// Runs for both pausing and resuming, because the flag is ignored.
		/// </summary>
		private void OnPause(bool paus)
		{
			//save game on pause if 15 sec before it hanging
			_previous = Time.realtimeSinceStartup - 15f;
		}

		private void Dispose() {
			Save();
			_unLoadLevel.Unlisten(Dispose);
			_pause.Unlisten(OnPause);
			Installers.SurvivalInstaller.OnQuit -= SurvivalInstallerOnOnQuit;
		}

		private void SurvivalInstallerOnOnQuit()
		{
			Save();
		}

		public Save.Models.PlayerJson GetPlayer()
		{
			return _playerJson;
		}

		#region Save

		public void Save()
		{
			Debug.Log("Save");
			_builder.Save();
			
			// Outside the Game scene, the position and tutorial data are skipped. Inside it, with
			// no Movement present, the method returns before the status is copied, persistence
			// runs, or _previous is reset.
			if (SceneManager.GetActiveScene().name == "Game")
			{
				var movement = Object.FindObjectOfType<Movement>();
				if (movement == null)
					return;
				if (_tutorial.GetJson().IsTutorialDone)
				{
					_builder.SaveTutorial();
				}
				// The stored position is a free ground section of the built structure, one unit
				// up, not where the player actually stands.
				_playerJson.Position = _builder.GetFreeSectionAir(Air.Ground, Air.Center) + Vector3.up;
			}
			_playerJson.Health.Value = _playerStatus.Health.Value;
			_playerJson.Hunger.Value = _playerStatus.Hunger.Value;
			_playerJson.Thirst.Value = _playerStatus.Thirst.Value;
			_playerJson.Health.Step = _playerStatus.Health.CurrentAlertStep;
			_playerJson.Hunger.Step = _playerStatus.Hunger.CurrentAlertStep;
			_playerJson.Thirst.Step = _playerStatus.Thirst.CurrentAlertStep;
			_playerJson.Hunger.AdvTimer = _playerStatus.Hunger.TimerAdv;
			_playerJson.Thirst.AdvTimer = _playerStatus.Thirst.TimerAdv;
			_playerJson.Hunger.Timer = _playerStatus.Hunger.Timer;
			_playerJson.Thirst.Timer = _playerStatus.Thirst.Timer;
			_playerJson.CurrentWorldTime = _worldTime.Value;
			_playerJson.TotalPlayerTime = _totalPlayerTime.Value;
			_playerManager.Save();
			_statisticsManager.SaveLocal();
			_dataService.SetString("Save.Version", Application.version);
			// Restarts the 15-second autosave window.
			_previous = Time.realtimeSinceStartup;
		}

		#endregion

		#region Load

		public void Load()
		{
			_playerJson = _playerManager.GetPlayerJson();
			if (_playerJson != null)
			{
				// A new-game or video respawn clears every running process before the world is
				// restored.
				if (_playerJson.RespawnType == RespawnType.NewGame || _playerJson.RespawnType == RespawnType.Video)
				{
					_processesManager.RemoveAllProcesses();
				}	
			}
			// A new player gets a fresh world and is saved at once. World time is set inside
			// Create, so the shared SetTime at the end is skipped.
			if (_playerManager.IsNewPlayer) 
			{
				Create();
				if (_tutorial.GetJson().IsTutorialDone)
				{
					_builder.LoadTutorial();
				}
				Save();
				return;
			}
			
			_playerJson = _playerManager.GetPlayerJson();
			if (!_playerJson.IsDie)
			{
				Loading();
				// Clears the respawn type once a normal load succeeds.
				_playerJson.RespawnType = RespawnType.None;
			}
			else
			{
				switch (_playerJson.RespawnType)
				{
					// For game over, only quests are loaded before the scene switch, and world
					// time is not restored.
					case RespawnType.GameOver:
						_questManager.Load();
						_levelManager.LoadScene("GameOver");
						return;
					default:
						Respawn();
						break;
				}
			}
			// Reached after both a normal load and a respawn.
			_worldTimeManager.SetTime(_playerJson);
		}

		private void Loading()
		{
			_statisticsInc.Fire("player.gameLaunch");
			if (SceneManager.GetActiveScene().name == "Game")
			{
				var movement = Object.FindObjectOfType<Movement>();
				movement.transform.position = _playerJson.Position;
			}

			// Maximum health comes from the level table, indexed by the saved level.
			_playerStatus.Health.Maximum = _levels.Levels[_playerJson.Level].HitPoints;
			_playerStatus.Health.Regenerate = 0;
			// A saved health of 0 is treated as empty, so health is restored to maximum and hunger
			// and thirst to their start values.
			if (_playerJson.Health.Value == 0)
			{
				_playerJson.Health.Value = _playerStatus.Health.Maximum;
				_playerJson.Hunger.Value = _playerStatus.Hunger.Start;
				_playerJson.Thirst.Value = _playerStatus.Thirst.Start;
			}
			_playerStatus.Health.SetValue(_playerJson.Health.Value);
			_playerStatus.Hunger.SetValue(_playerJson.Hunger.Value);
			_playerStatus.Thirst.SetValue(_playerJson.Thirst.Value);
			_playerStatus.Hunger.Timer = _playerJson.Hunger.Timer;
			_playerStatus.Thirst.Timer = _playerJson.Thirst.Timer;
			_playerStatus.Health.CurrentAlertStep = _playerJson.Health.Step;
			_playerStatus.Hunger.CurrentAlertStep = _playerJson.Hunger.Step;
			_playerStatus.Thirst.CurrentAlertStep = _playerJson.Thirst.Step;
			// A saved AdvTimer of 0 or less falls back to the full Period.
			_playerStatus.Hunger.TimerAdv = _playerJson.Hunger.AdvTimer > 0f ? _playerJson.Hunger.AdvTimer : _playerStatus.Hunger.Period;
			_playerStatus.Thirst.TimerAdv = _playerJson.Thirst.AdvTimer > 0f ? _playerJson.Thirst.AdvTimer : _playerStatus.Thirst.Period;
			_questManager.Load();
			_tutorial.Load();
			_regionQuestLine.Load();
			_builder.Load();
			_interactable.Load();
		}
		
		
		/// <summary>
		/// Revives a dead player with full health, hunger and thirst at 3, alert steps at 0 and
		/// timers reset. A video respawn also restores the start items and saved items. The method
		/// then clears IsDie, reloads the managers, puts the player on a free ground section and
		/// saves, so the revived state is persisted.
		/// </summary>
		private void Respawn()
		{
			_playerStatus.Health.Maximum = _levels.Levels[_playerJson.Level].HitPoints;
			_playerStatus.Health.Regenerate = 0;
			_playerStatus.Health.SetValue(_playerStatus.Health.Maximum);
			// The chained assignment sets all three alert steps to 0.
			_playerStatus.Health.CurrentAlertStep = _playerStatus.Hunger.CurrentAlertStep = _playerStatus.Thirst.CurrentAlertStep = 0;
			_playerStatus.Hunger.SetValue(3);
			_playerStatus.Thirst.SetValue(3);
			_playerStatus.Hunger.Timer = _playerStatus.Hunger.Delay;
			_playerStatus.Thirst.Timer = _playerStatus.Thirst.Delay;
			_playerStatus.Thirst.TimerAdv = _playerStatus.Thirst.Period;
			_playerStatus.Hunger.TimerAdv = _playerStatus.Hunger.Period;
			if (_playerJson.RespawnType == RespawnType.Video)
			{
				LoadSavedItems();
			}
			_playerJson.IsDie = false;
			_builder.Load();
			_questManager.Load();
			_tutorial.Load();
			_regionQuestLine.Load();
			_interactable.Load();
			var movement = Object.FindObjectOfType<Movement>();
			movement.transform.position = _builder.GetFreeSectionAir(Air.Ground, Air.Center) + Vector3.up;
			_statisticsInc.Fire("player.gameLaunch");
			Save();
		}

		/// <summary>
		/// Fills the belt (5 cells) and backpack (20 cells) with start items, then appends items
		/// stored under "Player.Data". For example, if backpack cell 3 is the first empty one and
		/// there are two start items, they go to cells 3 and 4 and saved items begin at 5.
		/// </summary>
		private void LoadSavedItems()
		{
			var belt = _containers.Cell(new Settings
				{Uid = "Belt", Size = 5});
			_inventory = _containers.Cell(new Settings
				{Uid = "Backpack", Size = 20});
			// If no backpack cell is empty, filling starts at cell 0.
			var backpackIndex = 0;
			for (var i = 0; i < _inventory.Storage.Cells.Length; i++)
			{
				var backpackCell = _inventory.Storage.Cells[i];
				if (backpackCell.Thing == null)
				{
					backpackIndex = i;
					break;
				}
			}
			
			// Backpack start items fill consecutive cells from the first empty one.
			foreach (var ingredient in _startIngredients.Backpack)
			{
				_inventory.Put(backpackIndex++, ingredient.Thing, ingredient.Amount);
			}
			
			// Belt start items go into belt cells by their own index, starting at 0.
			for (var i = 0; i < _startIngredients.Belt.Length; i++)
			{
				var ingredient = _startIngredients.Belt[i];
				belt.Put(i, ingredient.Thing, ingredient.Amount);
			}

			// The in-memory list is emptied before the stored copy is read.
			_playerJson.SavedItems = new List<Ingredient>();
			var data = _dataService.GetObject<Save.Models.PlayerJson>("Player.Data");
			if (data == null)
				return;
			// Level and name are copied only when the stored data has a SavedItems list.
			if (data.SavedItems != null)
			{
				_playerJson.Level = data.Level;
				_playerJson.Name = data.Name;
				foreach (var ingridient in data.SavedItems)
				{
					// Items whose Uid is in the exclusion list are not carried over.
					if(UnnecessaryThing(ingridient.Thing.Uid))
						continue;
					_inventory.Put(backpackIndex++, new ThingType(ingridient.Thing.Uid), ingridient.Amount);
				}
			}

			// Dublon is copied whenever stored data exists, even without saved items.
			_playerJson.Dublon = data.Dublon;
		}

		/// <summary>
		/// Returns true when the uid exactly matches an entry, which is a case-sensitive linear
		/// search.
		/// </summary>
		private bool UnnecessaryThing(string uid)
		{
			var unnecesary = new[]
			{
				"PumpkinSeed", "Candle",
				"Pumpkin",
				"ChristmasToyStar",
				"ChristmasToyRed",
				"ChristmasToyYellow",
				"ChristmasToyBlue",
				"TreeCone",
				"Garland",
				"Fishingrod"
			};
			foreach (string thingName in unnecesary)
			{
				if (thingName == uid)
				{
					return true;
				}
			}

			return false;
		}


		#endregion
		
		public void Tick()
		{
			// Elapsed time must exceed 15 seconds. Each Tick save adds 15 to the game-time
			// statistic, including one forced early by a pause.
			if ( Time.realtimeSinceStartup - _previous > 15d)
			{
				_statisticsAdd.Fire("player.gameTime", 15);
				Save();
			}
		}

		#region CreateNew world

		/// <summary>
		/// Places one foundation on the section grid. For xPos 0, 1 and 2 the grid X is 15, 17 and
		/// 19, while the world position uses xPos directly, on layer Z 0.
		/// </summary>
		private void CreateThatchFoundation(Construction f, int xPos, int zPos)
		{
			
			_builder.Create(
				new Section
				{
					Uid = Guid.NewGuid().ToString(),
					Element = f.Uid,
					X = 15 + 2 * xPos,
					Y = 15 + 2 * zPos,
					Z = 0,
					Position = new Vector3(xPos, 0, zPos),
					Orientation = Air.Ground
				},
				f);
		}

		private void CreateStartingRaft() {
			var foundation = _constructions.Find("ThatchFoundation");
			 // The builder is loaded before the nine foundations of the 3×3 raft are placed.
			 _builder.Load();
			for (var xPos = 0; xPos < 3; xPos++)
				for (var zPos = 0; zPos < 3; zPos++)
				{
					CreateThatchFoundation(foundation, xPos, zPos);
				}
		}

		private void Create()
		{
			// Wipes interactable tutorials, map events, local statistics and quests before the new
			// player is made.
			_interactable.Clear();
			_eventsManager.Clear();
			_statisticsManager.ClearLocal();
			_questManager.Clear();
			_tutorial.Load();
			_regionQuestLine.Load();
			// The level carries over from an existing player record and is otherwise 0.
			var level = 0;
			if (_playerJson != null)
			{
				level = _playerManager.GetPlayerJson().Level;
			}

			// Replaces the shared PlayerJson with a freshly created record.
			_playerJson = _playerManager.Create();
			_playerStatus.Health.Maximum = _levels.Levels[level].HitPoints;
			_playerStatus.Health.Regenerate = 0;
			_playerStatus.Health.SetValue(_playerStatus.Health.Maximum);
			_playerStatus.Hunger.SetValue(_playerStatus.Hunger.Start);
			_playerStatus.Thirst.SetValue(_playerStatus.Thirst.Start);
			_playerJson.Health = new Save.Models.Status {Step = 0};
			_playerJson.Hunger = new Save.Models.Status {Step = 0};
			_playerJson.Thirst = new Save.Models.Status {Step = 0};
			_playerStatus.Hunger.Timer = 0;
			_playerStatus.Thirst.Timer = 0;
			_playerStatus.Hunger.TimerAdv = _playerStatus.Hunger.Period;
			_playerStatus.Thirst.TimerAdv = _playerStatus.Thirst.Period;
			// A new game receives start items plus any carried-over saved items and Dublon.
			LoadSavedItems();
			_worldTimeManager.SetTime(_playerJson);
			CreateStartingRaft();
			var startCount = _statisticsManager.Get("player.gameLaunch");
			// Only the very first launch qualifies, with no local launch count and no global
			// entry. It sets Dublon to 1 and fires the "Look" tutorial step after a 0.5 second
			// delay.
			if (startCount == 0 && _statisticsManager.GetGlobalEntry("player.gameLaunch") == null)
			{
				_playerJson.Dublon = 1;
				var statisticManager = _statisticsManager.GetGlobalEntry("player.gameLaunch");
				if (statisticManager == null)
				{
					DOVirtual.DelayedCall(0.5f, (() => { _tutorialStepDone.Fire("Look"); }));
				}
			}

			// The launch counter is raised after the first-launch check, so that check sees the
			// count from before this launch.
			_statisticsInc.Fire("player.gameLaunch");
		}

		#endregion
	}
}
