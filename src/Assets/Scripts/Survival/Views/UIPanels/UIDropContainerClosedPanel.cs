/*
 * Panel for a closed container. It holds a header, an image, a break button and a slot grid. Set
 * builds one slot per storage cell, Listen fills the header and image and wires the break
 * callback, and Refresh forwards one cell's data to the slot at that index. Set must run before
 * Refresh so the slots exist.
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
using Other.UISupport;

namespace Survival.Views.UIPanels
{
    public class UIDropContainerClosedPanel : AbstractPanel
	{
        [SerializeField] private Text _header;
		[SerializeField] private UIDropContainerDisplay _inventory;
		[SerializeField] private UISimpleButton _onBreak;
		[SerializeField] private Image _image;

		public void Set(IStorage storage)
		{
			_inventory.Initialize(storage);
		}

		public void Listen(string header, Sprite sprite, Action onBreak)
		{
			_header.text = header;
			_image.sprite = sprite;
			_onBreak.Listen(onBreak);
		}

		public void Refresh(int number, Cell cell, string name, Color color)
		{
			_inventory.Refresh(number, cell, name, color);
		}
	}
}
