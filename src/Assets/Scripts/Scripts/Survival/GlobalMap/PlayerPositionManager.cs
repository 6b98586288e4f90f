/*
 * Keeps the player's map state: which anchor they stand at, whether they are travelling to an
 * anchor, and which island they are heading to or visiting. Each change goes both to an
 * observable, which the observer manager can publish, and to a PlayerPosition record that is saved
 * right away through the data service. Load must run before any state change, because the setters
 * write into the record that Load creates. Standing at an anchor also asks the islands generator
 * to build that anchor's islands.
 */
using System;
using Index = Survival.Islands.Data.Index;
using Acme.Cloud.DataService.Interfaces;
using Observer;
using Observer.Models;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Signals;
using UnityEngine;

namespace Survival.GlobalMap
{
	public class PlayerPositionManager
	{
		private readonly string SAVE_KEY = "PlayerPosition.Data";

		/// <summary>
		/// Persisted record under SAVE_KEY; it stays null until Load restores it or creates a
		/// default one.
		/// </summary>
		private PlayerPosition _playerPosition;

		private Observable<Position> _positionObserver = new Observable<Position>("PlayerPosition", true);

		/// <summary>
		/// Inside this class the observable changes only through this setter, so after Load it
		/// holds the saved state only if one of Load's two branches ran.
		/// </summary>
		private Position Position
		{
			get { return _positionObserver.Value; }
			// Keeps the observable and the record in step; callers still call Save themselves
			// after changing the record.
			set
			{
				_positionObserver.SetValue(value);
				_playerPosition.State = value;
			}
		}

		private readonly IDataService _dataService;
		private readonly IslandsGenerator _islandsGenerator;
		private readonly TutorialQuestStart _tutorialQuestStart;
		private readonly Quests.TutorialManager _tutorialManager;

		public PlayerPositionManager(IDataService dataService, IslandsGenerator islandsGenerator, TutorialQuestStart tutorialQuestStart, Quests.TutorialManager tutorialManager, ObserverManager observerManager)
		{
			_dataService = dataService;
			_islandsGenerator = islandsGenerator;
			_tutorialQuestStart = tutorialQuestStart;
			_tutorialManager = tutorialManager;

			// Finishing the radar tutorial quest places the player at anchor 1 (see RadarQuest).
			_tutorialQuestStart.Listen(RadarQuest);

			observerManager.RegisterObservable(ref _positionObserver);
		}

		public void Save()
		{
			Debug.LogFormat("[{0}] Save {1}\n", GetType(), _playerPosition);
			_dataService.SetObject(SAVE_KEY, _playerPosition);
		}

		public void Load()
		{
			if (_dataService.Has(SAVE_KEY))
			{
				_playerPosition = _dataService.GetObject<PlayerPosition>(SAVE_KEY);
				// Rebuilds the runtime side of the saved state. Anchor 0 is treated as "no
				// anchor", so no islands are generated for it. A saved ToAnchor state is marked as
				// a trip again, and TripManager decides when it ends.
				if (_playerPosition.State == Position.Anchor && _playerPosition.Anchor != 0)
				{
					StandToAnchor(_playerPosition.Anchor);
				}
				else if (_playerPosition.State == Position.ToAnchor)
				{
					StartTrip();
				}
			}
			else
			{
				// With no save yet, a default record is written at once, so later loads always
				// find the key.
				_playerPosition = new PlayerPosition();
				Save();
			}

			string message = string.Format("[{0}] Load {1}", GetType(), _playerPosition);
			Debug.Log(message);
		}

		public void RadarQuest(string quest)
		{
			if (quest == "Tutorial43_Radar")
			{
				StandToAnchor(1);
			}
		}

		/// <summary>
		/// State, anchor and save come before island creation, so the new position is persisted
		/// even if generation fails.
		/// </summary>
		public void StandToAnchor(int anchor)
		{
			Position = Position.Anchor;
			_playerPosition.Anchor = anchor;
			Save();

			_islandsGenerator.CreateIslandsForAnchor(anchor);
		}

		/// <summary>
		/// ToIsland means the player is heading to the island and Island means they are on it; both
		/// record the island index and save.
		/// </summary>
		public void MoveToIsland(Index island)
		{
			Position = Position.ToIsland;
			_playerPosition.Island = island;
			Save();
		}

		public void VisitIsland(Index island)
		{
			Position = Position.Island;
			_playerPosition.Island = island;
			Save();
		}

		/// <summary>
		/// TripManager.Load uses this to find a trip that finished but whose arrival was never
		/// applied.
		/// </summary>
		public bool InTrip()
		{
			return Position == Position.ToAnchor;
		}

		public Position GetState()
		{
			return Position;
		}

		public int GetAnchor()
		{
			return _playerPosition.Anchor;
		}

		public void StartTrip()
		{
			Position = Position.ToAnchor;
			Save();
		}

		/// <summary>
		/// Returns to the anchor state without changing the stored anchor and without regenerating
		/// islands.
		/// </summary>
		public void BackToRaft()
		{
			Position = Position.Anchor;
			Save();
		}
	}
}
