/*
 * Passes damage amounts to a full-screen damage overlay and a directional zone indicator, scaling
 * each to a fraction.
 */
using Acme.Gui.Abstractions;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class UIHudDamagePanel : AbstractPanel
    {
        [SerializeField] private UIAlphaDecaying _damageScreen;
        [SerializeField] private UIZoneDamage _zoneDamage;

        public void OnDamage(int amount)
        {
            // The amount is divided by 6 as a float, so 3 damage gives 0.5.
            _damageScreen.Act((float)amount / 6);
        }

        public void OnDamageZone(int amount, Vector3 damage)
        {
            // The zone effect uses a divisor of 8, so 4 damage gives 0.5.
            _zoneDamage.Act((float)amount / 8, damage);
        }
    }
}
