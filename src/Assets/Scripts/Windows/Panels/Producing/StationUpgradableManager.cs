/*
 * Drives the panel for an upgradable production station with a row of output slots, each slot
 * timing one crafted result. Attach captures the current station, and Listen must follow it,
 * because Listen binds that station's data entries (slot states, start ticks, durations, next
 * slot, process count, level) and wires the view's callbacks. Cooking fills a free slot, removes
 * the ingredients and starts a tick-based timer. Step polls those timers and marks finished slots.
 * Collecting routes the result to the region map, hunger/thirst or the container, while buying
 * slots and speeding up go through dublon payments or rewarded videos. The timer with the longest
 * remaining time is mirrored into ProcessesManager.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Utils;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Plugins.Extensions.Acme.Utils;
using Quests;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using DublonSignals = Dublons.Signals.DublonSignals;
using Survival.Views.UIPanels;
using System;
using System.Linq;
using Advertising.Enums;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;
using Random = System.Random;
using InteractableInterface.Signals;
using Survival.GlobalMap;
using Statistics.Signals;

namespace Survival.Windows.Panels
{
	public class StationUpgradableManager : ICrafting, IStepable, IPanel
    {
		/// <summary>
		/// Holds one opener per popup this panel can show; the second type argument of each signal
		/// is the payload passed when it fires.
		/// </summary>
		public class Transitions
		{
			public readonly OpenSignal<AlertPopupManager, string> Alert;
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpaceOpen;
            public readonly OpenSignal<GoToStatusStoragePopupManager, string> GoToStatusStorage;
            public readonly OpenSignal<BuildStatusStoragePopupManager, string> BuildStatusStorage;
            public readonly OpenSignal<CraftUpgradableManager,string> Craft;
			public readonly OpenSignal<UpgradeForDublonsManager, int> UpgradeForDublons;
			public readonly OpenSignal<SpeedUpPopupManager, SpeedUpPopupManager.Data> SpeedUpPopup;

			public Transitions(WindowsController window)
			{
				Alert = window.Window<AlertPopupManager, string>();
                NotEnoughSpaceOpen = window.Window<NotEnoughSpacePopupManager, Action[]>();
				Craft = window.Window<CraftUpgradableManager,string>();
				UpgradeForDublons = window.Window<UpgradeForDublonsManager, int>();
                GoToStatusStorage = window.Window<GoToStatusStoragePopupManager, string>();
                BuildStatusStorage = window.Window<BuildStatusStoragePopupManager, string>();
				SpeedUpPopup = window.Window<SpeedUpPopupManager, SpeedUpPopupManager.Data>();
			}
		}

		/// <summary>
		/// Result of GetCondition when Cook finds no free slot; it picks which alert to show.
		/// </summary>
		private enum Condition
		{
			CanBuy,
			CanTake,
			InProgress
		}

		public string Uid
		{
			get { return "StationUpgradable"; }
		}

		private readonly UIStationUpgradablePanel _view;
		private readonly StationManager _stationManager;
		private readonly ProcessesManager _processesManager;
		private readonly LocalizationManager _localizationManager;
		private readonly TutorialManager _tutorialManager;

		private readonly StackContainer _container;
		private readonly StatisticsInc _statisticsInc;
		private readonly Transitions _transitions;
		private readonly AddItem _addItem;
		private readonly UpdateInterfaceTree _updateTree;
		private readonly DublonSignals _dublonSignals;
		private readonly StationRecipeSelect _recipeSelect;
		private readonly StationRecipeReset _recipeReset;
		private readonly OnBack _onBack;
		private readonly PlayerStatus _playerStatus;
        private readonly AdvertiseShow _advertise;
		private readonly IDataService _data;
		private readonly Consume _onConsume;
		private readonly RadarManager _radarManager;

        /// <summary>
        /// Slot purchase prices indexed by how many slots are already open: entry 0 is free and
        /// entries 1-3 come from the station's Costs, filled by SetCosts; entry 4 keeps its default
        /// of 0.
        /// </summary>
        private readonly int[] _costs = new int[5];
		/// <summary>
		/// Per-slot dublon price to finish the timer now; Step recomputes it from the remaining
		/// seconds, so it is only current for slots Step has seen in progress.
		/// </summary>
		private int[] _speedUpCost = new int[4];

		/// <summary>
		/// Slot targeted by a pending buy or speed-up; the asynchronous callbacks read this field
		/// when they run rather than capturing it.
		/// </summary>
		private int _index;
		private float _updatePeriod = 0.5f;
		
		private bool _isFirstBuy;

		private StationInstance _instance;
		/// <summary>
		/// Slot state, start tick and duration entries are parallel arrays, so index i in each
		/// refers to output cell i; durations and timestamps are in DateTime ticks (10,000,000 per
		/// second).
		/// </summary>
		private LongEntry[] _cellConditions;
		private LongEntry[] _cellTimestamps;
		private LongEntry[] _cellDurations;
		private LongEntry _recipe;
		private LongEntry _processCount;
		private LongEntry _level;
		private int[] _speedUpVideos;

		private float _nextTimeToUpdate;

		public StationUpgradableManager
		(
			UIStationUpgradablePanel view,
			StackContainer container,
			StatisticsInc statisticsInc,
			Transitions transitions,
			AddItem addItem,
			StationManager stationManager,
			UpdateInterfaceTree updateTree,
			ProcessesManager processesManager,
			DublonSignals dublonSignals,
			StationRecipeSelect recipeSelect,
			StationRecipeReset recipeReset,
			OnBack onBack,
			PlayerStatus playerStatus,
			IDataService data,
            AdvertiseShow advertise,
			LocalizationManager localizationManager,
			Consume onConsume,
			RadarManager radarManager,
			TutorialManager tutorialManager
		)
		{
			_view = view;
			_stationManager = stationManager;
			_processesManager = processesManager;
			_localizationManager = localizationManager;
			_tutorialManager = tutorialManager;

			_container = container;
			_statisticsInc = statisticsInc;
			_transitions = transitions;
			_addItem = addItem;
			_updateTree = updateTree;
			_dublonSignals = dublonSignals;
			_recipeSelect = recipeSelect;
			_recipeReset = recipeReset;
			_onBack = onBack;
			_playerStatus = playerStatus;
			_data = data;
            _advertise = advertise;
			_onConsume = onConsume;
			_radarManager = radarManager;
		}

		public void Attach(Transform parent)
		{
			_view.Attach(parent);
			_instance = _stationManager.Current;
		}

		public void Detach()
		{
			_view.Detach();
		}

		/// <summary>
		/// SetData runs before anything that reads the entries, including the level label just
		/// below; the recipe is cleared so the panel always opens with no recipe chosen.
		/// </summary>
		public void Listen()
		{
			_recipeSelect.Listen(SetRecipe);

			_nextTimeToUpdate = Time.time + _updatePeriod;

			SetData();

            var title = _localizationManager.Get("Station.Manufacture", _instance.Name);
			var level = _localizationManager.Get("Crafting.Level");
			level = string.Format(level, _level.Value+1);
			
			_view.Listen(title, OnCollect, OnBack, OnCook, OnBuy, OnFirstBuy, OnSpeedUp, OnUpgradeEnabled, OnUpgradeDisabled, level);
			_view.ContainerListen(null, null, _instance.StorageInput);
			_view.ContainerListen(null, null, _instance.StorageOutput);
			_instance.Manufacture.Recipe = null;
			Refresh();
			RefreshSlots();
			RefreshUpgradePanel();
			RefreshSpeedUps();
			ActivateSlots();

			SetCosts();

			_isFirstBuy = true;
			_view.SetCostBuyCells(GetCost(), _isFirstBuy);
			
		}

		public void Unlisten()
		{
			_recipeSelect.Unlisten(SetRecipe);
			_view.ContainerUnlisten(_instance.StorageInput);
			_view.ContainerUnlisten(_instance.StorageOutput);
			_view.Unlisten();
		}

		/// <summary>
		/// Stepping pauses whenever the panel's GameObject is inactive in the hierarchy.
		/// </summary>
		public bool IsPaused
		{
			get { return !_view.gameObject.activeInHierarchy; }
		}

		/// <summary>
		/// Throttled to run at most once per _updatePeriod (0.5 s) of game time, while remaining
		/// time itself is measured with wall-clock ticks.
		/// </summary>
		public void Step()
		{
			if (Time.time < _nextTimeToUpdate)
                return;

			_nextTimeToUpdate = Time.time + _updatePeriod;

			for (var i = 0; i < _cellConditions.Length; i++)
			{
				if (_cellConditions[i].Value == (int) UIStationUpgradablePanel.CellState.Ready)
					_view.SetBlink(i, true);
				else
				{
					if (_cellConditions[i].Value == (int) UIStationUpgradablePanel.CellState.InProgress)
					{
						// Remaining ticks = duration − elapsed; e.g. a 300,000,000-tick (30 s)
						// timer started 100,000,000 ticks ago has 200,000,000 left, i.e. 20 s.
						var timeLeft = _cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value);
						if (timeLeft <= 0)
						{
							
							// An expired slot gets its state changed and its duration zeroed, so
							// ProcessesCount no longer counts it; continue skips the blink update
							// until the next pass.
							_cellConditions[i].Value = 3;
							RefreshSlot(i);
							_updateTree.Fire();
							_cellDurations[i].Value = 0;
							continue;
						}

						// Integer division truncates, so 19.9 s shows as 19; the same seconds
						// value sets this slot's dublon speed-up price.
						var seconds = (int)(timeLeft/10000000);
						_view.SetTimer(i, seconds);
						_speedUpCost[i] = Cost.GetInt(seconds);
					}

					_view.SetBlink(i, false);
				}
			}
		}

		/// <summary>
		/// Copies up to three station prices into _costs[1..3]; with Costs of length 2 the result
		/// is [0, c0, c1, 0, 0].
		/// </summary>
		private void SetCosts()
		{
			_costs[0] = 0;
			for (int i = 0; i < 3; i++)
			{
				if (i < _instance.Costs.Length)
				{
					_costs[i + 1] = _instance.Costs[i];
				}
				else
				{
					_costs[i + 1] = 0;
				}
			}
		}

		/// <summary>
		/// Slots marked -1 do not exist for this station and Closed ones are still locked, so full
		/// − buyCells is the number of open slots. Example: states [-1, Empty, Closed, Closed] give
		/// full 3, buyCells 2, index 1, so the price is Costs[0].
		/// </summary>
		private int GetCost()
		{

			var buyCells = 0;
			var full = 0;
			foreach (var cell in _cellConditions)
			{
				if (cell.Value == (int) UIStationUpgradablePanel.CellState.Closed)
					buyCells++;
				if (cell.Value != -1)
					full++;
			}

			return _costs[full - buyCells];
		}

		/// <summary>
		/// A -1 state hides the slot entirely; every other state shows it.
		/// </summary>
		private void ActivateSlots()
		{
			for (var i = 0; i < _cellConditions.Length; i++)
			{
				var active = _cellConditions[i].Value != -1;
				_view.ActivateSlot(i, active);
			}
		}

		/// <summary>
		/// Rebuilds the video speed-up seconds for each occupied output cell by finding the recipe
		/// whose first result is the thing in that cell; cells with no match keep 0.
		/// </summary>
		private void RefreshSpeedUps()
		{
			_speedUpVideos = new int[4];
			for (int i = 0; i < _instance.StorageOutput.Cells.Length; i++)
			{
				if (_instance.StorageOutput.Cells[i].Thing == null) continue;

				StationRecipe tmpAction = _instance.Recipes.FirstOrDefault(r =>
					r.Result[0].Item == _instance.StorageOutput.Cells[i].Thing);
				if (tmpAction == null) continue;
				_speedUpVideos[i] = tmpAction.SpeedUpTime;
			}
		}

		private void Refresh()
		{
			_view.Refresh(_instance.StorageInput);
			_view.Refresh(_instance.StorageOutput);
			RefreshPanel();
		}

		/// <summary>
		/// When every existing slot is locked or busy but one can be bought, the buy prompt
		/// replaces the recipe area.
		/// </summary>
		private void RefreshPanel()
		{
			if (IsEnableToUnlock())
			{
				_view.ShowOpenNewSlot();
				return;
			}

			if (_instance.Manufacture.Recipe == null)
			{
				_view.ResetRecipe();
			}
			else
			{
				var recipe = _instance.Manufacture.Recipe;
				_view.SetRecipe(recipe, _container, GetButtonText(recipe));
			}
		}

		/// <summary>
		/// Invoked through the recipe-select signal subscribed in Listen; the chosen recipe is
		/// stored even when the buy prompt is shown instead.
		/// </summary>
		private void SetRecipe(StationRecipe recipe)
		{
			_instance.Manufacture.Recipe = recipe;

			if (IsEnableToUnlock())
			{
				_view.ShowOpenNewSlot();
				return;
			}

			_view.SetRecipe(recipe, _container, GetButtonText(recipe));
			_updateTree.Fire();
		}

		/// <summary>
		/// Recipes that produce a Region get the unlock label; all others get the make label,
		/// upper-cased.
		/// </summary>
		private string GetButtonText(StationRecipe recipe)
		{
			var key = string.Empty;
			if (recipe.Result[0].Item.Kind == ThingClass.Region)
			{
				key = _localizationManager.Get("Crafting.Unlock");
			}
			else
			{
				key = _localizationManager.Get("Buttons.Make");
			}

			return key.ToUpper();
		}

		/// <summary>
		/// True only when no slot is Empty and at least one is Closed.
		/// </summary>
		private bool IsEnableToUnlock()
		{
			var result = false;
			var emptyIndex = FindEmpty();

			var containsLock = _cellConditions.FirstOrDefault(c => c.Value == (long)UIStationUpgradablePanel.CellState.Closed) != null;

			if (emptyIndex == -1 && containsLock) result = true;

			return result;
		}

		/// <summary>
		/// Collecting and speeding up are refused, with an alert, while the current tutorial step
		/// is below 8.
		/// </summary>
		private bool IsQuestAlreadyBegin()
		{
			Debug.Log("Now tutorial is " + _tutorialManager.CurrentTutorial());
			if (_tutorialManager.CurrentTutorial() < 8)
			{
				ShowPopup("WaitTutorialEnd");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Result handlers are tried in order: a region opens on the map, food or water is consumed
		/// into the player status, and anything else goes to the container, asking for confirmation
		/// first if space is short.
		/// </summary>
		private void OnCollect(int index)
		{
			if (!IsQuestAlreadyBegin())
				return;

			var cell = _instance.StorageOutput.Cells[index];
			if (cell.Thing == null) return;

			if (OnExtendRegion(cell, index)) return;
			if (OnExtendFood(cell, index)) return;

			if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
			{
				// The not-enough-space popup receives the add-to-container action and decides
				// whether to run it.
				_transitions.NotEnoughSpaceOpen.Fire(new Action[] { () => OnExtend(cell, index) });
			}
			else
			{
				OnExtend(cell, index);
			}
		}

		/// <summary>
		/// Passes 1 so the hint shows the plain cell quantity.
		/// </summary>
		private void OnExtend(Cell cell, int index)
		{
			_addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
			OnExtendBase(cell, index, 1);
		}

		/// <summary>
		/// Regions are opened on the radar instead of being stored; consume 0 suppresses the hint.
		/// </summary>
		private bool OnExtendRegion(Cell cell, int index)
		{
			if (cell.Thing.Kind != ThingClass.Region) return false;

			OpenRegion(cell.Thing.Uid.Uid);
			OnExtendBase(cell, index, 0);

			return true;
		}

		private void OpenRegion(string region)
		{
			Debug.Log("[StationUpgradableManager] Open Region --- "+region);
			_radarManager.SetRegionOpen(region);
			
			_onBack.Fire();
		}

		/// <summary>
		/// Returns false for kinds other than Food and Water so OnCollect can try the next handler.
		/// </summary>
		private bool OnExtendFood(Cell cell, int index)
		{
			Status status;
			string statusStorage;
			int count;
			
			switch (cell.Thing.Kind)
			{
				case ThingClass.Food:
					statusStorage = "FoodStorage";
					status = _playerStatus.Hunger;
					count = cell.Thing.OnConsume.Hunger;
					break;
				case ThingClass.Water:
					statusStorage = "WaterStorage";
					status = _playerStatus.Thirst;
					count = cell.Thing.OnConsume.Thirst;
					break;
				default:
					return false;
			}

			// The consume signal fires before the maximum check, so it is sent even when the
			// status is already full.
			_onConsume.Fire(cell.Thing);

			// When the status is full the cell is left untouched and the player is steered
			// instead: to the storage building if it can still be upgraded, to a full alert if it
			// is at its top level, or to a build prompt if it does not exist.
			if (status.IsMaximum)
			{
				var storage = _stationManager.FindStatusStorage(statusStorage);
				if (storage != null)
				{
					var level = storage.Data.First(l => l.Key.Equals("Level")).Value;
					if (level < storage.Upgrades.Length)
					{
						_transitions.GoToStatusStorage.Fire(statusStorage);
					}
					else
					{
						_transitions.Alert.Fire("Full" + statusStorage);
					}
				}
				else
				{
					_transitions.BuildStatusStorage.Fire(statusStorage);
				}

				return true;
			}

			// Adds quantity × per-item value, capped at the maximum; e.g. value 80, quantity 2,
			// hunger 15, max 100 gives min(110, 100) = 100, and the hint shows "+30".
			status.SetValue(Mathf.Min(status.Value + cell.Quantity*count, status.Maximum));
			OnExtendBase(cell, index, count);
			return true;
		}

		/// <summary>
		/// Common tail of every collect path: records the statistic, optionally shows a "+N" hint,
		/// empties the cell, marks the slot Empty and recomputes the next slot via SetNext.
		/// </summary>
		private void OnExtendBase(Cell cell, int index, int consume = 1)
		{
			var statisticsTag = _instance.Name + ".Take.";
			// For these two stations the tag names the first ingredient of the recipe that
			// produced the thing, not the thing itself.
			if (_instance.Name.Equals("FishNet") || _instance.Name.Equals("RainCatcher"))
			{
				statisticsTag += _instance.Recipes.First(r => r.Result[0].Thing.Uid == cell.Thing.Uid.Uid).Consume[0].Thing.Uid;
			}
			else
			{
				statisticsTag += cell.Thing.Uid;
			}

			_statisticsInc.Fire(statisticsTag);
			Debug.Log("[StationUPgradableManager] OnExtendBase StatisticsInc" + statisticsTag);

			if (consume != 0)
			{
				var countText = "+"+cell.Quantity*consume;
				var icon = cell.Thing.Icon;

				_view.ShowHint(index, countText, icon);
			}

			cell.Reset();
			_instance.StorageOutput.Fire();
			_cellConditions[index].Value = (int)UIStationUpgradablePanel.CellState.Empty;
			RefreshSlot(index);
			Refresh();
			SetNext();
		}

		private void OnBack()
		{
			_recipeReset.Fire();
			_instance.Manufacture.Recipe = null;
			Refresh();
			_updateTree.Fire();
		}

		/// <summary>
		/// With no Empty slot, GetCondition picks the alert, preferring a buyable slot over a ready
		/// one over an all-busy station.
		/// </summary>
		private void OnCook()
		{
			var index = FindEmpty();

			if (index == -1)
			{
				var condition = GetCondition();
				switch (condition)
				{
					case Condition.CanBuy:
						ShowPopup("CanBuySlot");
						break;
					case Condition.CanTake:
						ShowPopup("CanTakeItem");
						break;
					case Condition.InProgress:
						ShowPopup("ItemInProgress");
						break;
				}
			}
			else
			{
				// All ingredient counts are checked before anything is removed, so a failed check
				// leaves the container unchanged.
				foreach (var consume in _instance.Manufacture.Recipe.Consume)
				{
					if (_container.Count(consume.Thing) < consume.Amount)
					{
						ShowPopup("NotEnoughProducts");
						return;
					}
				}

				var recipe = _instance.Manufacture.Recipe;

				// The process limit is only checked when this station has no running timer, since
				// an extra slot on an already counted station does not ask for a new process.
				if (ProcessesCount() == 0 && _processesManager.IsLimit())
				{
					_processesManager.ShowNeedMore();
					return;
				}

				if (recipe.Result[0].Item.Kind == ThingClass.Region)
				{
					if (_radarManager.RegionInProgress(recipe.Result[0].Item.Uid.Uid))
					{
						_transitions.Alert.Fire("RegionInProgress");
						return;
					}
				}

				// Each started craft advances the upgrade progress shown by RefreshUpgradePanel.
				_processCount.Value++;
				RefreshUpgradePanel();
				_instance.StorageOutput.Cells[index].Set(recipe.Result[0].Item, recipe.Result[0].Amount, 0);
				_cellConditions[index].Value = (int)UIStationUpgradablePanel.CellState.InProgress;
				var duration = recipe.Duration;
				
				var statisticsTag = _instance.Name + ".Cook.";
				if (_instance.Name.Equals("FishNet")||_instance.Name.Equals("RainCatcher"))
				{
					statisticsTag += recipe.Consume[0].Thing.Uid;
				}
				else
				{
					statisticsTag += recipe.Result[0].Thing.Uid;
				}
				
				_statisticsInc.Fire(statisticsTag);
				Debug.Log("[StationUPgradableManager] OnCook StatisticsInc " + statisticsTag);
				
				foreach (var ingredient in recipe.Consume)
				{
					_container.Remove(ingredient.Thing, ingredient.Amount);
				}

				// Recipe duration is in seconds; e.g. 30 becomes 300,000,000 ticks.
				_cellDurations[index].Value = duration*10000000L;
				_cellTimestamps[index].Value = DateTime.Now.Ticks;
				_speedUpVideos[index] = recipe.SpeedUpTime;

				_instance.Manufacture.Recipe = null;
				_recipeReset.Fire();

				// Runs after the duration is stored so ProcessesCount and FindByOrded already
				// include the new slot.
				RefreshProcessesOnCook(index);

				Refresh();
				RefreshSlot(index);
				SetNext();
			}
		}
		
		/// <summary>
		/// The dublon signal calls OnBuyForMoney only on a successful payment; _index tells it
		/// which slot to open.
		/// </summary>
		private void OnBuy(int index)
		{
			_index = index;
			_dublonSignals.DublonSubtract.Fire(GetCost(), OnBuyForMoney, null, _instance.Name+".buy_craft_cell");
		}
		
		private void OnFirstBuy(int index)
		{
			_index = index;
			_isFirstBuy = true;
			
			_data.SetBool("firstBuy", true);
			// The video result arrives in OnEnoughOnBuy, which ignores anything but success.
			_advertise.ShowVideo("OpenFirstSlot", OnEnoughOnBuy, _instance.Name);
		}

		private void OnBuyForMoney()
		{
			OnEnoughOnBuy(Result.Success);
		}
		
		/// <summary>
		/// Opening a slot changes the open-slot count, so the price for the next slot is
		/// recomputed.
		/// </summary>
		private void OnEnoughOnBuy(Result result)
		{
			if (result != Result.Success) return;

			_cellConditions[_index].Value = (int)UIStationUpgradablePanel.CellState.Empty;
			Refresh();
			RefreshSlot(_index);
			
			_view.SetCostBuyCells(GetCost(), _isFirstBuy);
		}
		
		private void OnSpeedUp(int index)
		{
			
			if (!IsQuestAlreadyBegin())
				return;
			
			_index = index;

			// The video option advertises the recipe's fixed SpeedUpTime, while the dublon option
			// uses the price Step derived from the remaining time.
			var videoSpeedUp = string.Format("- {0}" , TimeUtil.GetHDSFromSecons(_speedUpVideos[_index]));
			
			var data = new SpeedUpPopupManager.Data()
			{
				DublonsCost = _speedUpCost[_index],
				VideoSpeedUp = videoSpeedUp,
				OnDublons = OnSpeedUpDublons,
				OnVideo = OnSpeedUpVideo
			};
            _transitions.SpeedUpPopup.Fire(data);
		}
		
		private void OnSpeedUpDublons()
		{
			_dublonSignals.DublonSubtract.Fire(_speedUpCost[_index], () =>
			{
				// Remaining seconds are rounded up so the speed-up covers the whole timer; e.g.
				// 123,000,000 ticks left (12.3 s) becomes 13.
				var seconds = (long)Math.Ceiling((_cellDurations[_index].Value - (DateTime.Now.Ticks - _cellTimestamps[_index].Value))/10000000d);				
				OnEnoughOnSpeedUp(seconds);
			}, null, _instance.Name+".speedup_craft_cell");	
		}
		
		private void OnSpeedUpVideo()
		{
			var tag = _instance.StorageOutput.Cells[_index].Thing.Uid.Uid;
			_advertise.ShowVideo("speedup.station.craft", result =>
			{
				if (result != Result.Success)
				{
					return;
				}

				// A video shortens the timer by the recipe's SpeedUpTime, which may leave it still
				// running.
				OnEnoughOnSpeedUp(_speedUpVideos[_index]);
			}, tag);
		}

		/// <summary>
		/// Durations are shortened first; if the shortened timer has now run out the slot becomes
		/// Ready and its duration is cleared.
		/// </summary>
		private void OnEnoughOnSpeedUp(long speedUpSecons)
		{
			RefreshProcessesOnSpeedUp(_index, speedUpSecons);
			if (DateTime.Now.Ticks >= _cellDurations[_index].Value + _cellTimestamps[_index].Value)
			{
				_cellConditions[_index].Value = (int)UIStationUpgradablePanel.CellState.Ready;
				_cellDurations[_index].Value = 0;
				SetNext();
			}
			RefreshSlot(_index);
			_onBack.Fire();
			_updateTree.Fire();
		}

		private void ShowPopup(string key)
		{
			_transitions.Alert.Fire(key);
		}

		/// <summary>
		/// The panel expects exactly four slot entries and throws otherwise.
		/// </summary>
		private void RefreshSlots()
		{
			if (_cellConditions.Length != 4)
			{
				throw new Exception("[StationUpgradableMananger] RefreshSlots - длина массива задана неправильно!");
			}
			
			for (int i = 0; i < _cellConditions.Length; i++)
			{
				RefreshSlot(i);
			}
		}

		/// <summary>
		/// Closed and Empty slots clear their item; in-progress and ready slots show the thing, its
		/// quantity and a button label, with the video label for regions.
		/// </summary>
		private void RefreshSlot(int index)
		{
			var condition = (int) _cellConditions[index].Value;
			_view.RefreshSlot(index, condition);
			switch (condition)
			{
				case (int)UIStationUpgradablePanel.CellState.Closed:
				case (int)UIStationUpgradablePanel.CellState.Empty:
					_view.ResetItem(index);
					break;
				case (int)UIStationUpgradablePanel.CellState.InProgress:
				case (int)UIStationUpgradablePanel.CellState.Ready:
					var cell = _instance.StorageOutput.Cells[index];
					if (cell == null)
						return;
					
					string key;
					var quantity = cell.Quantity;
					if (cell.Thing.Kind == ThingClass.Region)
					{
						key = _localizationManager.Get("Station.Chest.VideoSmall").ToUpper();
					}
					else
					{
						key = _localizationManager.Get("Buttons.Take").ToUpper();
					}

					_view.SetItem(index, cell.Thing, quantity, key);
					break;
			}
		}

		/// <summary>
		/// Only the slot with the longest remaining time is registered with ProcessesManager: the
		/// first timer starts one, and a new timer that becomes the longest replaces the previous
		/// longest.
		/// </summary>
		private void RefreshProcessesOnCook(int index)
		{
			if (ProcessesCount() == 1) //Дожен остаться 1 процесс, т.е. первый
			{
				StartProcess(index);
			}
			else
			{
				D.Plain("Max = " + FindByOrded(0)).Green.Log();
				if (index == FindByOrded(0)) //если Id максимального процеса равен index
				{
					D.Plain("Second = " + FindByOrded(1)).Green.Log();
					DeleteProcess(FindByOrded((1))); //Удалить процесс с 1 Id
					StartProcess(FindByOrded(0)); //начать процесс с тем же Id
				}
			}
		}

		/// <summary>
		/// DeleteProcess always runs before a duration is shortened, because ProcessesManager
		/// removes a process by the remaining seconds computed from the current duration.
		/// </summary>
		private void RefreshProcessesOnSpeedUp(int index, long speedUpSeconds)
		{
			if (DateTime.Now.Ticks + speedUpSeconds*10000000 >= _cellTimestamps[index].Value + _cellDurations[index].Value) //произошло ускорение
			{
				if (ProcessesCount() == 1) //остался 1 процесс
				{
					DeleteProcess(index); //удалить процесс
					_cellDurations[index].Value -= speedUpSeconds*10000000;
				}
				else
				{
					D.Plain("Max = " + FindByOrded(0)).Green.Log();
					if (index == FindByOrded(0)) //если Id максимального процеса равен index
					{
						DeleteProcess(FindByOrded(0)); //Удалить процесс с Id максимального
						_cellDurations[index].Value -= speedUpSeconds*10000000;
						D.Plain("Second = " + FindByOrded(0)).Green.Log();
						StartProcess(FindByOrded(0)); //начать процесс со 2 Id по продолжительности (со 2 процесса)
					}
					else //index!=FindMax
					{
						_cellDurations[index].Value -= speedUpSeconds*10000000;
					}
				}
			}
			else
			{
				if (ProcessesCount() == 1)
				{
					DeleteProcess(index);
					_cellDurations[index].Value -= speedUpSeconds*10000000;
					StartProcess(index);
				}
				else
				{
					D.Plain("Max = " + FindByOrded(0)).Green.Log();
					if (index == FindByOrded(0)) //если Id максимального процеса равен index
					{
						DeleteProcess(FindByOrded(0));
						_cellDurations[FindByOrded(0)].Value -= speedUpSeconds*10000000;
						D.Plain("Second = " + FindByOrded(0)).Green.Log();
						StartProcess(FindByOrded(0));
					}
					else
					{
						_cellDurations[index].Value -= speedUpSeconds*10000000;
					}
				}
			}
		}

		/// <summary>
		/// Returns the slot whose remaining ticks rank at the given position, longest first; idle
		/// slots have duration 0 and so rank last with negative values. Example: remaining [50 s,
		/// idle, 120 s, 10 s] gives 2 for position 0 and 0 for position 1; ties return the lowest
		/// index.
		/// </summary>
		private int FindByOrded(int index)
		{
			var cellDurationsCalculated = new long[_cellDurations.Length];

			for (var i = 0; i < cellDurationsCalculated.Length; i++)
			{
				cellDurationsCalculated[i] = _cellDurations[i].Value -
				                             (DateTime.Now.Ticks - _cellTimestamps[i].Value);
			}

			var tmp = cellDurationsCalculated.OrderByDescending(d => d).ToArray()[index];
			for (var i = 0; i < cellDurationsCalculated.Length; i++)
			{
				if (cellDurationsCalculated[i] == tmp)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Passes the remaining whole seconds (truncated) of the slot's timer.
		/// </summary>
		private void StartProcess(int index)
		{
			var seconds = _cellDurations[index].Value - (DateTime.Now.Ticks - _cellTimestamps[index].Value);
			_processesManager.StartProcess(seconds/10000000);
		}

		private void DeleteProcess(int index) //необходимо найти секунды текущего
		{
			var seconds = _cellDurations[index].Value - (DateTime.Now.Ticks - _cellTimestamps[index].Value);
			_processesManager.RemoveProcessByTime(seconds/10000000);
		}

		/// <summary>
		/// A nonzero duration marks a running timer; expiry and speed-up completion set it back to
		/// 0.
		/// </summary>
		private int ProcessesCount()
		{
			return _cellDurations.Count(t => t.Value != 0);
		}

		/// <summary>
		/// Returns the lowest Empty slot index, or -1 when none is free.
		/// </summary>
		private int FindEmpty()
		{
			int idx = -1;

			for (var i = 0; i < _cellConditions.Length; i++)
			{
				if (_cellConditions[i].Value == (int) UIStationUpgradablePanel.CellState.Empty)
				{
					idx = i;
					break;
				}
			}

			return idx;
		}

		private Condition GetCondition()
		{
			for (int i = 0; i < _cellConditions.Length; i++)
			{
				if (_cellConditions[i].Value == (int) UIStationUpgradablePanel.CellState.Closed)
					return Condition.CanBuy;
			}

			for (int i = 0; i < _cellConditions.Length; i++)
			{
				if (_cellConditions[i].Value == (int) UIStationUpgradablePanel.CellState.Ready)
					return Condition.CanTake;
			}

			return Condition.InProgress;
		}

		/// <summary>
		/// Slot entries are picked by substring of the key, so their order in the station data
		/// defines the slot indices; the three scalar entries are matched exactly and are null if
		/// absent.
		/// </summary>
		private void SetData()
		{
			_cellConditions = _instance.Data.Where(d => d.Key.Contains("Cell")).ToArray();
			_cellTimestamps = _instance.Data.Where(d => d.Key.Contains("Timestamp")).ToArray();
			_cellDurations = _instance.Data.Where(d => d.Key.Contains("Duration")).ToArray();
			_recipe = _instance.Data.FirstOrDefault(d => d.Key.Equals("Recipie"));
			_processCount = _instance.Data.FirstOrDefault(d => d.Key.Equals("ProcessCount"));
			_level = _instance.Data.FirstOrDefault(d => d.Key.Equals("Level"));
		}

		/// <summary>
		/// Stores the first Ready slot, else the in-progress slot finishing soonest, else -1.
		/// </summary>
		private void SetNext()
		{
			for (var i = 0; i < _cellConditions.Length; i++)
			{
				if (_cellConditions[i].Value == (int) UIStationUpgradablePanel.CellState.Ready)
				{
					_recipe.Value = i;
					return;
				}
			}

			var minDuration = long.MaxValue;
			var index = -1;

			for (var i = 0; i < _cellConditions.Length; i++)
			{
				if (_cellConditions[i].Value == (int) UIStationUpgradablePanel.CellState.InProgress)
				{
					var timeLeft = _cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value);
					if (timeLeft < minDuration)
					{
						minDuration = timeLeft;
						index = i;
					}
				}
			}

			_recipe.Value = index;
		}

		/// <summary>
		/// The level cap counts upgrades whose Level is not 1, plus one. Below the cap, progress is
		/// processCount / the current upgrade's ProcessCount, e.g. 3 / 10 = 0.3; labels show
		/// current and next level one-based.
		/// </summary>
		private void RefreshUpgradePanel()
		{
			var level = _instance.Upgrades.Count(p => p.Level != 1) + 1;

			if (_level.Value + 1 >= level)
			{
				_view.SetMaxLevel();
			}
			else
			{
				var progress = (float)_processCount.Value / _instance.Upgrades[_level.Value].ProcessCount;
				_view.SetProgress(progress);
			}

			var levelText = _localizationManager.Get("Crafting.Level");
			_view.SetLevel(string.Format(levelText, _level.Value + 1), string.Format(levelText, _level.Value + 2));
		}

		private void OnUpgradeEnabled()
		{
			_onBack.Fire();
			_transitions.Craft.Fire("UprgadeStation");
		}

		private void OnUpgradeDisabled()
		{
			// Offers to buy the upgrade for the current level at its dublon price.
			_transitions.UpgradeForDublons.Fire(_instance.Upgrades[_level.Value].Dublons);
		}
    }
}
