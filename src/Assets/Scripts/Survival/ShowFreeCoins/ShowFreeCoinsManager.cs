/*
 * Drives a HUD panel that shows a free-coins count. The Set signal passes a count and a maximum to
 * the panel and shows it only when the count is non-zero. The Hide signal hides it, and the
 * panel's button fires the signal that opens the bank window. Both signal subscriptions are made
 * in the constructor.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.ShowFreeCoins
{
    public class ShowFreeCoinsManager: IHud, IPanel
    {
        private readonly ShowFreeCoinsPanel _panel;
        private readonly Transitions _transitions;

        public ShowFreeCoinsManager(ShowFreeCoinsPanel panel, Transitions transitions, Hide hide, Set set)
        {
            _panel = panel;
            _transitions = transitions;
            set.Listen(OnSet);
            hide.Listen(OnHide);
        }

        public string Uid => "ShowFreeCoins";

        
        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            // Moved to the last sibling so it draws above the other children of parent. It then
            // stays hidden until a Set arrives.
            _panel.transform.SetAsLastSibling();
            OnHide();
        }

        public void Detach()
        {
            _panel.Detach();
        }
        
        public void Listen()
        {
            _panel.Listen(OnButton);
        }

        public void Unlisten()
        {
            _panel.Unlisten();
        }

        private void OnButton()
        {
            _transitions.Bank.Fire();
        }

        private void OnSet(int count, int max)
        {
            _panel.Set(count, max);
            _panel.Show(count != 0);
        }

        private void OnHide()
        {
            _panel.Show(false);
        }
        
        public class Transitions
        {
            public readonly OpenSignal<BankManager> Bank;
        
            public Transitions(WindowsController window)
            {
                Bank = window.Window<BankManager>();
            }
        }
        
        public class Set : Signal<int, int, Set>
        {
        }
        
        public class Hide : Signal<Hide>
        {
        }
    }
}
