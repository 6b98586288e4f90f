/*
 * Runs a sea trip from one anchor to another. StartTrip looks up the travel time, starts a game
 * timer, saves the trip and tells the player position that a trip is under way. When the end-game
 * timer reports that timer, the trip is closed: the timer id is cleared and saved, then EndTrip
 * moves the player to the finish anchor, either after a shading effect or directly. Load and
 * AfterDie restore or reset the saved trip. GetCurrentProgress turns the timer value into the leg
 * being sailed and how far along it the player is. TripModel is the result type.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Utils;
using Installers;
using Statistics.Signals;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival.Islands.View;
using UnityEngine;

namespace Survival.GlobalMap
{
	public class TripManager
	{
		private readonly string SAVE_KEY = "Trip.Data";

		private Trip _trip;

		private readonly IDataService _dataService;
		private readonly GameTimer _gameTimer;
		private readonly EndGameTimer _endGameTimer;
		private readonly AnchorsTrip _anchorsTrip;
		private readonly IslandsGenerator _islandsGenerator;
		private readonly PlayerPositionManager _playerPositionManager;
		private readonly AvailablePlacesManager _availablePlacesManager;
		private readonly StatisticsInc _statisticsInc;
		private readonly Shading _shading;
		private readonly GlobalMapSignals _signals;

		public TripManager(IDataService dataService, GameTimer gameTimer, EndGameTimer endGameTimer, AnchorsTrip anchorsTrip, IslandsGenerator islandsGenerator, PlayerPositionManager playerPositionManager, AvailablePlacesManager availablePlacesManager, StatisticsInc statisticsInc, GlobalMapSignals signals, Shading shading)
		{
			_dataService = dataService;
			_gameTimer = gameTimer;
			_endGameTimer = endGameTimer;
			_anchorsTrip = anchorsTrip;
			_islandsGenerator = islandsGenerator;
			_playerPositionManager = playerPositionManager;
			_availablePlacesManager = availablePlacesManager; 
			_statisticsInc = statisticsInc;
			_shading = shading;
			_signals = signals;

			_endGameTimer.Listen(EndTimer);
		}

		public void Save()
		{
			Debug.LogFormat("[{0}] Save {1}\n", GetType(), _trip);
			_dataService.SetObject(SAVE_KEY, _trip);
		}

		public void Load()
		{
			if (_dataService.Has(SAVE_KEY))
			{
				_trip = _dataService.GetObject<Trip>(SAVE_KEY);
				// EndTimer sets IdTimer to 0 and saves before EndTrip runs, so a saved zero while
				// the player is still in the trip state means arrival was recorded but not
				// applied; EndTrip applies it now.
				if (_trip.IdTimer == 0 && _playerPositionManager.InTrip())
				{
					EndTrip();
				}
			}
			else
			{
				_trip = new Trip(0,0,0);
				Save();
			}

			string message = string.Format("[{0}] Load {1}", GetType(), _trip);
			Debug.Log(message);
		}

		/// <summary>
		/// Reloads the saved trip first, so the timer stopped is the persisted one. Then it resets
		/// and saves the trip.
		/// </summary>
		public void AfterDie()
		{
			Load();
			_gameTimer.StopTimer(_trip.IdTimer);
			_trip.ResetTrip();
			Save();
		}

		public void StartTrip(int start, int finish)
		{
			int time = _anchorsTrip.GetTime(start, finish);
			int timerId = _gameTimer.Start(time, false);
			_trip = new Trip(start, finish, timerId);
			Save();

			_playerPositionManager.StartTrip();
			_islandsGenerator.DestroyAllIslands();
			_signals.StartSwim.Fire(start, finish);
		}

		/// <summary>
		/// Called for every finished game timer. A trip id of 0 means no trip is running, and other
		/// ids belong to other timers, so both are ignored.
		/// </summary>
		private void EndTimer(int id)
		{
			var timeId = _trip.IdTimer;
			if (timeId == 0 || id != timeId)
			{
				return;
			}

			// Setting Start to Finish and clearing the id before saving stops a repeated event or
			// a reload from ending the same trip twice.
			_trip.IdTimer = 0;
			_trip.Start = _trip.Finish;
			Save();
			// With shading, EndTrip runs as the shading callback, so the move to the anchor
			// happens behind the effect.
			if (_shading != null)
			{
				_shading.ShowShading(EndTrip, false);
			}
			else
			{
				EndTrip();
			}
		}

		private void EndTrip()
		{
			int finish = _trip.Finish;
			
			// StandToAnchor also saves the position and builds the islands for the finish anchor,
			// before the visit, statistic and EndSwim signal.
			_playerPositionManager.StandToAnchor(finish);
			_availablePlacesManager.VisitAnchor(finish);
			_statisticsInc.Fire("Anchor.Swim." + finish);
			_signals.EndSwim.Fire(finish);
		}

		public int GetRemainingTime()
		{
			if (_trip == null)
			{
				return 0;
			}

			int timeId = _trip.IdTimer;

			if (timeId == 0)
			{
				return 0;
			}

			return _gameTimer.GetRemainingTimeInInteger(timeId);
		}

		public TripModel GetCurrentProgress()
		{
			// A timer value of 0 is reported as the whole trip done, with progress 1.
			float remainingTime = _gameTimer.GetTimeInInteger(_trip.IdTimer);
			int start = _trip.Start;
			int finish = _trip.Finish;
			if (remainingTime == 0)
			{
				return new TripModel(start, finish, 1);
			}

			List<int> trace = _anchorsTrip.GetTrace(start, finish);
			List<int> times = _anchorsTrip.GetTime(trace);

			int currentRoad = -1;
			// Takes away each leg's time until the value reaches zero or below, leaving
			// currentRoad on the leg being sailed and a value that is zero or negative.
			while (remainingTime > 0)
			{
				currentRoad++;

				remainingTime -= times[currentRoad];
			}

			// The value is a float, so this is float division. For trace [2,5,7], times [10,20]
			// and a value of 25: leg 0 leaves 15, leg 1 leaves -5, and progress = -5/20 + 1 =
			// 0.75, giving the model (5, 7, 0.75).
			float progress = remainingTime / times[currentRoad] + 1;

			TripModel model = new TripModel(trace[currentRoad], trace[currentRoad + 1], progress);

			return model;
		}

		/// <summary>
		/// Stops the timer and then calls EndTimer with its id, so the trip ends at once along the
		/// normal path. With no trip running the id is 0 and EndTimer does nothing.
		/// </summary>
		public void Boost()
		{
			int timerId = _trip.IdTimer;
			_gameTimer.StopTimer(timerId);
			EndTimer(timerId);
		}
	}

	public struct TripModel
	{
		public int Start;
		public int End;
		public float Progress;

		public TripModel(int start, int end, float progress)
		{
			Start = start;
			End = end;
			Progress = progress;
		}

		/// <summary>
		/// Describes standing still at one anchor: the start and end are the same and progress is
		/// full.
		/// </summary>
		public TripModel(int one)
		{
			Start = one;
			End = one;
			Progress = 1;
		}
	}
}
