/*
 * Manages the HUD panel window. On Listen it hooks the view's initialization callback to fire the
 * OnInterfaceInitialized signal, lets the base manager listen to the IHud panels, then attaches
 * the health manager to the view and shows its panel. When Zenject initializes it, it loads the
 * saved game.
 */
using Acme.Gui.Interfaces;
using System.Collections.Generic;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views;
using Survival.Windows.Panels;
using Zenject;

namespace Survival.Windows
{
	public class HudPanelManager : PanelWindowManager<IHud>, IInitializable
	{
		private readonly HudPanelView _view;
		private readonly SaveGameManager _save;
		private readonly OnInterfaceInitialized _onInterfaceInitialized;
		private readonly HealthManager _health;

		public HudPanelManager(HudPanelView view, List<IHud> panels, SaveGameManager save,
			HealthManager health, OnInterfaceInitialized onInterfaceInitialized) : base(view, panels)
		{
			_view = view;
			_save = save;
			_onInterfaceInitialized = onInterfaceInitialized;
			_health = health;
		}

		public override void Listen()
		{
			_view.Listen(OnInitialized);
			base.Listen();
			_view.Attach(_health);
			// The health panel is shown only after the health manager is attached to the view.
			_health.ShowHealthPanel(true);
		}

		private void OnInitialized()
		{
			_onInterfaceInitialized.Fire();
		}

		public override void Unlisten()
		{
			_view.Unlisten();
			base.Unlisten();
		}

		public void Initialize()
		{
			_save.Load();
		}
	}
}
