/*
 * Makes a sprite clickable through Unity mouse callbacks. A registered action fires on release
 * only if the pointer moved at most 15 pixels since the press, and having a listener tints the
 * sprite gray.
 */
using System;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
    public class ClickableCloud : MonoBehaviour
    {
        private Action  _click;
        
        private Vector3 _clickPoint;
        SpriteRenderer  _sprite;
        
        public 	void 			Listen(Action click)
        {
            _click = click;
            SetColor(true);
        }

        private void SetColor(bool gray)
        {
            if (_sprite == null)
            {
                _sprite = GetComponent<SpriteRenderer>();
            }
            // A 0.85 gray marks a cloud with a listener; Unlisten restores white.
            _sprite.color = gray ? new Color(0.85f, 0.85f, 0.85f, 1f) : Color.white;
        }
        
        public void Unlisten()
        {
            SetColor(false);
            _click = null;
        }

        private void OnMouseDown()
        {
            _clickPoint = Input.mousePosition;
        }

        private void OnMouseUp()
        {
            // A release more than 15 pixels from the press point counts as a drag and is ignored.
            if (Mathf.Abs((_clickPoint - Input.mousePosition).magnitude) > 15)
            {
                return;
            }
            
            if (_click != null)
            {
                _click.Invoke();
            }
        }
    }
}
