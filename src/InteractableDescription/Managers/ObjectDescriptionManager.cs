/*
 * Shows a simple title-and-text panel for an object. The object's name selects a DescriptionBase
 * entry whose title and text keys are localized. The panel is then anchored at the object and tied
 * to it.
 */
using Acme.Localization.Controllers;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using Quests;
using UnityEngine;
using Zenject;

namespace InteractableDescription.Managers
{
	public class ObjectDescriptionManager : BaseDescriptionManager
	{
		private readonly DescriptionBase _db;
		private readonly LocalizationManager _localization;

		public ObjectDescriptionManager(DescriptionBase db, LocalizationManager localization)
		{
			_db = db;
			_localization = localization;
		}

		public override ObjectDescriptionType Type => ObjectDescriptionType.Standart;
		public override DescriptionType TypeDescription => DescriptionType.Simple;

		public override void Show(BaseObjectDescription obj, BaseDescription description)
		{
			// Expects an entry whose ID equals obj.Name. GetDescription returns the default value
			// when no such entry exists.
			var database = _db.GetDescription(obj.Name);

			var title = _localization.Get(database.TitleKey);
			var text = _localization.Get(database.TextKey);
		
			var simple = (SimpleDescription) description;
			simple.Init(title, text, (RectTransform) obj.transform);
			
			obj.Init(description.transform, description.Draw);
		}
	}
}
