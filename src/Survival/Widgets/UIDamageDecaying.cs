using Acme.Helpers;
using UnityEngine;

namespace Survival.Widgets
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UIAlphaDecaying : MonoBehaviour
    {
        private CanvasGroup _widget;
        private DG.Tweening.Sequence _sequence;

        private void Awake()
        {
            _widget = GetComponent<CanvasGroup>();
            _widget.alpha = 0f;
            gameObject.Deactivate();
        }
    }
}
