/*
 * Side panel of the map with settings, raft and social buttons. Construction filters the
 * configured social buttons by a localized list. Listen hands the view callbacks that open the
 * pause window, fire the Raft signal, or log and open a social link.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Interfaces;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    public class SidePanelManager: IPanel
    {
        private readonly SidePanel _view;
        private readonly Transitions _transitions;
        private readonly AnalyticsManager _analytics;
        
        /// <summary>
        /// The raft signal comes from the container, and the settings entry opens the pause window.
        /// </summary>
        public class Transitions
        {
            public readonly MapSignals.Raft Raft;
            public readonly OpenSignal<PauseManager> Settings;

            [Inject]
            public Transitions(WindowsController window, MapSignals.Raft raft)
            {
                Raft = raft;
                Settings = window.Window<PauseManager>();
            }
        }

        /// <summary>
        /// Serializable, so the social button list can be filled in the Unity inspector.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public List<SocialButton.Settings> SocialButtons;
        }
        
        [Inject]
        public SidePanelManager(SidePanel view, Settings settings, Transitions transitions, AnalyticsManager analytics,ILocalization localization)
        {
            _view = view;
            _transitions = transitions;
            _analytics = analytics;

            var socials = localization.Get("Social.Networks");
            // Keeps only buttons whose Id is contained in the localized "Social.Networks" value,
            // so each language can show a different set. The configured order is kept.
            _view.Construct(settings.SocialButtons.Where(button => socials.Contains(button.Id)).ToList());
        }
        public string Uid => "SidePanel";
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // The two signals' Fire methods are passed directly as button callbacks.
            _view.Listen(_transitions.Settings.Fire, _transitions.Raft.Fire, OnSocial);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// AllowBack and DisallowBack only toggle the view's back button.
        /// </summary>
        public void AllowBack()
        {
            _view.SetBack(true);
        }

        public void DisallowBack()
        {
            _view.SetBack(false);
        }

        public void ShowMessage()
        {
            _view.Message();
        }

        private void OnSocial(SocialButton.Settings settings)
        {
            var analyticParams = new Dictionary<string, object>
            {
                {"url", settings.Id},
            };
            // The "url" parameter carries the button Id, while the button's Url is what
            // Application.OpenURL opens.
            _analytics.Event("social.click",analyticParams);
            Application.OpenURL(settings.Url);
        }
    }
}
