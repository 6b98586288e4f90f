/*
 * Alert window showing thirst and hunger counts, each with a tinted icon, plus close and inventory
 * buttons wired to caller callbacks. The close action is also registered through ListenClose.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIThirstHungerAlertView : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _close;

        [SerializeField]
        private UISimpleButton _inventory;

        [SerializeField]
        private Image _thirstImage;

        [SerializeField]
        private Text _thirstText;

        [SerializeField]
        private Image _hungerImage;

        [SerializeField]
        private Text _hungerText;


        public void Listen(Action onClose,Action onInventory)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
            _inventory.Listen(onInventory);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _inventory.Unlisten();
        }

        public void SetHunger(int count, Color color)
        {
            // The caller picks the colour; the view only applies it to the icon and writes the
            // count as text, so 3 shows "3".
            _hungerImage.color = color;
            _hungerText.text = count.ToString();
        }

        public void SetThirst(int count, Color color)
        {
            _thirstImage.color = color;
            _thirstText.text = count.ToString();
        }
    }
}
