/*
 * Side panel of the map with settings and raft buttons, one generated button per social setting,
 * and a message object. Construct must run before Listen, because Listen wires only the social
 * buttons that already exist. Each press passes that button's own settings to the callback.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map
{
    public class SidePanel : AbstractPanel
    {
        [SerializeField] private UISimpleButton _settings;
        [SerializeField] private UISimpleButton _raft;
        [SerializeField] private SocialButton _socialPrefab;
        [SerializeField] private Transform _socials;
        [SerializeField] private GameObject _message;

        private readonly List<SocialButton> _buttons = new List<SocialButton>();

        public void Construct(List<SocialButton.Settings> settings)
        {
            foreach (var each in settings)
            {
                // Instantiated under _socials without keeping world position, so the layout places
                // each one.
                var button = Instantiate(_socialPrefab, _socials, false);
                button.gameObject.SetActive(true);
                button.Set(each);
                _buttons.Add(button);
            }
        }

        public void Listen(Action onSettings, Action onRaft, Action<SocialButton.Settings> onSocial)
        {
            _settings.Listen(onSettings);
            _raft.Listen(onRaft);
            foreach (var button in _buttons)
            {
                var current = button;
                current.Listen(() => onSocial(current.Current));
            }
        }

        public override void Unlisten()
        {
            _settings.Unlisten();
            _raft.Unlisten();
            foreach (var button in _buttons)
            {
                button.Unlisten();
            }

            // Hidden here, so a message shown by Message() lasts only until the panel is
            // unlistened.
            _message.SetActive(false);
            base.Unlisten();
        }

        public void SetBack(bool state)
        {
            _raft.gameObject.SetActive(state);
        }

        public void Message()
        {
            _message.SetActive(true);
        }
    }
}
