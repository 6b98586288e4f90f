/*
 * Shows the description of the currently selected inventory cell and picks a sub-panel from the
 * item's kind. The constructor subscribes to selection changes, which hide the open view, and to
 * level unload, which removes both subscriptions.
 */
using Containers.Models;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using LoadLevelManager.Signals;
using Survival.Controllers;
using UnityEngine;
using Things.Enums;
using Things.Models;
using Zenject;

namespace InteractableDescription.Managers
{
	public class ItemDescriptionManager : BaseDescriptionManager
	{
		private readonly SelectionManager _selectionManager;
		private readonly UnloadLevel _unloadLevel;
		private ItemDescriptionView _view;

		public ItemDescriptionManager(
			SelectionManager selectionManager,
			UnloadLevel unloadLevel)
		{
			_selectionManager = selectionManager;
			_unloadLevel = unloadLevel;

			// A change of selection hides the last view shown, so an open panel does not outlive
			// the cell it describes.
			_selectionManager.Listen(Refresh);
			_unloadLevel.Listen(Dispose);
		}

		public override ObjectDescriptionType Type => ObjectDescriptionType.Item;
		public override DescriptionType TypeDescription => DescriptionType.Item;

		private void Dispose()
		{
			_selectionManager.Unlisten(Refresh);
			_unloadLevel.Unlisten(Dispose);
		}

		public override void Show(BaseObjectDescription obj, BaseDescription description)
		{
            try
			{
				_view = (ItemDescriptionView) description;

				// Reads the selected cell rather than obj. A missing selection ends in the
				// NullReferenceException handler below, which logs the message and the stack
				// trace.
				var cell = _selectionManager.Selected;
				var item = cell.Thing;
				var type = ItemDescriptionType.Item;
				// Kinds not listed keep the plain Item layout. For example, Water maps to Food,
				// Build to Station and Weapon to Tools.
				switch (item.Kind)
				{
					case ThingClass.Food:
					case ThingClass.Consumable:
					case ThingClass.Water:
						type = ItemDescriptionType.Food;
						break;
					case ThingClass.Build:
						type = ItemDescriptionType.Station;
						break;
					case ThingClass.Tools:
					case ThingClass.Weapon:
						type = ItemDescriptionType.Tools;
						break;
				}

				var currentView = _view.Init(type, cell.Thing.Uid.Uid, cell.Thing.Icon, (RectTransform) obj.transform);

                // Without a sub-view, the error is logged and obj is not tied to any panel.
                if (currentView == null)
                {
					Debug.LogError($"No Description for {item.Uid}");
					return;
				}

				obj.Init(currentView.transform, currentView.Draw);
			}
			catch (System.NullReferenceException e)
			{
				Debug.LogError($"Null in Show [ItemDescriptionManager] {e.Message}");
				Debug.LogError($"Null in Show [ItemDescriptionManager] {e.StackTrace}");
			}
		}

		private void Refresh()
		{
			// Unity's overloaded bool test also treats a destroyed view as absent.
			if (_view)
				_view.Refresh();
		}
	}
}
