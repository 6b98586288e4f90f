/*
 * Runs the station panel for a Christmas tree. When every input slot holds its recipe amount,
 * collecting consumes the ingredients and rolls gifts into two output cells plus a dublon amount
 * stored in station data. Attach must run before Listen, since it captures the current station and
 * its tree view, whose decorations follow the filled slots. The selection manager routes clicks
 * and drops through two filters. Taking the gifts moves them into the stack container, adds
 * dublons to the saved player, clears the per-cell advert flags and closes the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Construct.Model;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
	public class ChristmasManager : IBackpack
	{
		public class Transitions
		{
			public readonly OnBack Back;

			[Inject]
			public Transitions(WindowsController window, OnBack onBack)
			{
				Back = onBack;
			}
		}

		private readonly UIChristmasPanel _view;
		private readonly SelectionManager _selection;
		private readonly AdvertiseShow _advertise;
		private readonly StationManager _stations;
		private readonly StackContainer _container;
		private readonly LocalizationManager _localization;
		private readonly UIDragItem _dragItem;
		private readonly AnalyticsManager _analytics;
		private readonly Builder _builder;
		private readonly BackpackClose _backpackClose;
		private readonly ScreenStateChange _stateChange;
		private readonly Transitions _transitions;
		private readonly ChristmasGifts _gifts;
		private readonly SaveGameManager _save;
		/// <summary>
		/// Output slot index whose advert was requested; it is read back when the video completes.
		/// </summary>
		private int _clicked;
		private StationInstance _instance;
		private ChristmasTreeView _tree;
		/// <summary>
		/// True when every input slot meets its recipe amount; Refresh recomputes it and OnCollect
		/// checks it.
		/// </summary>
		private bool _isButtonActive = false;
			
		public string Uid => "Christmas";

		public ChristmasManager(UIChristmasPanel view, SelectionManager selection, AdvertiseShow advertise,
			StationManager stations, StackContainer container, LocalizationManager localization, 
			UIDragItem dragItem, AnalyticsManager analytics, Builder builder, BackpackClose backpackClose,
			ScreenStateChange stateChange, Transitions transitions, ChristmasGifts gifts, SaveGameManager save)
		{
			_view = view;
			_selection = selection;
			_advertise = advertise;
			_stations = stations;
			_container = container;
			_localization = localization;
			_dragItem = dragItem;
			_analytics = analytics;
			_builder = builder;
			_backpackClose = backpackClose;
			_stateChange = stateChange;
			_transitions = transitions;
			_gifts = gifts;
			_save = save;
		}
		
		public void Attach(Transform parent)
		{
			_view.Attach(parent);
			_instance = _stations.Current;
			_tree = FindTree();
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
			
			string title = _localization.Get("Station."+Uid, _instance.Name);
			_view.Listen(title, OnCollect, OnTakeGiftAndClose, OnOpenCell, _dragItem, _instance.StorageOutput);
			_view.ContainerListen(OnClick, OnDrag, _instance.StorageInput);
			_selection.Refresh();

			// The panel always works on the first recipe; input slot i holds ingredient i of that
			// recipe.
			_instance.Manufacture.Recipe = _instance.Recipes[0];
			// A filled first output cell means gifts were generated but not taken, so the panel
			// reopens on the take-gifts view.
			if (_instance.StorageOutput.Cells[0].Thing != null)
			{
				_view.OpenTakeGiftsWindow(_instance.StorageOutput.Cells, (int)(_instance.Data.First(x => x.Key == "Dublons").Value));
			}
			else
			{
				_view.OpenCraftWindow(_instance.Manufacture.Recipe);
			}

			for (int i = 0; i < 2; i++)
			{
				// FirstOrDefault lets a station without the Cell entries load; elsewhere First is
				// used and expects those entries to exist.
				LongEntry longEntry = _instance.Data.FirstOrDefault(f => f.Key == "Cell" + i);
				if (longEntry != null && longEntry.Value == 1)
				{
					_view.Deactivate(i, true);
				}
			}
			
			Refresh();
		}
	
		public void Unlisten()
		{
			_selection.PutUnfilter(PutFilter);
			_selection.Unfilter(FilterClick);
			_selection.Unlisten(Refresh);
			_selection.Unregister(_instance.StorageInput);
			_view.ContainerUnlisten(_instance.StorageInput);
			_view.Unlisten();
		}
		
		// Смотрят рекламу
		private void OnOpenCell(int index)
		{
			_clicked = index;
			_advertise.ShowVideo("christmas", OnCompleteVideoCell);
		}

		// Завершение просмотра рекламы
		private void OnCompleteVideoCell(Result advertiseResult)
		{
			if (advertiseResult != Result.Success)
				return;
			
			string id = "Cell" + _clicked;
			// The flag is stored in station data so that Listen can restore the slot state, and
			// OnTakeGiftAndClose resets it.
			_instance.Data.First(x => x.Key == id).Value = 1;
			_view.Deactivate(_clicked, false);
			
			Dictionary<string, object> customParams = new Dictionary<string, object>
			{
				{"containerindex",_clicked.ToString()}
			};
			_analytics.Event("station.container.open", customParams);
		}
		
		// Поиск елки
		public ChristmasTreeView FindTree()
		{
			// The tree is looked up by the station uid with its first character removed.
			ChristmasTreeView tree = _builder.Find(_instance.Uid.Remove(0, 1)).GetComponent<ChristmasTreeView>();
			return tree;
		}
		
		// Фильтр
		private bool PutFilter(Cell cell, int index, CellContainer storage)
		{
			// Only drops into this station's input storage are checked: the thing must match the
			// storage's selected cell, and the combined stack must fit, so 7 plus 4 with a stack
			// size of 10 is rejected.
			if (storage.Storage.Uid == _instance.StorageInput.Uid && cell != null && cell.Thing != null)
			{
				if (_instance.Manufacture.Recipe == null)
					return false;

				Cell cell1Selected = storage.Storage.Selected;
				if (cell1Selected == null || cell1Selected.Thing == null || cell1Selected.Thing.Uid.Uid != cell.Thing.Uid.Uid)
					return false;

				if (cell.Thing == null)
					return true;

				if (cell.Quantity + cell1Selected.Quantity > cell1Selected.Thing.StackSize)
					return false;
			}

			return true;
		}
		
		private bool FilterClick(Cell cell, int index, CellContainer storage)
		{
			// A click into input slot index is accepted only for that slot's recipe ingredient,
			// and only if the existing stack plus the incoming one stays within the stack size.
			if (storage.Storage.Uid == _instance.StorageInput.Uid && cell != null && cell.Thing != null)
			{
				Ingredient ingredient = _instance.Manufacture.Recipe.Consume[index];
				Cell cellInStorage = storage.Storage.Cells[index];
				if (ingredient.Thing.Uid != cell.Thing.Uid.Uid)
					return false;

				if (cellInStorage.Thing == null)
					return true;

				if (cellInStorage.Quantity + cell.Quantity > cell.Thing.StackSize)
					return false;
			}

			return true;
		}

		// Собрать
		public void OnCollect()
		{
			if (_isButtonActive)
			{
				GenerateGifts();
				// Each input slot i loses exactly the amount of ingredient i; GenerateGifts runs
				// first and overwrites both output cells.
				for (int i = 0; i < _instance.Recipes[0].Consume.Length; i++)
				{
					_instance.StorageInput.Cells[i].Remove(_instance.Recipes[0].Consume[i].Amount);
				}
				_selection.Refresh();
				_view.OpenTakeGiftsWindow(_instance.StorageOutput.Cells, (int)(_instance.Data.First(x => x.Key == "Dublons").Value));
			}
		}

		// Забрать и закрыть
		private void OnTakeGiftAndClose()
		{
			Cell cell = _instance.StorageOutput.Cells[0];
			// Gifts that do not fit in the container stay in the output cell, so the next Listen
			// opens the take-gifts view again.
			if (_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
			{
				_container.Put(cell.Thing.Uid, cell.Quantity);
				cell.Reset();
			}

			cell = _instance.StorageOutput.Cells[1];
			// The second gift, and below it the dublons, are claimed only when the view reports
			// the matching video button as not enabled.
			if (!_view.IsVideoButtonEnable(1) && cell.Thing != null)
			{
				if (_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
				{
					_container.Put(cell.Thing.Uid, cell.Quantity);
					cell.Reset();
				}
			}

			if (!_view.IsVideoButtonEnable(0))
			{
				_save.GetPlayer().Dublon += (int)(_instance.Data.First(x => x.Key == "Dublons").Value);
			}

			// устанавливаем их на 0 чтобы следующий раз они были активны
			for (int i = 0; i < 2; i++)
			{
				string name = "Cell" + i;
				_instance.Data.First(x => x.Key == name).Value = 0;
			}
			
			_selection.Refresh();
			_instance.StorageOutput.Fire();
			_view.OpenCraftWindow(_instance.Recipes[0]);
			_backpackClose.Fire();
			_stateChange.Fire(ScreenState.None);
			_transitions.Back.Fire();
		}

		// Обновить
		private void Refresh()
		{
			_isButtonActive = true;
			
			// Есть ли все ингридиенты для крафта
			for (int i = 0; i < _instance.Recipes[0].Consume.Length; i++)
			{
				// Example: with amounts 3 and 2 and quantities 3 and 1, the loop stops at slot 1
				// and leaves collect inactive.
				if (_instance.StorageInput.Cells[i].Quantity < _instance.Recipes[0].Consume[i].Amount)
				{
					_isButtonActive = false;
					break;
				}
			}

			RefreshToys();
			_view.SetActiveCollect(_isButtonActive);
			_view.Refresh(_instance.StorageInput);
			_view.Refresh(_instance.StorageOutput);
		}

		private void RefreshToys()
		{
			for (int i = 0; i < _instance.Recipes[0].Consume.Length; i++)
			{
				// Each tree decoration mirrors one ingredient slot and is shown only once that
				// slot holds the full amount.
				if (_instance.StorageInput.Cells[i].Quantity < _instance.Recipes[0].Consume[i].Amount)
				{
					_tree.Hide(i);
				}
				else
				{
					_tree.Show(i);
				}
			}
		}
	
		public void GenerateGifts()
		{
			// Unity's integer Random.Range excludes its upper bound, so the first gift gets 1 to 4
			// items, the second 10 to 19, and the dublons 50 to 149; the gift list must not be
			// empty.
			int index = UnityEngine.Random.Range(0, _gifts.List.Count);
			ThingType uid = _gifts.List[index];
			int count = UnityEngine.Random.Range(1, 5);
			Item thing = _gifts.Get(uid);
			_instance.StorageOutput.Cells[0].Set(thing, count, 0);
			
			index = UnityEngine.Random.Range(0, _gifts.List.Count);
			uid = _gifts.List[index];
			count = UnityEngine.Random.Range(10, 20);
			thing = _gifts.Get(uid);
			_instance.StorageOutput.Cells[1].Set(thing, count, 0);

			count = UnityEngine.Random.Range(50, 150);
			_instance.Data.First(x => x.Key == "Dublons").Value = count;
		}
		
		private void OnClick(int index, IStorage storage)
		{
			// Clicks and drags from the container view go to the selection manager unchanged.
			_selection.OnClick(index, storage);
		}

		private void OnDrag(int index, IStorage storage)
		{
			_selection.OnDrag(index, storage);
		}
	}
}
