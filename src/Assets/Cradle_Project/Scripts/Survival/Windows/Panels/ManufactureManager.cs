/*
 * Controls the crafting station panel for whichever station is current when Attach runs. The panel
 * has an input storage filled from the player's stack container, an output storage for results, a
 * recipe list, a progress readout and an ad-backed speed-up. Attach must come before Listen, which
 * registers both storages and filters with the SelectionManager, hooks the view and opens either
 * the recipe list or the craft window. Step advances the station clock about once a second, adding
 * any bonus seconds earned by watching a video. The process manager is told of removed or
 * shortened work when a recipe is dropped or boosted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Advertising;
using Advertising.Enums;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Observer;
using Observer.Interfaces;
using Quests;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using Zenject;


namespace Survival.Windows.Panels
{
	public class ManufactureManager: IBackpack, IStepable, IPanel
	{
		private readonly UIManufacturePanel _view;
		private readonly SelectionManager _selection;
		private readonly AdvertiseShow _advertise;
		private readonly StationManager _stations;
		private readonly StackContainer _container;
		private readonly LocalizationManager _localization;
		private readonly UIDragItem _dragItem;
		private readonly Acme.Analytics.AnalyticsManager _analytics;
		private readonly Transitions _transitions;
		private readonly StatisticsInc _statisticsInc;
		private readonly TutorialManager _tutorialManager;
		private readonly ProcessesManager _processesManager;

		private Save.Models.PlayerJson _player;
		private StationInstance _instance;
		/// <summary>
		/// Bonus seconds per station uid. Finished speed-up videos add to it, and Step adds it to
		/// the clock.
		/// </summary>
		private Dictionary<String, long> _boostTimeDictionary = new Dictionary<string, long>();
		private StationInstance.StoragesStateEnum _outputStorageState;
		/// <summary>
		/// Current time in whole seconds, set in Step.
		/// </summary>
		long seconds;
		private bool _isAdvEnable;
		/// <summary>
		/// Realtime of the last clock advance. It starts at 0, so the first Step after one second
		/// of runtime advances at once.
		/// </summary>
		private float _lastTime;

		public string Uid => "Manufacture";
		
		public ManufactureManager
		(
			UIManufacturePanel view,
			SelectionManager selection,
			AdvertiseShow advertise,
			StationManager stations,
			StackContainer container,
			LocalizationManager localization,
			UIDragItem dragItem,
			Acme.Analytics.AnalyticsManager analytics,
			Transitions transitions,
			StatisticsInc statisticsInc,
			TutorialManager tutorialManager,
			ProcessesManager processesManager
		)
		{
			_view = view;
			_selection = selection;
			_advertise = advertise;
			_stations = stations;
			_container = container;
			_localization = localization;
			_dragItem = dragItem;
			_analytics = analytics;
			_transitions = transitions;
			_statisticsInc = statisticsInc;
			_tutorialManager = tutorialManager;
			_processesManager = processesManager;
		}

		private static bool HasInternet => Application.internetReachability != NetworkReachability.NotReachable;

		public void Attach(Transform parent)
		{
			_view.Attach(parent);
			// Captures the current station; Listen, Unlisten and the filters all use this captured
			// instance.
			_instance = _stations.Current;
		}

		public void Detach()
		{
			_view.Detach();
		}

		public void Listen()
		{
			_selection.PutFilter(PutFilter);
			_selection.Filter(FilterClick);
			_selection.Listen(Refresh);
			_selection.Register(_instance.StorageInput);
			_selection.Register(_instance.StorageOutput);
			
			// Localized under "Station." plus this panel's uid, with the station's name passed as
			// the second argument.
			var name = _localization.Get("Station." + Uid, _instance.Name);
			
			_view.Listen
			(
				name,
				_container.Storage,
				_instance.Recipes,
				OnRecipes,
				OnSpeedUp,
				OnCollect,
				OnRecieptSelect,
				_dragItem
			);
			
			_view.ContainerListen(OnClick, OnDrag, _instance.StorageInput);
			_view.ContainerListen(null, null, _instance.StorageOutput);
			_container.Listen(_view.Refresh);
			
			_selection.Refresh();
			// Called with both storages before StoragesState is read below.
			_instance.IsEmptyStorages(_instance.StorageInput, _instance.StorageOutput);
			_instance.OnStoregesState+= InstanceOnOnStoregesState;
			// An Empty state opens the recipe list; any other state reopens the craft window for
			// the station's current recipe.
			if (_instance.StoragesState == StationInstance.StoragesStateEnum.Empty)
			{
				_view.OpenRecipiesPanel();
			}
			else
			{
				_view.OpenCraftWindow(_instance.Manufacture.Recipe);
			}
			Refresh();
		}

		public void Unlisten()
		{
			
			_selection.PutUnfilter(PutFilter);
			_selection.Unfilter(FilterClick);
			_selection.Unlisten(Refresh);
			_selection.Unregister(_instance.StorageInput);
			_selection.Unregister(_instance.StorageOutput);
			
			_view.ContainerUnlisten(_instance.StorageInput);
			_view.ContainerUnlisten(_instance.StorageOutput);
			_view.Unlisten();
			
			_container.Unlisten(_view.Refresh);
			_instance.OnStoregesState -= InstanceOnOnStoregesState;
		}

		private void InstanceOnOnStoregesState(StationInstance.StoragesStateEnum storagesStateEnum)
		{
			if (storagesStateEnum == StationInstance.StoragesStateEnum.Empty)
			{
				_view.ShowRecipiesButton();
			}
		}

		/// <summary>
		/// Returns every input stack to the stack container and empties its cell before switching
		/// to the recipe at index.
		/// </summary>
		private void OnRecieptSelect(int index)
		{
			foreach (var cell in _instance.StorageInput.Cells)
			{
				if (cell.Thing == null)
				{
					continue;
				}

				_container.Put(cell.Thing.Uid, cell.Quantity);
				cell.Reset();
			}

			_instance.SetRecipe(index);
			_view.OpenCraftWindow(_instance.Recipes[index]);
			
			if (_instance.StoragesState == StationInstance.StoragesStateEnum.Empty)
			{
				_view.ShowRecipiesButton();
			}
		}

		/// <summary>
		/// Put filter. The output storage never accepts items. For the input storage, a filled cell
		/// needs a chosen recipe and a selected slot holding the same thing uid, and the combined
		/// count must fit one stack: with stack size 20, adding 12 to 10 is refused. Everything
		/// else passes.
		/// </summary>
		private bool PutFilter(Cell cell, int index, CellContainer storage)
		{
			if (_instance != null && _instance.StorageOutput != null)
			{
				if (storage != null && ReferenceEquals(storage.Storage,_instance.StorageOutput))
				{
					return false;
				}

				if (storage.Storage.Uid == _instance.StorageInput.Uid && cell != null && cell.Thing != null)
				{
					if (_instance.Manufacture.Recipe == null)
					{
						return false;
					}

					var slot = storage.Storage.Selected;
					if (slot == null || slot.Thing == null || slot.Thing.Uid.Uid != cell.Thing.Uid.Uid)
					{
						return false;
					}

					if (cell.Thing == null)
					{
						return true;
					}

					if (cell.Quantity + slot.Quantity > slot.Thing.StackSize)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Click filter. The output storage is refused. In the input storage the slot index also
		/// indexes the recipe's Consume list, so a thing passes only into the slot of its matching
		/// ingredient. It also needs the slot to be empty or the sum to fit one stack.
		/// </summary>
		private bool FilterClick(Cell cell, int index, CellContainer storage)
		{
			if (_instance != null && _instance.StorageOutput != null && storage != null)
			{
				if (storage.Storage.Uid == _instance.StorageOutput.Uid)
				{
					return false;
				}

				if (storage.Storage.Uid == _instance.StorageInput.Uid && cell != null && cell.Thing != null)
				{
					var ingredient = _instance.Manufacture.Recipe.Consume[index];
					var slotCell = storage.Storage.Cells[index];
					if (ingredient.Thing.Uid != cell.Thing.Uid.Uid)
					{
						return false;
					}

					if (slotCell.Thing == null)
					{
						return true;
					}

					if (slotCell.Quantity + cell.Quantity > cell.Thing.StackSize)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Moves each output stack that fits into the stack container; stacks without room stay in
		/// their cells. Then the selection, the output storage and a collect statistic are fired.
		/// </summary>
		private void OnCollect()
		{
			foreach (var cell in _instance.StorageOutput.Cells)
			{
				if (cell.Thing == null)
				{
					continue;
				}

				if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
				{
					continue;
				}

				_container.Put(cell.Thing.Uid, cell.Quantity);
				cell.Reset();
			}

			_selection.Refresh();
			_instance.StorageOutput.Fire();
			_statisticsInc.Fire("interface.backpack.collectall");
		}

		/// <summary>
		/// Going back to the recipe list is allowed only while the output storage is empty. On
		/// success the input is returned, the recipe list opens and the queued process time is
		/// removed; a full inventory raises the "FullInventory" alert instead.
		/// </summary>
		private void OnRecipes()
		{
			if (!IsCooking())
			{
				if (DropInputContainer())
				{
					_view.OpenRecipiesPanel();
					RemoveProcess(true);
				}
				else
				{
					Debug.Log("Inventory is full");
					_transitions.Alert.Fire("FullInventory");
				}
				
				_selection.Refresh();
			}
			else
			{
				Debug.Log("Now coooking");
				_transitions.Alert.Fire("IsCooking");
			}
		}

		/// <summary>
		/// Returns false at the first stack without room; stacks moved before it stay in the
		/// container.
		/// </summary>
		private bool DropInputContainer()
		{
			foreach (var cell in _instance.StorageInput.Cells)
			{
				if (cell.Thing == null)
				{
					continue;
				}

				if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
				{
					return false;
				}

				_container.Put(cell.Thing.Uid, cell.Quantity);
				cell.Reset();
			}

			return true;
		}

		private bool IsCooking()
		{
			return _instance.StorageOutput.Cells.Any(f => f.Thing != null);
		}

		private void Refresh()
		{
			_view.Refresh(_instance.StorageInput);
			_view.Refresh(_instance.StorageOutput);
			// SetActiveCollect runs only when the output state differs from the cached one, and it
			// shows Collect while the state is FilledOut.
			var current = _instance.IsEmptyStorages(_instance.StorageOutput);
			if (_outputStorageState != current)
			{
				var isFilledItemsInOutputStorage = current == StationInstance.StoragesStateEnum.FilledOut;
				_view.SetActiveCollect(isFilledItemsInOutputStorage);
				_outputStorageState = current;
			}
		}

		public bool IsPaused => !_view.gameObject.activeInHierarchy;

		public void Step()
		{
			if (_view == null || _view.RecipieWindowOpen)
			{
				return;
			}

			// The speed-up button needs an actual recipe, a ready video and tutorial step 5 or
			// later; the second argument flags missing internet.
			_view.ShowButtonSpeedUp(_stations.Current.Manufacture.RecipeIsActual() && _advertise.IsVideoReady() && _tutorialManager.CurrentTutorial() >= 5, !HasInternet);
			
			// Runs at most about once per realtime second while the craft window is open.
			if (Time.realtimeSinceStartup - _lastTime > 1f)
			{
				var dif = (int)(Time.realtimeSinceStartup - _lastTime);
				if (dif > 0)
				{
					// File time counts 100-nanosecond ticks, so dividing by 10,000,000 gives whole
					// seconds. The station is then refreshed as if that many bonus seconds later.
					seconds = DateTime.UtcNow.ToFileTimeUtc() / 10000000;
					long bonusTime;
					_boostTimeDictionary.TryGetValue(_stations.Current.Uid, out bonusTime);
					_stations.Current.Refresh(seconds + bonusTime);
					_lastTime = Time.realtimeSinceStartup;
				}

				// use for tutorial
				var recipe = _stations.Current.Manufacture.Recipe;
				if (recipe != null && recipe.Result != null && recipe.Result.Length > 0 && recipe.Result[0].Thing.Uid == "FishFried")
				{
					// The fried-fish recipe takes 3 before tutorial step 5 and 180 afterwards.
					_stations.Current.Manufacture.Recipe.Duration = _tutorialManager.CurrentTutorial() < 5 ? 3 : 180;
				}

				var duration = _stations.Current.Manufacture.Recipe.Duration;
				var estimaged = _stations.Current.Manufacture.Estimaged;
				// Estimaged over duration gives the progress ratio: 45 of 180 gives 0.25.
				_view.Set(estimaged, estimaged / (float)(duration));
				Refresh();
			}
		}

		private void OnClick(int index, IStorage storage)
		{
			_selection.OnClick(index, storage);
		}

		/// <summary>
		/// A successful drag of a filled slot is counted under the station name, ".Input." and the
		/// thing uid.
		/// </summary>
		private void OnDrag(int index, IStorage storage)
		{
			if (_selection.OnDrag(index, storage) && storage.Cells[index].Thing != null)
			{
				_statisticsInc.Fire(_instance.Name + ".Input." + storage.Cells[index].Thing.Uid.Uid);
			}
		}
		
		private void OnSpeedUp()
		{
			if (!_stations.Current.Manufacture.RecipeIsActual())
			{
				return;
			}
			
			Debug.Log("Видосик показываем");
			_advertise.ShowVideo("craft", OnCompleteVideo);
		}

		/// <summary>
		/// Only a finished video counts. The current Estimaged is read before RemoveProcess and
		/// added to the station's bonus, so the next clock advance jumps ahead by that amount.
		/// </summary>
		private void OnCompleteVideo(Result result)
        {
            if (result != Result.Finished)
            {
                return;
            }

			var estimaged = _stations.Current.Manufacture.Estimaged;
			RemoveProcess(false);

			long bonusTime;
			if (_boostTimeDictionary.TryGetValue(_stations.Current.Uid, out bonusTime))
			{
				bonusTime += estimaged;
				_boostTimeDictionary[_stations.Current.Uid] = bonusTime;
			}
			else
			{
				_boostTimeDictionary.Add(_stations.Current.Uid, estimaged);
			}
			
			var properties = new Dictionary<string, object>
			{
				{ "name", _instance.Name }
			};
			_analytics.Event("station.boost", properties);
		}

		/// <summary>
		/// Total queued time is the remaining steps minus one, times the duration, plus Estimaged:
		/// 3 steps, duration 60 and Estimaged 20 give 140. Forced removal drops all 140. A boost
		/// with more than one step cuts it to 120, and a boost on the last step removes the 20.
		/// </summary>
		private void RemoveProcess(bool necessarily)
		{
			var estimaged = _stations.Current.Manufacture.Estimaged;
			var allTime = (_instance.CalculateSteps - 1) * _stations.Current.Manufacture.Duration + estimaged;
			if (necessarily)
			{
				_processesManager.RemoveProcessByTime(allTime);
			}
			else if (_instance.CalculateSteps > 1)
			{
				_processesManager.DecreaseProcessByTime(allTime, allTime - estimaged);
			}
			else
			{
				_processesManager.RemoveProcessByTime(estimaged);
			}
			
		}
		
		/// <summary>
		/// Alert popup signal carrying the message key.
		/// </summary>
		public class Transitions
		{
			public readonly OpenSignal<AlertPopupManager, string> Alert;

			public Transitions(Acme.Gui.Controllers.WindowsController window)
			{
				Alert = window.Window<AlertPopupManager, string>();
			}
		}
	}
}
