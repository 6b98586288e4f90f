/*
 * Shows a message and a numeric cost, and passes unlock button clicks to the callback given to
 * Listen until Unlisten removes it.
 */
#region

using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Survival.Views.Panels {
    public class CraftStudiedNotEnoughLevelSubPanel : MonoBehaviour {
        [SerializeField]
        private Text _text;

        [SerializeField]
        private Text _cost;

        [SerializeField]
        private UISimpleButton _unlockButton;

        public void Listen( Action onUnlock ) {
            _unlockButton.Listen( onUnlock );
        }

        public void Unlisten() {
            _unlockButton.Unlisten();
        }

        public void Set( string text, int cost ) {
            _text.text = text;
            // The cost is shown as a plain integer with no formatting.
            _cost.text = cost.ToString();
        }
    }
}
