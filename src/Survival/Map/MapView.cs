/*
 * Map window whose exit button and window close both call the exit action given to Listen.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map
{
    public class MapView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _exit;

        public void Listen(Action onExit)
        {
            _exit.Listen(onExit);
            ListenClose(onExit);
        }

        public override void Unlisten()
        {
            _exit.Unlisten();
        }
    }
}
