/*
 * Shows the study timer and the gold and video speed-up costs. For DISABLE_SECONDS after
 * StartDisableTimer it hides the video button and shows a countdown instead. Update checks the
 * deadline every frame, so the button comes back by itself once the time is up.
 */
#region

using System;
using Acme.Utils;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Survival.Views.Panels {
    public class CraftStudiedStudyInProgressSubPanel : MonoBehaviour {
        [SerializeField]
        private Text _timer;
        [SerializeField]
        private Text _speedUpForGoldCost;
        [SerializeField]
        private Text _speedUpForVideoCost;

        [SerializeField]
        private UISimpleButton _speedUpForVideo;
        
        [SerializeField]
        private UISimpleButton _speedUpForGold;

        [SerializeField]
        private GameObject _disableSpeedUp;

        [SerializeField]
        private Text _disableTimerText;

        private const int DISABLE_SECONDS = 15;

        /// <summary>
        /// Deadline in DateTime ticks; the default 0 is already past, so the video button shows
        /// until StartDisableTimer runs.
        /// </summary>
        private long _disableTimerCounter;

        public void Listen( Action onSpeedUpForGold, Action onSpeedUpForVideo, Action onStudyComplete ) {
            _speedUpForGold.Listen( onSpeedUpForGold );
            _speedUpForVideo.Listen( onSpeedUpForVideo );
        }

        public void StartDisableTimer() {
            // There are 10,000,000 ticks per second, so 15 seconds adds 150,000,000 ticks, which
            // still fits in an int before widening.
            _disableTimerCounter = DateTime.Now.Ticks + DISABLE_SECONDS * 10000000;
        }

        public void Unlisten() {
            _speedUpForGold.Unlisten();
            _speedUpForVideo.Unlisten();
        }

        /// <summary>
        /// The video button and the _disableSpeedUp object are always in opposite states.
        /// </summary>
        public void ShowVideoSpeedupButton( bool show ) {
            _speedUpForVideo.gameObject.SetActive( show );
            _disableSpeedUp.SetActive( !show );
        }

        public void SetDisableTimer(string time) {
            _disableTimerText.text = time;
        }

        
        public void Set( int timer, int cost, string time ) {
            _speedUpForGoldCost.text  = cost.ToString();
            // The video cost label shows the time string passed in, not a number.
            _speedUpForVideoCost.text = time;
            _timer.text               = TimeUtil.GetHDSFromSecons( timer );
        }

        private void Update() {
           // Once the deadline is reached, the button is shown and the countdown stops updating.
           ShowVideoSpeedupButton( _disableTimerCounter <= DateTime.Now.Ticks );
           if ( _disableTimerCounter <= DateTime.Now.Ticks ) {
               return;
           }
           
           // Integer division drops the fraction, so 14.7 seconds left shows "14" and the last
           // second shows "0".
           var seconds = ( _disableTimerCounter - DateTime.Now.Ticks ) / 10000000;
           SetDisableTimer(seconds.ToString());
        }
    }
}
