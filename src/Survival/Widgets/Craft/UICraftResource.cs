/*
 * Shows one required crafting resource as an icon, a background and a have/need count, or as an
 * empty slot.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.Craft
{
    public class UICraftResource : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;
        [SerializeField] private Text _count;
        [SerializeField] private Color _enough = Color.white;
        [SerializeField] private Color _notEnough = Color.red;

        public void Set(string icon, string background, int require, int total)
        {
            _icon.enabled = true;
            _icon.SetSprite(icon);
            _background.SetSprite(background);
            // Example: total 3 and require 5 shows "3/5" in the not-enough color, while 5 of 5
            // uses the enough color.
            _count.text = $"{total}/{require}";
            _count.color = total >= require ? _enough : _notEnough;
        }

        public void ShowEmpty()
        {
            // The background is left as it was.
            _icon.enabled = false;
            _count.text = string.Empty;
        }
    }
}
