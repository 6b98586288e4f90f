/*
 * Shows one reward entry as an icon sprite chosen by name and an amount string placed as given.
 */
namespace Survival.Widgets
{
    using Other.UISupport;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIIslandRewardCell : MonoBehaviour
    {
        [SerializeField]
        private Image _image;

        [SerializeField]
        private Text _count;

        [SerializeField]
        private CanvasGroup _canvas;

        public void Set(string icon, string amount)
        {
            _image.SetSprite(icon);
            _count.text   = amount;
        }
    }
}
