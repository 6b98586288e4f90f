/*
 * Drives a speed-up popup that offers a video or a dublon payment. Open stores the caller's
 * callbacks and labels, the view's buttons invoke those callbacks, and closing fires the back
 * signal.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using System;
using Survival.Views.UIView;
using Zenject;

namespace Survival.Windows
{
    public class SpeedUpPopupManager : AbstractWindowManager, IOpen<SpeedUpPopupManager.Data>, IPopUp
    {
        private readonly SpeedUpPopup _view;
        private readonly OnBack _onBack;

        private Data _data;

        public SpeedUpPopupManager(SpeedUpPopup view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen(){
            _view.Listen(OnVideo, OnDublons, OnClose);
        }

        /// <summary>
        /// Open must run before any button press, because the handlers use the Data from the most
        /// recent Open.
        /// </summary>
        public void Open(Data data){
            _data = data;
            _view.Set(data.VideoSpeedUp, data.DublonsCost);
        }

        private void OnVideo(){
            _data.OnVideo.Invoke();
        }

        private void OnDublons(){
            _data.OnDublons.Invoke();
        }

        private void OnClose(){
            _onBack.Fire();
        }

        /// <summary>
        /// Callbacks and display values supplied by whoever opens the popup; VideoSpeedUp and
        /// DublonsCost are passed to the view's Set.
        /// </summary>
        public class Data
        {
            public Action OnVideo;
            public Action OnDublons;
            public int DublonsCost;
            public string VideoSpeedUp;

        }
    }
}
