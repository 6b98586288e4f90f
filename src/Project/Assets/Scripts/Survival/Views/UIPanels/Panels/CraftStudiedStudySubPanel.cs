/*
 * Shows a study duration formatted by TimeUtil and passes study button clicks to the Listen
 * callback until Unlisten.
 */
#region

using System;
using Acme.Utils;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Survival.Views.Panels {
    public class CraftStudiedStudySubPanel : MonoBehaviour {
        [SerializeField]
        private Text _timer;

        [SerializeField]
        private UISimpleButton _study;

        public void Listen( Action onStudy ) {
            _study.Listen( onStudy );
        }

        public void Unlisten() {
            _study.Unlisten();
        }

        public void Set( int timer ) {
            _timer.text = TimeUtil.GetHDSFromSecons( timer );
        }
    }
}
