/*
 * Drives the pause window. On Show it copies vibration, graphics, sensitivity and volume from
 * GameSettings into the view. On Listen it stamps the open time and wires the view's controls to
 * handlers. Those handlers write straight into the shared GameSettings object, which is saved only
 * when OnClose runs. Closing also reports how long the window stayed open and fires the back
 * signal, while OnRestoreP opens an alert popup keyed RestorePurchases.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace;
using DG.Tweening;
using Other;
using Setting.Models;
using Survival.Views;
using Zenject;

namespace Survival.Windows
{
    public class PauseManager : AbstractWindowManager, IRootWindow {
        private readonly UIPauseView _view;
        private readonly OnBack _onBack;
        private readonly GameSettings _settings;
        private readonly AnalyticsManager _analytics;
        private readonly AdvertiseShow _advertiseShow;
        private readonly Transitions _transitions;
        private readonly AdvertiseSplash _splash;
        private DateTime _openTime;
        private Tween _bannerWait;

        public PauseManager(
            UIPauseView view, 
            OnBack onBack, GameSettings settings, 
            AnalyticsManager analytics,
            AdvertiseShow advertiseShow,
            Transitions transitions
        ) : base(view) {
            _view = view;
            _onBack = onBack;
            _settings = settings;
            _analytics = analytics;
            _advertiseShow = advertiseShow;
            _transitions = transitions;
        }

        public override void Show()
        {
            _view.SetVibration(_settings.Vibration);
            _view.SetGraphics(_settings.Graphics);
            // The view slider runs half a unit below the stored sensitivity and OnSensitivity adds
            // the 0.5 back, so a stored 1.2 shows as 0.7 and comes back as 1.2.
            _view.SetSensivity(_settings.Sensitivity - 0.5f);
            _view.SetVolume(_settings.Volume);
            base.Show();
        }

        public override void Hide(Action onComplete)
        {
                base.Hide(onComplete);
        }

        public override void Listen() {
            // Read by OnClose to measure how long the window stayed open.
            _openTime = DateTime.Now;
            _view.Listen(OnClose, OnVolume, OnSensitivity, OnLanguage, OnVibrate, OnGraphics , OnRestoreP);
        }

        private void OnRestoreP()
        {
            _transitions.Alert.Fire("RestorePurchases");
        }

        private void OnGraphics() {
            // The settings call returns the value the view then shows, so the view follows
            // whatever the settings chose.
            _view.SetGraphics(_settings.SetGraphics());
        }

        private void OnVibrate() {
            _view.SetVibration(_settings.SetVibration());
        }
        
        private void OnClose()
        {
            // Seconds since Listen, passed through TimeManager.RoundTime before being sent as the
            // Time field.
            var time = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
            var eventData = new Dictionary<string, object>{
                {"Time", time}
            };
            _analytics.Event("window.look.pause", eventData);
            // Settings changed by the handlers are persisted here, before the back signal closes
            // the window.
            _settings.Save();
            _onBack.Fire();
        }

        private void OnLanguage() {
            _settings.NextLanguage();
        }

        private void OnSensitivity(float value) {
            _settings.Sensitivity = value + 0.5f;
        }

        private void OnVolume(float value) {
            _settings.Volume = value;
        }

        public class Transitions {
            public readonly OpenSignal<AlertAttentionPopupManager, string> Alert;

            public Transitions(WindowsController windows) {
                Alert = windows.Window<AlertAttentionPopupManager, string>();
            }
        }
    }
}
