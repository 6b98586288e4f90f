/*
 * Fills a drop-container display from a storage and binds the panel's header, image and two button
 * callbacks. Set initializes the display first, then walks the storage cells by index, attaching
 * an item-description component to each display cell if missing and injecting it through the
 * container only when newly added. Listen and Unlisten pair up the button callbacks, and
 * ShowVideoButton toggles the second button's object.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers;
using Containers.Models;
using DefaultNamespace;
using TMPro;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Windows;
using InteractableDescription.Views;
using Other.UISupport;

namespace Survival.Views.UIPanels
{
    public class UIDropContainerPanel : AbstractPanel
	{
		[SerializeField] private Text _header;
		[SerializeField] private UIDropContainerDisplay _inventory;
		[SerializeField] private UISimpleButton _onTakeAll;
		[SerializeField] private UISimpleButton _onDouble;
		[SerializeField] private Image _image;
		[Inject] private DiContainer _di;
		[Inject] private AdvertiseShow _advertise;
		private bool _conditionVideoButton;

		public void Set(IStorage storage)
		{
			_inventory.Initialize(storage);
			// Indexes the display's cells with the storage's count, so after Initialize the
			// display must hold at least that many cells.
			for (int i = 0; i < storage.Cells.Length; i++)
			{
				var cellObject = _inventory.Cells[i].gameObject;
				var component = cellObject.GetComponent<ItemObjectFindDescription>();
				var added = component == null;
				if (added)
					component = cellObject.AddComponent<ItemObjectFindDescription>();
				component.SetItem(storage.Cells[i].Thing);
				// A component that already exists is reused on later calls and not injected again.
				if (added)
					_di.Inject(component);
			}
		}

		public override void Unlisten()
		{
			_onTakeAll.Unlisten();
			_onDouble.Unlisten();
		}

		public void Listen(string header, Sprite sprite, Action onTakeAll,Action onDouble)
		{
			_onTakeAll.Listen(onTakeAll);
			_onDouble.Listen(onDouble);
			_header.text = header;
			_image.sprite = sprite;
		}

		public void Refresh(int number, Cell cell, string name, Color color)
		{
			_inventory.Refresh(number, cell, name, color);
		}

		public void ShowVideoButton(bool cond)
		{
			_conditionVideoButton = cond;
			_onDouble.gameObject.SetActive(cond);
		}

		private void Update()
		{
		}
	}
}
