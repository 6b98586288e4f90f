/*
 * Forwards damage signals to the damage HUD view while listening. Plain damage passes only the
 * amount; positional damage also passes the world position, and the string argument is dropped in
 * both cases. Listen and Unlisten are guarded by _listen, so repeated calls do not add or remove
 * handlers twice. Attach and Detach only move the view.
 */
using Acme.Gui.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Survival.Windows.Panels
{
    public class HudDamageManager : IHud, IPanel
    {
        private readonly UIHudDamagePanel _view;
        private readonly Damage           _onDamage;
        private readonly DamageWithPosition _onZoneDamage;
        private          bool             _listen;
        
        
        public HudDamageManager(UIHudDamagePanel view, Damage onDamage, DamageWithPosition onZoneDamage)
        {
            _view     = view;
            _onDamage = onDamage;
            _onZoneDamage = onZoneDamage;
        }

        public string Uid => "Damage";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // Repeated calls are ignored, so each handler is registered at most once.
            if(_listen) return;
            _onDamage.Listen(OnDamage);
            _onZoneDamage.Listen(OnDamageZone);
            _listen = true;
        }

        public void Unlisten()
        {
            if(!_listen) return;
            _onDamage.Unlisten(OnDamage);
            _onZoneDamage.Unlisten(OnDamageZone);
            _listen = false;
        }

        /// <summary>
        /// The damage name is ignored; only the amount reaches the view.
        /// </summary>
        private void OnDamage(string damage, int amount)
        {
            _view.OnDamage(amount);
        }

        private void OnDamageZone(string damage, int amount, Vector3 position)
        {
            _view.OnDamageZone(amount, position);
        }
    }
}
