/*
 * A location view whose button label is localized from the key "Buttons." plus the given uid.
 */
using Acme.Localization.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Map
{
    public class RaftLocationView : LocationView
    {
        [SerializeField] private Text _buttonName;

        [Inject] private LocalizationManager _localization;

        public void SetButtonName(string uid)
        {
            _buttonName.text = _localization.Get("Buttons." + uid);
        }
    }
}
