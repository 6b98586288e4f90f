/*
 * Shows a privacy-update window with two buttons. Accept stores a flag in the data service and
 * closes the window. The second button opens the Link constant in the external browser and leaves
 * the window open.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Adrvertise;
using Other;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows
{
    public class PrivacyUpdateManager : AbstractWindowManager
    {
        private readonly UIPrivacyUpdateView _view;
        private readonly IDataService _dataService;
        private readonly OnBack _onBack;
        private const string Link = "http://publisher.example/terms.php";
        public PrivacyUpdateManager(UIPrivacyUpdateView view, OnBack onBack, IDataService dataService) : base(view) {
            _view = view;
            _dataService = dataService;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnAccept, OnMore);
        }

        private void OnAccept()
        {
            // The flag is written before the back signal fires.
            _dataService.SetBool("IsPermissionShow", true);
            _onBack.Fire();
        }

        private void OnMore()
        {
            Application.OpenURL(Link);
        }
    }
}
