/*
 * Handles link-type descriptions. A pause signal toggles a flag that makes Show return at once;
 * otherwise Show splits the object name into dot-separated parts. Private helpers open the station
 * panel whose station matches a name, fill a link view from localized text, or open crafting with
 * an item key.
 */
using System;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers.Models;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using LocalPushNotification.StationPush;
using Quests;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows.Panels;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;

namespace InteractableDescription.Managers
{
	public class LinkDescriptionManager : BaseDescriptionManager
	{
		private readonly LocalizationManager _localization;
		private readonly HudControlsManager _hudControlsManager;

		private readonly OpenStation _openStation;
		private readonly TutorialManager _tutorialManager;
		private bool _isPause;
		public LinkDescriptionManager(
			LocalizationManager localization,
			HudControlsManager controlsTransition,
			OpenStation openStation,
			TutorialManager tutorialManager,
			Pause pause)
		{
			_localization = localization;
			_hudControlsManager = controlsTransition;
			_openStation = openStation;
			_tutorialManager = tutorialManager;
			// The constructor subscribes to pause, so the flag follows every pause and resume.
			pause.Listen(OnPause);
		}

		public override ObjectDescriptionType Type => ObjectDescriptionType.Link;

		public override DescriptionType TypeDescription => DescriptionType.Link;

		public override void Show(BaseObjectDescription obj, BaseDescription description)
		{
			if (_isPause) return;
			// RemoveEmptyEntries drops empty parts, e.g. "A..B" gives the two parts "A" and "B".
			var data = obj.Name.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
			switch (data[0])
			{
			}
		}

		private void ShowStationReciept(string data)
		{
			// Scans every loaded UIStationComponent and fires OpenStation for the first one whose
			// Station equals data. If nothing matches, nothing happens.
			var components = UnityEngine.Object.FindObjectsOfType<UIStationComponent>();

			foreach (var component in components)
			{
				if (!component.Station.Equals(data)) continue;
				_openStation.Fire(component);
				return;
			}
		}

		private void ShowItemDescription(string key, BaseObjectDescription obj, BaseDescription description)
		{
			// key selects the Name and Description fields in localization, and the view is
			// anchored at obj's transform.
			var title = _localization.Get(key, "Name");
			var text = _localization.Get(key, "Description");
			var linkDescription = (LinkDescription) description;
			linkDescription.Init(title, text, obj.transform);

			obj.Init(description.transform, description.Draw);
		}
		private void ShowItemInCraft(string[] data)
		{
			var key = String.Empty;
			// The key is passed on only after the tutorial is done and only when a second part
			// exists. Otherwise crafting opens with an empty key. For example, the parts {"A","B"}
			// pass "B" once the tutorial is finished.
			if (_tutorialManager.GetJson().IsTutorialDone && data.Length != 1)
			{
				key = data[1];
			}

			_hudControlsManager.OnCrafting(key);
		}
		private void OnPause(bool onPause)
		{
			_isPause = onPause;
		}
	}
}
