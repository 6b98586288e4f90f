/*
 * Offers a boat interaction on the game screen when the caster finds a UIBoatComponent within the
 * configured distance and layers. Acting on it moves nothing here: it opens the alert attention
 * popup through the Transitions signal with a fixed string argument.
 */
using System;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Installers;
using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Survival.Activities
{
	public class Boat : IActivity
	{
		private UIBoatComponent _current;
		private readonly Settings _settings;
		private readonly Caster _caster;
		private readonly Transitions _transitions;
		private bool _isCheck;

		public Boat(
			Settings settings,
			Caster caster,
			Transitions transitions)
		{
			_settings = settings;
			_caster = caster;
			_transitions = transitions;
		}

		public string Icon { get { return "function_icon_06"; } }

		public int Priority { get { return 500; } }

		public bool IsActual(ScreenState state)
		{
			if (state != ScreenState.Game) return false;
			// The cast runs again on each call, and the presence of its result is what Check later
			// reports.
			_current = _caster.Cast<UIBoatComponent>(_settings.Distance, _settings.RayCastLayer);
			_isCheck = _current != null;
			return _isCheck;
		}

		public void Act()
		{
			_transitions.NoInternet.Fire("NoINternet");
		}

		public bool Check() { return _isCheck; }

		#region Settinngs

		[Serializable]
		public class Settings
		{
			public float Distance = 2.0f;
			public LayerMask RayCastLayer;
			/// <summary>
			/// Per-level upgrade entries, each holding a level, a distance and a speed.
			/// </summary>
			public BoatUpgrade[] Upgrades;

			[Serializable]
			public class BoatUpgrade
			{
				public int Level;
				public int Distance;
				public float Speed;
			}
		}

		#endregion

		public class Transitions
		{
			public readonly OpenSignal<Windows.AlertAttentionPopupManager, string> NoInternet;

			[Inject]
			public Transitions(WindowsController window)
			{
				// The popup signal is obtained once from the windows controller when Transitions
				// is injected.
				this.NoInternet = window.Window<Windows.AlertAttentionPopupManager, string>();
			}
		}
	}
}
