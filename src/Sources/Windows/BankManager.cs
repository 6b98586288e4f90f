/*
 * Runs the bank window, which hosts the in-app purchase panel whose Uid is "RegularIAPs", picked
 * from the injected panel list. Show and Hide attach and detach that panel around the base calls
 * and keep IsOpen in step with them. Listen and Unlisten subscribe and release both the view and
 * the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Spreadsheets.Stepables;
using Survival.Helpers;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Windows.Panels;
using UnityEngine.SceneManagement;
using Zenject;

namespace Survival.Windows
{
    public class BankManager : AbstractWindowManager, IRootWindow
    {
        private readonly UIBankView _view;
        private readonly OnBack _onBack;
        private readonly HealthManager _healthManager;
        private readonly AddBufferedItem _addBufferedItem;

        private readonly IBank _iAPs;
        private bool _isPause;
        private readonly List<IBank> _panels;
        private bool _isOpen;

        public bool IsOpen => _isOpen;

        public BankManager(UIBankView view, OnBack onBack, List<IBank> panels, 
            HealthManager healthManager, AddBufferedItem addBufferedItem) : base(view)
        {
            _panels = panels;
            _healthManager = healthManager;
            // Single throws if no panel or more than one panel has this Uid, so the list must hold
            // exactly one.
            _iAPs = Find("RegularIAPs");
            _view = view;
            _onBack = onBack;
            _addBufferedItem = addBufferedItem;
        }

        public override void Hide(Action onComplete)
        {
            _isOpen = false;
            _view.DetachPanel(_iAPs);
            base.Hide(onComplete);
        }


        public override void Show()
        {
            _isOpen = true;
            _view.AttachMain(_iAPs);
            // The health panel is attached on top only while the active scene is named "Game".
            if(SceneManager.GetActiveScene().name == "Game")
                _view.AttachTop(_healthManager);
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(Close);
            _iAPs.Listen();
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _iAPs.Unlisten();
        }

        private void Close()
        {
            _onBack.Fire();
            // Closing fires the back signal first and then AddBufferedItem.
            _addBufferedItem.Fire();
        }


        private IBank Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }
    }
}
