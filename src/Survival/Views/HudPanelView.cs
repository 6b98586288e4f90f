/*
 * HUD window that hosts panels under one transform and reports initialization one frame after
 * Listen. Unlisten stops the pending coroutine, so the callback never fires if the window is
 * unlistened within that frame.
 */
using System;
using System.Collections;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.Views
{
    public class HudPanelView : AbstractWindowPrefab, IPanelContainer
    {
        [SerializeField] private Transform _panels;

        public void Listen(Action onInitialized)
        {
            StartCoroutine(Initialized(onInitialized));
        }

        public override void Unlisten()
        {
            StopAllCoroutines();
        }

        public void Attach(IPanel panel)
        {
            panel.Attach(_panels);
        }

        private IEnumerator Initialized(Action onInitialized)
        {
            yield return null;
            onInitialized();
        }
    }
}
