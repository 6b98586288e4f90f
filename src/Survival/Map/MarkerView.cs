/*
 * A map marker tied to one location uid: Set names it and places it at the location, and its
 * button reports that uid when pressed.
 */
using System;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map
{
    [RequireComponent(typeof(Canvas))]
    public class MarkerView : MonoBehaviour
    {
        [SerializeField] private UISimpleButton _button;
        [SerializeField] private Image _icon;

        private string _uid;

        public void Set(ILocation location)
        {
            _uid = location.Uid;
            name = "Marker." + _uid;
            transform.position = location.GetPosition();
        }

        public void Show(bool state)
        {
            _button.gameObject.SetActive(state);
        }

        public void SetIcon(string sprite)
        {
            _icon.SetSprite(sprite);
        }

        public void Listen(Action<string> onMarker)
        {
            // The lambda reads _uid at click time, so a later Set changes the reported uid without
            // listening again.
            _button.Listen(() => onMarker(_uid));
        }

        public void Unlisten()
        {
            _button.Unlisten();
        }
    }
}
