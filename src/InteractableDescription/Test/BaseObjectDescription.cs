/*
 * Base component for a popup description attached to a scene object. Init stores the target UI
 * rect and a scaled callback, caches the screen centre and runs Calculate, which by default moves
 * the target onto this object and then calls the callback. Show raises the description click
 * signal with this instance, which the description manager uses to pick a handler. Dispose marks
 * it hidden and hides the target's View, if one exists.
 */
using System;
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using Signals.Views;
using UnityEngine;
using Zenject;

namespace InteractableDescription.Test
{
    public abstract class BaseObjectDescription : MonoBehaviour
    {
        [SerializeField] protected float _gapX;
        [SerializeField] protected float _gapY;
        [SerializeField] protected float _offsetX;
        [SerializeField] protected float _offsetY;
        [SerializeField] protected int _arrowGap;

        [Inject] private DescriptionClick _click;

        protected RectTransform _target;
        protected RectTransform _rectTransform;
        protected Action _onScaled;

        protected Vector3 _centerVect;
        protected Vector3 _currentPosition;
        protected Vector3 _currentSide;
        protected Vector3 _vectMin;
        protected Vector3 _vectMax;
        protected Vector3 _leftUp;
        protected Vector3 _leftDown;
        protected Vector3 _rightDown;
        protected Vector3 _vector3Left;
        protected Vector3 _vector3Up;

        protected float _dotUD;
        protected float _dotUDFull;
        protected float _dotRL;
        protected float _dotRLFull;

        public abstract ObjectDescriptionType Type { get; }
        public abstract string Name { get; }
        public abstract string Icon { get; }

        protected bool IsVisible { get; private set; }

        /// <summary>
        /// Each read returns a new delegate that only clears IsVisible.
        /// </summary>
        public Action OnHide => () => IsVisible = false;

        public void Init(Transform target, Action onScaled)
        {
            // Both the target and this transform must be RectTransforms, or the casts throw.
            // onScaled must be non-null, because Calculate invokes it directly.
            _target = (RectTransform) target;
            _onScaled = onScaled;
            _rectTransform = (RectTransform) transform;
            _centerVect = new Vector3(Screen.width / 2f, Screen.height / 2f);
            IsVisible = true;
            Calculate();
        }

        protected void Show()
        {
            _click.Fire(this);
        }

        protected virtual void Calculate()
        {
            Draw();
            _onScaled();
        }

        protected virtual void Draw()
        {
            _target.position = transform.position;
        }

        public virtual void Dispose()
        {
            IsVisible = false;
            if (_target == null) return;
            var view = _target.GetComponent<View>();
            if (view) view.Hide();
        }
    }
}
