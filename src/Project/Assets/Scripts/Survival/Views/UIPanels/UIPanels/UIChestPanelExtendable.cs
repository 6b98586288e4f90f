/*
 * Declares a chest panel that adds nothing to UIInventoryPanelExtendable, so it behaves exactly
 * like its base while being a separate component type.
 */
#region

using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Controllers;
using Containers.Models;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Save.Models;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;

#endregion

namespace Survival.Views.UIPanels {
    public class UIChestPanelExtendable : UIInventoryPanelExtendable {
    }
}
