using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Plugins.Extensions.CrossPromoModule
{
    public class CrossPromoObject : MonoBehaviour
    {
        [SerializeField] private GameObject _body;
        [SerializeField] private Image _appIcon;
        [SerializeField] private Text _appName;

        [Inject] private ILocalizationLanguage _language;
        
        private Language _currentLanguage;
        private int _randomApp;
        private bool _isShow;

        private void Awake()
        {
            _body.SetActive(false);
            _currentLanguage = _language.CurrentLanguage;
        }

        private void Update()
        {
            if(CrossPromoManager.Instance == null || !CrossPromoManager.Instance.IsLoaded)
                return;

            if(_body.activeSelf && _currentLanguage == _language.CurrentLanguage)
                return;

            _currentLanguage = _language.CurrentLanguage;

            _randomApp = Random.Range(0, CrossPromoManager.Instance.GetCount());
            
            D.Plain("[CrossPromoObject] App random index selected=" + _randomApp).Green.Log();

            if (_appIcon != null)
                _appIcon.sprite = CrossPromoManager.Instance.GetPicture(_randomApp);
            
            if (_appName != null) 
                _appName.text = CrossPromoManager.Instance.GetTitle(_randomApp);

            _body.SetActive(true);
        }

        public void OnClick()
        {
            D.Plain("[CrossPromoObject] CrossPromoClick, Start App").Green.Log();
            CrossPromoManager.Instance.OpenAppLink(_randomApp);
        }
    }
}
