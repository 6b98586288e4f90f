using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Plugins.Extensions.CrossPromoModule.CrossPromoWindow
{
    public class CrossPromoWindowView : AbstractWindowPrefab
    {
        [SerializeField] private Image _image;
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _ok;
        
        private void Start()
        {
            transform.parent = FindObjectOfType<global::Acme.Gui.UIHudInterface>().transform;
        }

        public void SetImage(int randomApp)
        {
            D.Plain("[CrossPromoObject] App random index selected=" + randomApp).Green.Log();
            _image.sprite = CrossPromoManager.Instance.GetPicture(randomApp);
        }
        
        public void Listen(System.Action onClose, System.Action onOk)
        {
            if (_close != null)
            {
                _close.Listen(onClose);
                ListenClose(onClose);
            }
            
            if (_ok != null)
                _ok.Listen(onOk);
        }
        
        public override void Unlisten()
        {
            if (_close != null)
                _close.Unlisten();
            
            if (_ok != null)
                _ok.Unlisten();
        }
    }
}
