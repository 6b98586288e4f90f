/*
 * Runs the extendable chest panel for the current station's input storage. Attach binds the view
 * to that storage. Listen registers it with the selection manager and routes view clicks and drags
 * to it. The buy button passes the next cost to the dublon signal, which may open the
 * extend-storage popup or call Next to resize the storage. Attach must run before Listen and
 * Unlisten, since both use the storage it sets.
 */
using System;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers;
using Containers.Controllers;
using Dublons.Signals;
using Survival.Controllers;
using Survival.Drag;
using Survival.Models;
using Survival.Views.UIPanels;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Windows.Panels
{
	public class ChestManagerExtendable : IBackpack
	{
		/// <summary>
		/// Holds the window signal that opens the extend-storage popup with its Data.
		/// </summary>
		public class Transitions
		{
			public readonly OpenSignal<ExtendStoragePopupManager, ExtendStoragePopupManager.Data> NotEnoughSpace;

			public Transitions(WindowsController window)
			{
				NotEnoughSpace = window.Window<ExtendStoragePopupManager, ExtendStoragePopupManager.Data>();
			}
		}
		
		private readonly UIChestPanelExtendable _view;
		private readonly SelectionManager _selection;
		private readonly UIDragItem _dragItem;
		private readonly StationManager _stationManager;
		private readonly ExtendableBackpackSettings _settings;
		private readonly Transitions _transitions;
		private readonly DublonSignals _dublonSignals;
		private readonly ContainersFactory _containersFactory;
		private IStorage _storage;
		/// <summary>
		/// Size and cost of the next extension are written only by RefreshNext. Both stay zero
		/// until it first runs, and they keep their last values once the chest reaches its maximum.
		/// </summary>
		private int _nextSize;
		private int _nextCost;
		
		public string Uid => "ChestExtendable";

		public ChestManagerExtendable(UIChestPanelExtendable view, UIDragItem dragItem,
			StationManager stationManager, ExtendableBackpackSettings settings, 
			Transitions transitions, DublonSignals dublonSignals, ContainersFactory containersFactory, 
			SelectionManager selection)
		{
			_view = view;
			_selection = selection;
			_dragItem = dragItem;
			_stationManager = stationManager;
			_settings = settings;
			_transitions = transitions;
			_dublonSignals = dublonSignals;
			_containersFactory = containersFactory;
		}

		public void Attach(Transform parent)
		{
			_view.Attach(parent);
			_storage = _stationManager.Current.StorageInput;
			_view.SetInventory(_storage);
		}

		public void Detach()
		{
			_view.Detach();
		}

		public void Listen()
		{
			_selection.Register(_storage);
			_selection.Listen(Refresh);
			_view.Listen(OnInventoryClick, OnInventoryDrag, OnBuy, _dragItem);
			// This runs before RefreshNext, so the view first receives the cost held from earlier,
			// which is zero on the first call. RefreshNext then passes the new cost if the chest
			// can still grow.
			_view.Refresh(_nextCost, _storage);
			_selection.Refresh();
			RefreshNext();
			Refresh();
		}

		public void Unlisten()
		{
			_selection.Unlisten(Refresh);
			_selection.Unregister(_storage);
			_view.Unlisten();
		}

		private void OnInventoryClick(int index, IStorage storage)
		{
			_selection.OnClick(index, storage);
		}

		private void OnInventoryDrag(int index, IStorage storage)
		{
			_selection.OnDrag(index, storage);
		}

		private void OnBuy()
		{
			// Passes the cost, OnEnoughDublons, Next and the "chest_extension" tag to the delayed
			// subtract signal; that signal's handler decides which callback runs.
			_dublonSignals.DublonDelayedSubtract.Fire(_nextCost, OnEnoughDublons, Next, "chest_extension");
		}

		private void OnEnoughDublons(Action onNext)
		{
			// The popup gets the continuation as its only action, along with this storage and the
			// "Chest" type.
			var data = new ExtendStoragePopupManager.Data()
			{
				Actions = new[] { onNext },
				Storage = _storage,
				Type = "Chest"
			};
			
			_transitions.NotEnoughSpace.Fire(data);
		}

		private void Next()
		{
			// Resizing by uid changes the cell count, so the view is given the storage again and
			// its listeners are rebound before the next size and cost are computed from the new
			// length.
			_containersFactory.ResizeStorage(_storage.Uid, _nextSize);
			_view.SetInventory(_storage);
			_view.Listen(OnInventoryClick, OnInventoryDrag, OnBuy, _dragItem);
			RefreshNext();
			Refresh();
		}

		private void Refresh()
		{
			_view.Refresh();
		}

		private void RefreshNext()
		{
			// At or above the configured "Chest" maximum, the buy button is hidden and the next
			// size and cost are left unchanged.
			if (_storage.Cells.Length >= _settings.MaxSize("Chest"))
			{
				_view.SetButtonVisible(false);
				return;
			}
			_view.SetButtonVisible(true);
			// The settings supply the next size and cost for the current cell count.
			_settings.Next("Chest", _storage.Cells.Length, out _nextSize, out _nextCost);
			_view.Refresh(_nextCost, _storage);
		}
	}
}
