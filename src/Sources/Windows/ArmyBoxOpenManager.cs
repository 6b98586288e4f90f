/*
 * Runs the window that opens prizes from a Close2 drop container one step at a time. Show resets
 * the step counter and the buttons. Each press of the open button pays for the current step, with
 * a video when its cost is 0 and with dublons otherwise. The payment's success callback OnOpen
 * advances the step, updates or hides the button and grants one random item. Closing after at
 * least one opening removes and destroys the container.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace;
using Dublons.Signals;
using DropContainers;
using Installers;
using Save.Models;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Things.Models;
using UnityEngine;
using Survival.Views.UIView;
using Random = UnityEngine.Random;
using Type = DropContainers.Type;

namespace Survival.Windows
{
    public class ArmyBoxOpenManager : AbstractWindowManager
    {
        private readonly UIArmyBoxOpenView _view;
        private readonly AdvertiseShow _advertise;
        private readonly DublonSignals _dublonSignals;
        [Serializable]
        public class Settings
        {
            /// <summary>
            /// Price of each opening step, indexed by the step counter, where 0 means the step is
            /// paid with a video. It needs an entry for every step from 0 to MaxPrizes - 1; for
            /// example {0, 5, 10, 20} makes the first opening a video and the next three cost 5, 10
            /// and 20.
            /// </summary>
            public int[] Costs;
            public int MaxPrizes = 4;
        }
        private readonly Settings _settings;
        private readonly Survival.Models.DropContainers _dropContainers;
        private readonly Items _items;
        private readonly AddItem _addItem;
        private readonly RemoveDropContainer _removeDropContainer;
        private readonly DestroyDropContainer _destroyDropContainer;
        private readonly OnBack _onBack;
        private readonly ScreenStateChange _stateChange;

        public ArmyBoxOpenManager(
            UIArmyBoxOpenView view, 
            AdvertiseShow advertise, 
            DublonSignals dublonSignals,
            Settings settings,
            Survival.Models.DropContainers dropContainers,
            Items items, AddItem addItem, RemoveDropContainer removeDropContainer, DestroyDropContainer destroyDropContainer, OnBack onBack,
            ScreenStateChange stateChange) : base(view)
        {
            _view = view;
            _advertise = advertise;
            _dublonSignals = dublonSignals;
            _settings = settings;
            _dropContainers = dropContainers;
            _items = items;
            _addItem = addItem;
            _removeDropContainer = removeDropContainer;
            _destroyDropContainer = destroyDropContainer;
            _onBack = onBack;
            _stateChange = stateChange;
        }
        
        public override void Show()
        {
            base.Show();
            _stepOpenPrize = 0;
            _view.SetCoinsButton(_settings.Costs[0] != 0, _settings.Costs[0]);
            _view.ShowOpenButton(true);
            _view.ClearPrizes();
            
            ListenWindow();
        }

        private bool _isListen;
        /// <summary>
        /// The _isListen flag means repeated calls, such as Show on every opening, subscribe to the
        /// view only once.
        /// </summary>
        public void ListenWindow()
        {
            if(_isListen)
                return;
            
            _view.ListenWindow(OnClose, OnVideo);
            _isListen = true;
        }

        public void UnlistenWindow()
        {
            if(!_isListen)
                return;
            
            _view.UnlistenWindow();
            _isListen = false;
        }

        private void OnClose()
        {
            // A container that was never opened is kept; once any prize was taken it is removed
            // and destroyed.
            if (_stepOpenPrize >= 1)
            {
                _removeDropContainer.Fire();
                _destroyDropContainer.Fire();
            }
            _onBack.Fire();
            _stateChange.Fire(ScreenState.None);
        }
        
        private void OnVideo()
        {
            // OnOpen runs only as the callback of the video or the dublon payment, so the step
            // advances only after the price was paid.
            if (_settings.Costs[_stepOpenPrize] == 0)
                _advertise.ShowVideo("box", OnOpen);
            else
                _dublonSignals.DublonSubtract.Fire( _settings.Costs[_stepOpenPrize], OnOpen, null, "open_close2box");
        }
        
        private int _stepOpenPrize;
        private void OnOpen()
        {
            // With MaxPrizes 4 the fourth opening sets the step to 4 and hides the button; before
            // that the button shows the next step's price.
            _stepOpenPrize++;
            if (_stepOpenPrize >= _settings.MaxPrizes)
                _view.ShowOpenButton(false);
            else 
                _view.SetCoinsButton(_settings.Costs[_stepOpenPrize] != 0, _settings.Costs[_stepOpenPrize]);
            
            var model = _dropContainers.Get(Type.Close2);
            // Random.Range with ints excludes the upper bound, so the index falls in 0 to Count -
            // 1; the content must hold at least one item.
            var item = _items.Get(model.Content.Items[Random.Range(0, model.Content.Items.Count)].Name);
            int count = 1;
            _view.AddPrizeForShow(item, count);
            _addItem.Fire(item.Uid.Uid, count);
        }

        /// <summary>
        /// Left empty; view subscriptions are made by ListenWindow, which Show calls.
        /// </summary>
        public override void Listen()
        {
        }
    }
}
