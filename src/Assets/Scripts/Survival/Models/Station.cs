/*
 * Wraps a Station definition with its saved LongEntry data and storages. The constructor picks
 * storages, listeners and a manufacture (Manufacture, Fabric or Collector) from the station kind.
 * Refresh advances production by the time elapsed since the stored timestamp and starts or cancels
 * tracking in ProcessesManager. StoragesState raises OnStoregesState only on change, and
 * SetReciept reads it, so CheckFill must run before SetReciept. Unlisten detaches the same
 * handlers the constructor attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Containers.Models;
using Statistics.Signals;
using Things.Models;
using Survival.Signals;
using UnityEngine;
using Acme.Analytics;
using Survival.Controllers;
using Manufactures;

namespace Survival.Models
{
	public class StationInstance
	{
		public enum StoragesStateEnum
		{
			None,
			Empty,
			FilledOut,
		}

		/// <summary>
		/// Starts with an empty handler, so it can be invoked without a null check.
		/// </summary>
		public event Action<StoragesStateEnum> OnStoregesState = a => {};

		/// <summary>
		/// Becomes true in Refresh once a recipe is actual; while false, OnPutItem may start a new
		/// process, and when the recipe stops being actual the tracked process is removed.
		/// </summary>
		private bool _isStart;
		/// <summary>
		/// Cached at the end of each Refresh and used there on the next call to work out the
		/// remaining time of a cancelled run.
		/// </summary>
		private int _calculateSteps;
		
		public readonly string Uid;

		private readonly Station _station;
		public readonly Containers.IStorage StorageInput;
		public readonly Containers.IStorage StorageOutput;
		
		public readonly LongEntry[] Data;
		private readonly AnalyticsManager _analitics;
		private readonly StatisticsAdd _statisticsAdd;
		private readonly ProcessesManager _processesManager;
		private readonly AddItem _addItem;
		/// <summary>
		/// SingleOrDefault gives null when the key is absent and throws when it appears twice;
		/// Refresh reads this entry without a null check, so it needs a "Timestamp" entry.
		/// </summary>
		private readonly LongEntry _timestamp;
		private readonly LongEntry _currentReciept;
		
		public readonly IManufacture Manufacture;
		public readonly Manufactures.Heat Heat;

		private StoragesStateEnum _storageState;

		/// <summary>
		/// Two-storage kinds take storage[0] as input and storage[1] as output, Fabric and
		/// Collector take storage[0] as output, chests get only an input and no Manufacture, and an
		/// unmatched kind leaves all of them null.
		/// </summary>
		public StationInstance(string uid, Station station, Containers.IStorage[] storage, LongEntry[] data, AnalyticsManager analitics, CollectItems collectItems, StatisticsAdd statisticsAdd, ProcessesManager processesManager, AddItem addItem)
		{
			Uid = uid;
			Data = data;
			_analitics = analitics;
			_statisticsAdd = statisticsAdd;
			_processesManager = processesManager;
			_addItem = addItem;
			_station = station;
			_timestamp = Data.SingleOrDefault(x => x.Key == "Timestamp");
			_currentReciept = Data.SingleOrDefault(f => f.Key == "Recipie");
			switch (station.Kind)
			{
				case "Manufacture":
					StorageInput = storage[0];
					StorageOutput = storage[1];
					// Only this kind routes input changes through OnPutItem, which applies the
					// process limit.
					StorageInput.Listen(OnPutItem);
					StorageOutput.Listen(CheckFill);
					CheckFill();
					Manufacture = new Manufacture(Name, _analitics, OnCraft)
					{
						Input = StorageInput.Cells,
						Output = StorageOutput.Cells,
						Progress = Data.SingleOrDefault(x => x.Key == "Progress"),
					};
					// Must follow the Manufacture assignment, since SetRecipe writes
					// Manufacture.Recipe.
					SetReciept();
					break;

				case "StationBonfire":

					StorageInput = storage[0];
					StorageOutput = storage[1];
					StorageInput.Listen(CheckFill);
					StorageOutput.Listen(CheckFill);

					Manufacture = new Manufacture(Name, _analitics, OnCraft)
					{
						Input = StorageInput.Cells,
						Output = StorageOutput.Cells,
					};
				
					// Single throws unless "Cell0" and "Recipie" each exist exactly once; a Cell0
					// of 0 becomes 1 and the recipe index is set to -1.
					var entry = Data.Single(x => x.Key == "Cell0");
					if (entry.Value == 0)
					{
						entry.Value = 1;
						Data.Single(x => x.Key == "Recipie").Value = -1;
					}

					StorageInput.Cells[0].SetStackSize(1);
					break;
				
				case "StationUpgradable":
					StorageInput = storage[0];
					StorageOutput = storage[1];
					StorageInput.Listen(CheckFill);
					StorageOutput.Listen(CheckFill);

					Manufacture = new Manufacture(Name, _analitics, OnCraft)
					{
						Input = StorageInput.Cells,
						Output = StorageOutput.Cells,
					};

					entry = Data.Single(x => x.Key == "Cell0");
					if (entry.Value == 0)
					{
						entry.Value = 1;
						Data.Single(x => x.Key == "Recipie").Value = -1;
					}

					StorageInput.Cells[0].SetStackSize(1);

					// Counts entries whose key contains "Cell" and are not -1. Example: four
					// entries with one at -1 give 3, and with Slots 2 the entries at positions 2
					// and 3 are set to -1.
					var cells = Data.Where(x => x.Key.Contains("Cell")).ToArray();
					var countEmptyCells = cells.Count(x => x.Value == -1);
					countEmptyCells = 4 - countEmptyCells;
					
					if (countEmptyCells != station.Slots)
					{
						for (int i = 0; i < cells.Length; i++)
						{
							if (i >= station.Slots)
							{
								cells[i].Value = -1;
							}
						}
					}

					break;
				
				case "Christmas":
					StorageInput = storage[0];
					StorageOutput = storage[1];
					StorageInput.Listen(CheckFill);
					StorageOutput.Listen(CheckFill);
					CheckFill();

					Manufacture = new Manufacture(Name, _analitics, OnCraft)
					{
						Input = StorageInput.Cells,
						Output = StorageOutput.Cells,
					};
					SetReciept();
					break;
				
				case "Fabric":
					StorageOutput = storage[0];
					StorageOutput.Listen(CheckFill);
					CheckFill();

					Manufacture = new Fabric(Name, _analitics)
					{
						Output = StorageOutput.Cells,
						Progress = Data.SingleOrDefault(x => x.Key == "Progress")
					};
					SetReciept();
					break;
				
				case "Collector":
					StorageOutput = storage[0];
					StorageOutput.Listen(CheckFill);
					CheckFill();

					var collector = new Collector(Name, _analitics)
					{
						Output = StorageOutput.Cells,
						Progress = Data.SingleOrDefault(x => x.Key == "Progress")
					};

					// The signal fires for every station, so events are filtered to this
					// instance's Uid.
					collectItems.Listen((u, item, count) =>
					{
						if (u == Uid)
						{
							collector.OnCollect(item, count);
						}
					});
					
					Manufacture = collector;
					SetReciept();
					break;
				
				case "Chest":
				case "ChestExtendable":
					StorageInput = storage[0];
					break;
			}
		}

		public string Name => _station.Uid;
		public string Kind => _station.Kind;
		public StationRecipe[] Recipes => _station.Recipes;
		public StationUpgrade[] Upgrades => _station.Upgrades;
		public int[] Costs => _station.SlotCosts;
		public int CalculateSteps => _calculateSteps;

		public StoragesStateEnum StoragesState
		{
			get => _storageState;
			private set
			{
				if (_storageState != value)
				{
					_storageState = value;
					OnStoregesState(value);
				}
			}
		}
		
		/// <summary>
		/// At the process limit, the input is handed back and more is requested. Otherwise a
		/// process of Duration × CalculateSteps is started (e.g. 30 × 4 = 120) unless one is
		/// already running.
		/// </summary>
		private void OnPutItem()
		{
			if (_processesManager.IsLimit())
			{
				ReturnItemsToBackPack();
				_processesManager.ShowNeedMore();
			}
			else
			{
				CheckStorages(StorageInput, StorageOutput);
				
				if (Manufacture.RecipeIsActual() && !_isStart)
				{
					_processesManager.StartProcess(Manufacture.Duration * Manufacture.CalculateSteps());
				}
			}

		}

		public void Unlisten()
		{
			// Mirrors the constructor's subscriptions per kind; chests subscribed nothing, so they
			// have no case.
			switch (_station.Kind)
			{
				case "Manufacture":
					if (StorageInput is null || StorageOutput is null) return;
					StorageInput.Unlisten(OnPutItem);
					StorageOutput.Unlisten(CheckFill);
					break;
				case "StationBonfire":
				case "StationUpgradable":
					if (StorageInput is null || StorageOutput is null) return;
					StorageInput.Unlisten(CheckFill);
					StorageOutput.Unlisten(CheckFill);
					break;
				
				case "Christmas":
					if (StorageInput is null || StorageOutput is null) return;
					StorageInput.Unlisten(CheckFill);
					StorageOutput.Unlisten(CheckFill);
					break;
				case "Fabric":
				case "Collector":
					if (StorageOutput is null) return;
					StorageOutput.Unlisten(CheckFill);
					break;
			}
		}
		
		private void CheckFill()
		{
			switch (_station.Kind)
			{
				case "Manufacture":
				case "Christmas":
					CheckStorages(StorageInput, StorageOutput);
					break;
				case "Fabric":
				case "Collector":
					CheckStorages(StorageOutput);
					break;
			}
		}

		/// <summary>
		/// Each occupied cell is reported to AddItem with its thing uid and quantity, then every
		/// cell is emptied.
		/// </summary>
		private void ReturnItemsToBackPack()
		{
			foreach (var cell in StorageInput.Cells)
			{
				if (cell.Thing != null)
				{
					_addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
				}
				
				cell.Remove(cell.Quantity);
			}
		}

		private void OnCraft(string uid, int amount)
		{
			_statisticsAdd.Fire($"craft.item.{uid}", amount);
		}

		/// <summary>
		/// With a saved recipe entry, the saved index is applied only while storages are FilledOut,
		/// otherwise it is left unset; without an entry, recipe 0 is used.
		/// </summary>
		public void SetReciept()
		{
			if(_currentReciept != null)
			{
				if (StoragesState == StoragesStateEnum.FilledOut)
					SetRecipe((int)_currentReciept.Value);
			}
			else
			{
				SetRecipe(0);
			}
		}
			
		/// <summary>
		/// FilledOut as soon as any cell in any given storage is non-empty; Empty only when all are
		/// empty or no storage is passed.
		/// </summary>
		private void CheckStorages(params Containers.IStorage[] storages)
		{
			foreach (var storage in storages)
			{
				foreach (var cell in storage.Cells)
				{
					if (!cell.IsEmpty())
					{
						StoragesState = StoragesStateEnum.FilledOut;
						return;
					}
				}
			}

			StoragesState = StoragesStateEnum.Empty;
		}

		/// <summary>
		/// Same test as CheckStorages, but it writes the backing field directly, so OnStoregesState
		/// is not raised.
		/// </summary>
		public StoragesStateEnum IsEmptyStorages(params Containers.IStorage[] storages)
		{
			foreach (var storage in storages)
			{
				foreach (var cell in storage.Cells)
				{
					if (!cell.IsEmpty())
					{
						_storageState = StoragesStateEnum.FilledOut;
						return StoragesStateEnum.FilledOut;
					}
				}
			}

			_storageState = StoragesStateEnum.Empty;
			return StoragesStateEnum.Empty;
		}

		/// <summary>
		/// The first call with a zero timestamp stores it, giving a delta of 0. Negative deltas
		/// clamp to 0. Example: stored 100 and now 160 give 60.
		/// </summary>
		public void Refresh(long timestamp)
		{
			if (_timestamp.Value == 0)
			{
				_timestamp.Value = timestamp;
			}
				
			var delta = (int) (timestamp - _timestamp.Value);

			delta = delta < 0 ? 0 : delta;
			
			if (!Manufacture.RecipeIsActual())
			{
				if (Manufacture.Recipe != null)
				{
					if (_isStart)
					{
						_isStart = false;
						// Uses the step count from the previous Refresh. Example: steps 3,
						// Duration 30, Estimaged 12 give 2 × 30 + 12 = 72.
						long a = ((this._calculateSteps - 1) * Manufacture.Duration) + Manufacture.Estimaged;
						Debug.Log("остаток=" + a);
						_processesManager.RemoveProcessByTime(a);
					}
				
					Manufacture.Reset();
				}
			}
			else if (!_isStart)
			{
				_isStart = true;
				// Key is the station name, ".Start." and the uid of the recipe's first result.
				string statisticKey = Name + ".Start." + Manufacture.Recipe.Result[0].Thing.Uid;
				_statisticsAdd.Fire(statisticKey, 1);
			}

			Execute(delta);

			// Stored after Execute so the next Refresh sees the count left after this tick.
			_calculateSteps = Manufacture.CalculateSteps();
			_timestamp.Value = timestamp;
		}
		
		/// <summary>
		/// The index is saved to the "Recipie" entry when one exists; an index outside Recipes
		/// throws.
		/// </summary>
		public void SetRecipe(int index)
		{
			if (_currentReciept != null)
			{
				_currentReciept.Value = index;
			}

			Manufacture.Recipe = Recipes[index];
		}
			
		private void Execute(int delta)
		{
			if (!Manufacture.RecipeIsActual() || Manufacture == null) return;
			
			// With Heat, the time run is the smaller of Heat.Amount and delta, and Heat.Consume
			// receives what Execute returns.
			if (Heat != null)
			{
				var a = Manufacture.Execute(Mathf.Min(Heat.Amount, delta));
				Heat.Consume(a);
			}
			else
			{
				Manufacture.Execute(delta);
			}
		}
		
		/// <summary>
		/// Shifts every entry whose key contains "Timestamp" by the same amount.
		/// </summary>
		public void AddTime(long time)
		{
			var timeEntries = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();

			for (int i = 0; i < timeEntries.Length; i++)
			{
				timeEntries[i].Value += time;
			}
		}
		
		/// <summary>
		/// Returns the indexCell-th timestamp entry in Data order, or -1 when there are none.
		/// </summary>
		public long GetTime(int indexCell)
		{
			var timestampEntries = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
			return timestampEntries != null && timestampEntries.Length > 0 ? timestampEntries[indexCell].Value : -1;
		}
		
		public int GetAmountCells()
		{
			return Data.Where(le => le.Key.Contains("Duration")).ToArray().Length;
		}
		
		/// <summary>
		/// Timestamps and durations are DateTime ticks (10,000,000 per second). Example: duration
		/// 600,000,000 with 150,000,000 elapsed gives 45; the result turns negative after expiry,
		/// and -1 means there is no such data.
		/// </summary>
		public long GetRemainingTimeInSeconds(int indexCell)
		{
			var timestampEntries = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
			var duration = Data.Where(le => le.Key.Contains("Duration")).ToArray();
			
			if (timestampEntries != null && timestampEntries.Length > 0 && duration != null && duration.Length > 0)
			{
				return (duration[indexCell].Value - (DateTime.Now.Ticks - timestampEntries[indexCell].Value)) / 10000000;
			}

			return -1;
		}

		/// <summary>
		/// Any exception, such as a null StorageOutput on chest kinds or an index outside Cells, is
		/// swallowed and gives an empty string.
		/// </summary>
		public string GetItemInOutput(int index)
		{
			try
			{
				if (StorageOutput.Cells[index] != null && StorageOutput.Cells[index].Thing != null)
				{
					var item = StorageOutput.Cells[index].Thing.Uid;
					return item.Uid;
				}
			}
			catch (Exception)
			{
			}

			return string.Empty;
		}
	}
}
