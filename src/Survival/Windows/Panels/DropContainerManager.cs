/*
 * Panel for Close-type containers, opened by the controller under the uid "DropContainerClosed".
 * Attach captures Current, and Listen shows the localized header and icon and wires the break
 * button. Breaking records a statistic and requests the "crack" rewarded video. Only a successful
 * result makes the controller turn the container into the Open type, after which this panel closes
 * and the open container panel appears. Any other result leaves the container closed and this
 * panel open.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Adrvertise;
using DefaultNamespace;
using Containers.Models;
using DropContainers;
using DropContainers.Models;
using Installers;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets;
using Statistics.Signals;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class DropContainerManagerClosed : IBackpack, IPanel
    {
        #region ========== Transitions ==========

        public class Transitions
        {
            public readonly OnBack Back;
            public readonly OpenSignal<BackpackManager, string> Backpack;

            public Transitions(WindowsController windows, OnBack onBack)
            {
                Back = onBack;
                Backpack = windows.Window<BackpackManager, string>();
            }
        }

        #endregion

        private readonly UIDropContainerClosedPanel _view;
        private readonly Survival.Controllers.DropContainerManager _containerManager;
        private readonly LocalizationManager _localization;
        private readonly StatisticsInc _statisticsInc;
        private readonly Transitions _transitions;
        private readonly AdvertiseShow _advertise;

        private Container _current;
        private bool _isEnoughToBreak;
        bool _isAdvEnable = false;

        public string Uid => "DropContainerClosed";

        private const string FormatId = "Enemy.{0}";

        public DropContainerManagerClosed(
            UIDropContainerClosedPanel view,
            Survival.Controllers.DropContainerManager containerManager,
            LocalizationManager localization,
            StatisticsInc statisticsInc,
            Transitions transitions,
            AdvertiseShow advertise)
        {
            _view = view;
            _containerManager = containerManager;
            _localization = localization;
            _statisticsInc = statisticsInc;
            _transitions = transitions;
            _advertise = advertise;
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _current = _containerManager.Current;
            _isEnoughToBreak = true;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // Uses the same "Enemy.{name}" header key as the open panel, so both panels show the
            // same title for one container.
            var header = _localization.Get(string.Format(FormatId, _current.Name));
            _view.Listen(header,Other.UISupport.UISupport.GetSprite(_current.Icon), OnBreak);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnBreak()
        {
            _statisticsInc.Fire("player.break." + _current.Uid);
            ShowVideo();
        }

        private void ShowVideo()
        {
            _advertise.ShowVideo("crack", OnCompleteVideoCell, null);
        }

        private void OnCompleteVideoCell(Advertising.Enums.Result advertiseResult)
        {
            // Any result other than Success stops here, leaving the container's type unchanged.
            if (advertiseResult != Advertising.Enums.Result.Success) return;
            // Break runs first. The open panel reads Current, which is still this same container,
            // now of Open type, so that panel shows the video button unless the container is
            // already marked doubled.
            _containerManager.Break(_current);
            _transitions.Back.Fire();
            _transitions.Backpack.Fire("DropContainer");
        }
    }
}
