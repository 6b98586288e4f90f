/*
 * Wraps the special-offer icon panel for the HUD. Attaching moves the panel under the given parent
 * and places it last among its siblings. Listen wires the panel's button to a private forwarder.
 * ListenButton then shows or hides the panel and swaps the stored handler, so callers can change
 * what a click does without rewiring the button.
 */
using System;
using Zenject;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Cloud.DataService.Interfaces;
using DefaultNamespace;

namespace Survival.SpecialOfferModul
{
    public class SpecialOfferIconManager : IHud, IPanel
    {
        private readonly SpecialOfferIconPanel _panel;
        private readonly Pause _pause;

        private Action _onClick;

        public SpecialOfferIconManager(SpecialOfferIconPanel panel)
        {
            _panel = panel;
        }

        public string Uid => "SpecialOfferIcon";

        public void Attach(UnityEngine.Transform parent)
        {
            _panel.Attach(parent);
            _panel.transform.SetAsLastSibling();
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
            _panel.Listen(OnClick);
        }

        public void Unlisten()
        {
            _panel.Unlisten();
        }

        public void ListenButton(Action onClick)
        {
            _panel.Show(onClick != null);
            _onClick = onClick;
        }

        private void OnClick()
        {
            // The handler is null before any ListenButton call and after ListenButton(null); in
            // either case a click does nothing.
            _onClick?.Invoke();
        }
    }
}
