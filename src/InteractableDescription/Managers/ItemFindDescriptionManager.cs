/*
 * Shows the item-find panel for an object, using the object's own name and icon instead of the
 * current selection. It shares ItemDescriptionView with the item manager and drops its unload
 * subscription when the level unloads.
 */
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using LoadLevelManager.Signals;
using UnityEngine;
using Zenject;

namespace InteractableDescription.Managers
{
	public class ItemFindDescriptionManager : BaseDescriptionManager
	{
		private readonly UnloadLevel _unloadLevel;
		private ItemDescriptionView _view;

		public ItemFindDescriptionManager(
			UnloadLevel unloadLevel)
		{
			_unloadLevel = unloadLevel;
			_unloadLevel.Listen(Dispose);
		}

		public override ObjectDescriptionType Type => ObjectDescriptionType.ItemFind;
		public override DescriptionType TypeDescription => DescriptionType.Item;

		private void Dispose()
		{
			_unloadLevel.Unlisten(Dispose);
		}

		public override void Show(BaseObjectDescription obj, BaseDescription description)
		{
			_view = (ItemDescriptionView) description;

			// The layout is fixed: this manager never looks at the item kind.
			const ItemDescriptionType type = ItemDescriptionType.ItemFind;
			var currentView = _view.Init(type, obj.Name, obj.Icon, (RectTransform) obj.transform);
			
			// The error is logged and Show returns, so obj keeps no link to a panel.
			if (currentView == null)
			{
				Debug.LogError($"No Description for {obj.Name}");
				return;
			}

			obj.Init(currentView.transform, currentView.Draw);
		}
	}
}
