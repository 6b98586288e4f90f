/*
 * Fills the quest panel with the localized quest title and text, then one step row per quest step
 * taken from the quest's progress. Step labels come from DescriptionBase entries named after the
 * quest and the step number. A progress counter is appended to each label unless the label opts
 * out.
 */
using Acme.Localization.Controllers;
using Acme.Helpers;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using Quests;
using UnityEngine;
using Zenject;

namespace InteractableDescription.Managers
{
	public class QuestDescriptionManager : BaseDescriptionManager
	{
		private readonly DescriptionBase _db;
		private readonly LocalizationManager _localization;
		private readonly QuestManager _questManager;

		public QuestDescriptionManager(
			DescriptionBase db,
			LocalizationManager localization,
			QuestManager questManager
		)
		{
			_db = db;
			_localization = localization;
			_questManager = questManager;
		}

		public override ObjectDescriptionType Type => ObjectDescriptionType.Quest;
		public override DescriptionType TypeDescription => DescriptionType.Quest;

		public override void Show(BaseObjectDescription obj, BaseDescription description)
		{
			var view = (QuestDescription) description;

			var title = _localization.Get("Quest.Name", obj.Name);
			var text = _localization.Get("Quest.Description", obj.Name);
			QuestProgress questProgress = _questManager.GetQuestProgress(obj.Name);
			
			int count = 0;
			foreach (var step in view.Steps)
			{
				// Rows beyond the quest's step count are hidden. For example, 5 rows and 3 steps
				// leave rows 4 and 5 off.
				if (count + 1 > questProgress.Steps.Length)
				{
					step.Deactivate();
					continue;
				}

				StepProgress progress = questProgress.Steps[count];
				
				step.Activate();
				// Entry IDs are 1-based, so the first step of quest "Q" looks up "Q.Step1".
				Description database = _db.GetDescription($"{obj.Name}.Step{count + 1}");
				
				var title2 = _localization.Get(database.TitleKey);
				
				// A trailing '#' marks a label that is shown without a counter. TrimEnd removes
				// every trailing '#'.
				if (title2.EndsWith("#"))
				{
					title2 = title2.TrimEnd('#');
					step.Set(title2, progress.IsFinish);
				}
				else
				{
					// Otherwise the counter is appended, e.g. Now 2 and Need 5 give "label 2/5".
					step.Set($"{title2} {progress.Now}/{progress.Need}", progress.IsFinish);
				}
				count++;
			}
			// Init runs after the rows are set and receives obj.OnHide as the hide callback.
			view.Init(title,text,(RectTransform) obj.transform,obj.OnHide);
			obj.Init(description.transform, description.Draw);
		}
	}
}
