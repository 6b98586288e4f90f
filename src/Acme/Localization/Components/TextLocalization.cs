/*
 * Sets a UI Text to the injected localization's string for a domain and key each time Set is
 * called.
 */
using Acme.Localization.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Acme.Localization.Components
{
    public class TextLocalization : MonoBehaviour
    {
        [SerializeField] private Text _text;

        [Inject] private LocalizationManager _localization;

        public void Set(string domain, string key)
        {
            _text.text = _localization.Get(domain, key);
        }
    }
}
