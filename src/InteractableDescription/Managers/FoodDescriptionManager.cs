/*
 * Fills the food panel for an object. The object's name keys the localized title, the description
 * and the item icon, and the object's transform anchors the panel. The object is then tied to the
 * panel before an interface refresh signal fires.
 */
using Acme.Localization.Controllers;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using InteractableInterface.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace InteractableDescription.Managers
{
	public class FoodDescriptionManager : BaseDescriptionManager
	{
		private readonly DescriptionBase _db;
		private readonly LocalizationManager _localization;

		private readonly Items _itemsDb;
		private readonly UpdateInterfaceTree _updateTree;

		public FoodDescriptionManager(
			DescriptionBase db,
			LocalizationManager localization,
			UpdateInterfaceTree updateTree,
			Items itemsDB)
		{
			_db = db;
			_localization = localization;
			_itemsDb = itemsDB;
			_updateTree = updateTree;
		}

		public override ObjectDescriptionType Type => ObjectDescriptionType.Food;
		public override DescriptionType TypeDescription => DescriptionType.Food;

		public override void Show(BaseObjectDescription obj, BaseDescription description)
		{
			// Throws InvalidCastException if a view of another type is passed in.
			var view = (FoodDescription) description;

			var title = _localization.Get(obj.Name, "Name");
			var text = _localization.Get(obj.Name, "Description");
			// obj.transform must be a RectTransform. FoodDescription.Init also reads the current
			// selection to fill its stat rows.
			view.Init(title, text, _itemsDb.Get(obj.Name).Icon, (RectTransform) obj.transform);

			obj.Init(description.transform, description.Draw);
			_updateTree.Fire();
		}
	}
}
