/*
 * Shows an ItemAdd's text and icon, then activates the view.
 */
using Other.UISupport;
using Survival.Views.PrimitiveView.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    public class SplashView : MonoBehaviour
    {
        [SerializeField] private Text _text;
        [SerializeField] private Image _icon;

        public void ShowItemGet(ItemAdd item)
        {
            _text.text = item.Text;
            // Unity's object truth test picks the ready sprite when there is one, and otherwise
            // loads a sprite by icon name.
            _icon.sprite = item.Sprite ? item.Sprite : UISupport.GetSprite(item.Icon);
            gameObject.SetActive(true);
        }
    }
}
