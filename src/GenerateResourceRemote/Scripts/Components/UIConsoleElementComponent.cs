/*
 * Shows one pooled message row: Show fills icon, background and text, fades the row in, holds it,
 * fades it out and then calls Hide. Hide deactivates the row and calls back its owner, and IsFree
 * reports the inactive row as reusable. Between these steps, Update slides the row toward the last
 * position given to Move.
 */
using System;
using DG.Tweening;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Components
{
    public class UIConsoleElementComponent : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _label;
        [SerializeField] private Image _background;
        [SerializeField] private CanvasGroup _canvas;
        
        private float _size;
        private Vector3 _position;

        private Action _onHide;
        
        /// <summary>
        /// The DOTween timeline runs 0.2 s fade-in, 1 s hold and 0.4 s fade-out, so Hide fires
        /// about 1.6 s after Show. onHide must be non-null, because Hide invokes it without a
        /// check.
        /// </summary>
        public void Show(Vector3 position, string icon, string text, string background, Action onHide)
        {
            _onHide = onHide;
            
            transform.position = position;
            _icon.SetSprite(icon);
            _background.SetSprite(background);
            _label.text = text;
            
            var seq = DOTween.Sequence();
            _canvas.alpha = 0f;
            
            gameObject.SetActive(true);
         
            seq.Append(_canvas.DoAlpha(1f, .2f));
            seq.AppendInterval(1f);
            seq.Append(_canvas.DoAlpha(0f,.4f));
            seq.AppendCallback(Hide);
            // Moving the row to the last sibling makes it draw above the other rows under the same
            // parent.
            transform.SetAsLastSibling();
        }

        public void Move(Vector3 position)
        { 
            _position = position;
        }

        private void Update()
        {
            if (transform.position != _position)
            {
                // MoveTowards steps at most 100 units per second, which is about 1.67 units per
                // frame at 60 fps, and it stops exactly on the target.
                transform.position = Vector3.MoveTowards(transform.position, _position, 100f* Time.deltaTime);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            _onHide();
        }

        public bool IsFree => !gameObject.activeSelf;
    }
}
