/*
 * Defines the icon panel used by SpecialOfferIconManager: one serialized button whose handler is
 * set or cleared, and Show toggling the whole GameObject.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.SpecialOfferModul
{
    public class SpecialOfferIconPanel : AbstractPanel
    {
        [SerializeField] private UISimpleButton _button;

        /// <summary>
        /// activeSelf reflects only this object's own flag, not whether its parents are active.
        /// </summary>
        public bool IsActive => gameObject.activeSelf;

        public void Listen(Action onClick)
        {
            _button.Listen(onClick);
        }

        public void Unlisten()
        {
            _button.Unlisten();
        }

        public void Show(bool cond)
        {
            gameObject.SetActive(cond);
        }
    }
}
