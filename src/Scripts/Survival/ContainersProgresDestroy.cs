/*
 * Backpack-style panel that shows the loot of the controller's current container and lets the
 * player take it all or go to a double-reward window. Attach captures Current, builds the slot
 * view and shows each cell with its localized name. Listen then wires take-all and double, and
 * Unlisten and Detach undo those steps. Attach must come before Listen because Listen reads the
 * captured container's name and icon. Take-all fires AddItemGroup with the occupied cells. Its
 * completion callback closes the window, records statistics, resets the screen state and destroys
 * the container through the controller.
 */
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using DefaultNamespace;
using DropContainers.Models;
using DropContainers;
using Installers;
using Statistics.Signals;
using Survival.Views;
using Survival.Views.UIPanels;
using Survival.Windows;
using UnityEngine;
using Survival.Signals;
using Zenject;

namespace Survival.Windows.Panels
{
    public class DropContainerManager : IBackpack, IPanel
    {
        #region ========== Transitions ==========

        /// <summary>
        /// Back closes this panel. DoubleReward opens the double-reward window for a given
        /// container.
        /// </summary>
        public class Transitions
        {
            public readonly OnBack Back;
            public readonly OpenSignal<DoubleRewardManager, Container> DoubleReward;

            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
                DoubleReward = window.Window<DoubleRewardManager, Container>();
            }
        }

        #endregion
        private readonly UIDropContainerPanel _view;
        private readonly Survival.Controllers.DropContainerManager _containerManager;
        private readonly RemoveDropContainer _removeDropContainer;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;
        private readonly StatisticsInc _statisticsInc;
        private readonly ScreenStateChange _stateChange;
        private readonly AdvertiseShow _advertise;
        private readonly AddItemGroup _addItemGroup;

        private Container _current;
        private bool _isWindowOpened;
        /// <summary>
        /// Matches the string the controller passes to Backpack.Fire for Open and Enemy containers.
        /// </summary>
        public string Uid => "DropContainer";
        
        /// <summary>
        /// For example, a container named "Chest" gives the key "Enemy.Chest", and an unnamed one
        /// with uid "crate" gives "Enemy.crate".
        /// </summary>
        private const string FormatId = "Enemy.{0}";
        
        public DropContainerManager(
            UIDropContainerPanel view,
            Survival.Controllers.DropContainerManager containerManager,
            LocalizationManager localization,
            StatisticsInc statisticsInc,
            ScreenStateChange stateChange,
            RemoveDropContainer removeDropContainer,
            AdvertiseShow advertise,
            AddItemGroup addItemGroup,
            Transitions transitions)
        {
            _view = view;
            _containerManager = containerManager;
            _localization = localization;
            _statisticsInc = statisticsInc;
            _transitions = transitions;
            _stateChange = stateChange;
            _removeDropContainer = removeDropContainer;
            _advertise = advertise;
            _addItemGroup = addItemGroup;
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);

            _current = _containerManager.Current;

            _view.Set(_current.ItemsToDrop);
            // The video button is hidden for Enemy containers and for any container already marked
            // doubled.
            _view.ShowVideoButton(_current.Type!=Type.Enemy && !_current.IsDoubled);
            Refresh();
            _isWindowOpened = true;
        }

        private void Refresh()
        {
            for (var i = 0; i < _current.ItemsToDrop.Cells.Length; i++)
            {
                var cell = _current.ItemsToDrop.Cells[i];
                // The localization key is the thing's uid followed by ".Name". For example, uid
                // "rope" gives "rope.Name".
                var name = _localization.Get($"{cell.Thing.Uid}.Name");
                _view.Refresh(i, cell, name,Color.white);
            }
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            var header = _localization.Get(string.Format(FormatId, _current.Name));
            _view.Listen(header,
                Other.UISupport.UISupport.GetSprite(_current.Icon),
                () => { OnTakeAll(1); },
                OnDouble);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }
        
        private void OnTakeAll(int coef)
        {
            // Only cells that hold a thing are passed on, so empty slots are never granted.
            var items = _current.ItemsToDrop.Cells.Where(c => c != null && c.Thing != null).ToArray();
            _addItemGroup.Fire(items,coef,"Backpack",CloseWindow);
        }

        /// <summary>
        /// Closes this panel before opening the double-reward window on the same container.
        /// </summary>
        private void OnDouble()
        {
            _transitions.Back.Fire();
            _transitions.DoubleReward.Fire(_current);
        }

        private void OnCompleteVideo(Advertising.Enums.Result result)
        {
            if (result == Advertising.Enums.Result.Success)
            {
                _view.ShowVideoButton(false);
                foreach (var cell in _current.ItemsToDrop.Cells)
                {
                    if (cell != null && cell.Thing != null)
                    {
                        cell.Put(cell.Thing, cell.Quantity);
                    }
                }

                _current.IsDoubled = true;
                Refresh();
            }
        }
        
        /// <summary>
        /// Statistics read _current.Uid before the controller destroys the container. The panel
        /// closes and the screen state resets before the scene object is removed.
        /// </summary>
        private void CloseWindow()
        {
            _isWindowOpened = false;
            _removeDropContainer.Fire();

            _statisticsInc.Fire("interface.backpack.exit");
            _statisticsInc.Fire("player.loot." + _current.Uid);
            _statisticsInc.Fire("dropcontainers.get");

            _transitions.Back.Fire();
            _stateChange.Fire(Survival.Windows.ScreenState.None);
            _containerManager.Destroy(_current);
        }
    }
}
