/*
 * Panel view with cancel, rotate and replace buttons. Listen wires one callback to each button and
 * Unlisten removes them. Show toggles the whole panel's game object, and ShowCancel and ShowAll
 * deactivate or activate rotate and replace together without touching cancel.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Construct.Replace.View
{
    public class ReplacePanel : AbstractPanel
    {
        [SerializeField] private UISimpleButton _cancel;
        [SerializeField] private UISimpleButton _rotate;
        [SerializeField] private UISimpleButton _replace;

        public void Listen(Action onCancel, Action onRotate, Action onReplace)
        {
            _cancel.Listen(onCancel);
            _rotate.Listen(onRotate);
            _replace.Listen(onReplace);
        }

        public override void Unlisten()
        {
            _cancel.Unlisten();
            _rotate.Unlisten();
            _replace.Unlisten();
        }

        /// <summary>
        /// Hiding the game object hides every button at once, whatever ShowCancel or ShowAll last
        /// set.
        /// </summary>
        public void Show(bool cond)
        {
            gameObject.SetActive(cond);
        }

        public void ShowCancel()
        {
            _rotate.Deactivate();
            _replace.Deactivate();
        }
        
        public void ShowAll()
        {
            _rotate.Activate();
            _replace.Activate();
        }
    }
}
