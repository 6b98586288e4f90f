/*
 * A chest-opening window with several close buttons, a video button and a text field. Listen binds
 * every close button to one callback and the video button to another. SetText fills the message,
 * and Unlisten releases the close buttons.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
	public class UIDublonChestOpenView : AbstractWindowPrefab 
	{
        #region SERIALIZE FIELD

        [SerializeField] private UISimpleButton[] _close;
        [SerializeField] private UISimpleButton _video;
        [SerializeField] private Text _text;

        #endregion
        #region PUBLIC API

        public void Listen(Action onClose, Action onVideo)
        {
            // Each close button in the array shares the same onClose callback.
            foreach(var close in _close) {
                close.Listen(onClose);
            }
            _video.Listen(onVideo);
        }

        public void SetText(string text) {
            _text.text = text;
        }
        public override void Unlisten(){
            foreach (var close in _close)
            {
                close.Unlisten();
            }
        }
        
        #endregion

    }
}
