/*
 * A status badge that appears and disappears through Animator triggers. _isVisible holds the state
 * that was asked for, so a second Show or Hide in a row does nothing. Hide only starts the
 * animation; the object is switched off later, when OnAnimationDone is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels 
{
    public class UIStatus : MonoBehaviour
    {
        [SerializeField] private string _uid;
        [SerializeField] private Animator _animator;
        [SerializeField] private Text _text;
        [SerializeField] private Image _image;

        private bool _isVisible;

        public string Uid => _uid;

        private void OnEnable()
        {
            // When the object is enabled again, this fires the trigger that matches the remembered
            // state, so the animator returns to shown or hidden.
            _animator.SetTrigger(_isVisible ? "SetShow" : "SetHide");
        }

        public void Show()
        {
            if (_isVisible) return;
            
            gameObject.SetActive(true);
            _isVisible = true;
            _animator.SetTrigger("Show");
        }

        public void Hide()
        {
            if (!_isVisible) return;
            
            _isVisible = false;
            _animator.SetTrigger("Hide");
        }

        /// <summary>
        /// Deactivates the object. Hide depends on this call to finish hiding.
        /// </summary>
        public void OnAnimationDone()
        {
            gameObject.SetActive(false);
        }

        public void SetValue(string value, Color color)
        {
            _text.text = value;
            _text.color = color;
        }
    }
}
