/*
 * Runs the window that opens a prize box in steps, one step per entry of Settings.Costs. Open only
 * stores the container, so it must come before Show, which builds one prize per step from the
 * container's drop cells and wires the close and open buttons once. Each open step pays by that
 * step's cost, then grants a random remaining prize, clears its drop cell and advances the step.
 * Once every step is used, closing removes and destroys the drop container before going back.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using DropContainers.Models;
using Dublons.Signals;
using Installers;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;

namespace Survival.Windows
{
	public class MainBoxOpenManager : AbstractWindowManager, IOpen<Container>
	{
		private readonly UIMainBoxOpenView _view;
		private readonly AdvertiseShow _advertise;
		private readonly Transitions _transitions;
		private readonly DublonSignals _dublonSignals;
		private readonly Settings _settings;
		private readonly AddItem _addItem;
		private readonly DestroyDropContainer _destroyDropContainer;
		private readonly RemoveDropContainer _removeDropContainer;
		private readonly ScreenStateChange _stateChange;
		/// <summary>
		/// Number of prizes opened so far; it indexes Costs, so it runs from 0 up to Costs.Length.
		/// </summary>
		private int _stepOpenPrize;
		private List<PrizeItem> _prizeItems;
		private Container _container;
		private bool _isListen;

		public MainBoxOpenManager(UIMainBoxOpenView view, AdvertiseShow advertise, Transitions transitions, 
			DublonSignals dublonSignals, Settings settings, AddItem addItem, DestroyDropContainer destroyDropContainer,
			RemoveDropContainer removeDropContainer, ScreenStateChange stateChange) : base(view)
		{
			_view = view;
			_advertise = advertise;
			_transitions = transitions;
			_dublonSignals = dublonSignals;
			_settings = settings;
			_addItem = addItem;
			_destroyDropContainer = destroyDropContainer;
			_removeDropContainer = removeDropContainer;
			_stateChange = stateChange;
		}

		public override void Show()
		{
			base.Show();
			CreateWindow();
			ListenWindow();
		}

		public override void Listen()
		{
		}

		private void ShowButtons()
		{
			if (_stepOpenPrize >= _settings.Costs.Length)
			{
				_view.ShowOpenButton(false);
				return;
			}

			_view.SetCoinsButton(_settings.Costs[_stepOpenPrize] != 0, _settings.Costs[_stepOpenPrize]);
			_view.ShowOpenButton(true);
		}

		private void CreateWindow()
		{
			// The prize list is rebuilt on the first show or when every drop cell is still filled;
			// a box whose cells were cleared by earlier opens keeps its list and step.
			if (_prizeItems == null || IsNewContainer())
			{
				_stepOpenPrize = 0;
				_prizeItems = new List<PrizeItem>();
				_view.ClearPrizes();
				for (int i = 0; i < _settings.Costs.Length; i++)
				{
					_prizeItems.Add(CreateItem(i));
				}

				ShowButtons();
			}
		}

		/// <summary>
		/// Any null cell means a prize from this container was already taken, so the container does
		/// not count as new.
		/// </summary>
		private bool IsNewContainer()
		{
			foreach (var cell in _container.ItemsToDrop.Cells)
			{
				if (cell == null)
					return false;
			}

			return true;
		}

		private PrizeItem CreateItem(int index)
		{
			// Prize i comes from drop cell i, so the container needs at least as many cells as
			// Costs has entries.
			Item item = _container.ItemsToDrop.Cells[index].Thing;
			int count = _container.ItemsToDrop.Cells[index].Quantity;
			_view.AddPrizeForShow(item, count);
			return new PrizeItem(item, count) { Index = index };
		}
		
		private void OnClose()
		{
			if (_stepOpenPrize >= _settings.Costs.Length)
			{
				_removeDropContainer.Fire();
				_destroyDropContainer.Fire();
			}
			
			_transitions.Back.Fire();
			_stateChange.Fire(ScreenState.None);
		}

		
		public void ListenWindow()
		{
			// This guard keeps repeated Show calls from subscribing the view twice.
			if (_isListen)
				return;

			_view.ListenWindow(OnClose, OnVideo);
			ShowButtons();
			_isListen = true;
		}
		
		public void UnlistenWindow()
		{
			if (!_isListen)
				return;
			
			_view.UnlistenWindow();
			_isListen = false;
		}

		private void OnVideo()
		{
			// A cost of 0 means the step is paid by watching an advert, -1 means it is free, and
			// any other value is a dublon price, with OnOpen passed as the success callback.
			if (_settings.Costs[_stepOpenPrize] == 0)
			{
				_advertise.ShowVideo("box", OnOpen);
			}
			else if (_settings.Costs[_stepOpenPrize] == -1)
				OnOpen();
			else
				_dublonSignals.DublonSubtract.Fire(_settings.Costs[_stepOpenPrize], OnOpen, null, "open_mainbox");
		}

		private void OnOpen()
		{
			_stepOpenPrize++;
			// rand indexes both _prizeItems and the view's prize list, which stay parallel because
			// both get items in the same order and lose them at the same index.
			int rand = UnityEngine.Random.Range(0, _prizeItems.Count);
			var prizeItem = _prizeItems[rand];
			_addItem.Fire(prizeItem.Item.Uid.Uid, prizeItem.Count);

			_prizeItems.Remove(prizeItem);
			// Nulling the source cell marks the prize as taken, so IsNewContainer no longer treats
			// the box as new.
			_container.ItemsToDrop.Cells[prizeItem.Index] = null;
			_view.RemovePrize(rand);
			ShowButtons();
			
			// Example: with three costs, the first and second opens show the prize window with
			// steps 1 and 2, while the third only hides the open button.
			if (_stepOpenPrize < _settings.Costs.Length)
				_transitions.OpenPrize.Fire(
					new MainBoxPrizeOpenManager.PrizeForMainBox(_stepOpenPrize, prizeItem.Item, prizeItem.Count));
			else
				_view.ShowOpenButton(false);
		}

		public void Open(Container value)
		{
			_container = value;
		}

		public class Transitions
		{
			public readonly OnBack Back;
			public readonly OpenSignal<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox> OpenPrize;
			
			public Transitions(WindowsController window, OnBack onBack)
			{
				Back = onBack;
				OpenPrize = window.Window<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox>();
			}
		}

		private class PrizeItem
		{
			public Item Item;
			public int Count;
			public int Index;

			public PrizeItem(Item item, int count)
			{
				Item = item;
				Count = count;
			}
		}

		[Serializable]
		public class Settings
		{
			public int[] Costs;
		}
	}
}
