#region

using Acme.Gui.Abstractions;
using Acme.Helpers;
using Buildings.Models;
using Buildings.StorageItem.Controllers;
using Buildings.StorageItem.Signals.InternalSignal;
using Buildings.StorageItem.Views;
using Containers.Controllers;
using Containers.Models;
using Controllers.EventControllers;
using FreeBonus.Procces;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Save.Models;
using Survival.Controllers;
using Survival.Enums;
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
