/*
 * Drives the dialog window for one Dialog at a time. Open stores the dialog and resets the phrase
 * index. Show then displays either an incoming-call screen, for telephone dialogs, or the first
 * phrase. Each continue press, and taking the call, shows the next phrase, while close fires the
 * back signal. Open must come before Show, because Show reads the current dialog.
 */
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Dialogs.Models;
using Other.UISupport;
using Survival.Controllers;
using Survival.Models;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Dialogs.Managers
{
    using Views;

    public class DialogWindowManager : AbstractWindowManager, IOpen<Dialog>
    {
        private readonly DialogWindowView _view;
        private readonly Dialogs _dialogs;
        private readonly LocalizationManager _localization;
        private readonly OnBack _onBack;
        private readonly PlayerManager _playerManager;

        private Dialog _currentDialog;
        private int _currentPhrase;
        private bool _isLeft;

        public DialogWindowManager(
            DialogWindowView view,
            LocalizationManager localization,
            OnBack onBack,
            PlayerManager playerManager,
            Dialogs dialogs) : base(view)
        {
            _view = view;
            _dialogs = dialogs;

            _localization = localization;
            _onBack = onBack;

            _playerManager = playerManager;
        }

        public override void Listen()
        {
            _view.Listen(ShowPhrase, Close, TakeCall);
        }

        public override void Show()
        {
            if (_currentDialog.Type == Enums.DialogType.Telephone)
            {
                ShowCall();
            }
            else
            {
                ShowPhrase();
            }

            base.Show();
        }

        /// <summary>
        /// Non-player speakers start on the left and switch sides whenever the speaker differs from
        /// the previous phrase's speaker; the player always appears on the right. For example,
        /// speakers A, A, B, Player, A come out left, left, right, right, left.
        /// </summary>
        private void ShowPhrase()
        {
            Phrase phrase = _currentDialog.Phrases[_currentPhrase];

            Character character = _dialogs.GetCharacter(phrase.CharacterUid);

            string name;

            if (phrase.CharacterUid != "Player")
            {
                bool first = _currentPhrase == 0;
                if (first)
                {
                    _isLeft = true;
                }
                else
                {
                    Phrase prevPhrase = _currentDialog.Phrases[_currentPhrase - 1];

                    if (prevPhrase.CharacterUid != phrase.CharacterUid)
                    {
                        _isLeft = !_isLeft;
                    }
                }

                name = _localization.Get("Character." + character.Name + ".Name");
            }
            else
            {
                _isLeft = false;
                // The player's name is taken from the saved player data rather than from
                // localization.
                name = _playerManager.GetPlayerJson().Name;
            }

            // The phrase text key is the dialog uid, a dot, then the phrase uid.
            string text = _localization.Get(_currentDialog.Uid + "." + phrase.Uid);

            // Reads the index and then advances it. With 3 phrases, index 2 gives 2 >= 2, so the
            // third phrase is the last.
            bool isLast = _currentPhrase++ >= _currentDialog.Phrases.Count - 1;

            D.Plain("[DialogWindowManager] isLeft = " + _isLeft).Green.Log();

            _view.ShowPanel(character.Portrait, name, text, _isLeft, isLast);
        }

        /// <summary>
        /// Shows the icon and name of the first speaker who is not the player. First throws when
        /// every phrase belongs to the player.
        /// </summary>
        private void ShowCall()
        {
            Phrase firstPhrase = _currentDialog.Phrases.First(x => x.CharacterUid != "Player");
            Character character = _dialogs.GetCharacter(firstPhrase.CharacterUid);

            string name = _localization.Get("Character."  + character.Name + ".Name"); 

            _view.ShowTelephone(character.Icon, name);
        }

        /// <summary>
        /// The telephone path never advances the index, so taking the call shows phrase 0.
        /// </summary>
        private void TakeCall()
        {
            ShowPhrase();
        }

        private void Close()
        {
            _onBack.Fire();
        }

        public void Open(Dialog value)
        {
            _currentDialog = value;
            _currentPhrase = 0;
        }
    }
}
