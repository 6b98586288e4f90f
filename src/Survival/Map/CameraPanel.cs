/*
 * Camera controls on the map: a stick writes its axes straight into the JoysPlayer yaw and pitch
 * values, and two buttons report zoom-out and return-home presses. Init must run before
 * DisableScroll, which uses the stored JoysPlayer.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Joys;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map
{
    public class CameraPanel : AbstractPanel
    {
        [SerializeField] private UIStick _stick;
        [SerializeField] private UISimpleButton _zoomOut;
        [SerializeField] private UISimpleButton _home;

        private JoysPlayer _joys;

        public void Init(JoysPlayer joys)
        {
            _joys = joys;
            _stick.Listen(x => _joys.Yaw.Value = x, y => _joys.Pitch.Value = y);
        }

        public void Listen(Action onZoomOut, Action onHome)
        {
            _zoomOut.Listen(onZoomOut);
            _home.Listen(onHome);
        }

        public override void Unlisten()
        {
            _zoomOut.Unlisten();
            _home.Unlisten();
            base.Unlisten();
        }

        public void ActiveZoomButton(bool active)
        {
            _zoomOut.gameObject.SetActive(active);
        }

        public void EnableScroll()
        {
            _stick.gameObject.SetActive(true);
        }

        public void DisableScroll()
        {
            _stick.gameObject.SetActive(false);
            // Zeroed so the last stick axes don't stay in the yaw and pitch values once the stick
            // is hidden.
            _joys.Yaw.Value = 0f;
            _joys.Pitch.Value = 0f;
        }
    }
}
