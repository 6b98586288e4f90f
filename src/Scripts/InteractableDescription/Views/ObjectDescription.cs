/*
 * Standard object marker that fires the DescriptionClick signal on pointer down and positions its
 * _target rect along the top or bottom edge of the marker's rect. Calculate caches the padded
 * bounds and edge corners from the target size. Draw then picks the top or bottom edge from the
 * vertical offset of _centerVect and slides horizontally according to the direction, converting
 * the local point to world space.
 */
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using InteractableDescription.Test;

namespace InteractableDescription.Views
{
	public class ObjectDescription : BaseObjectDescription, IPointerDownHandler
    {
        [SerializeField] private string _name;
        [Inject] private DescriptionClick _onClick;

        private string _icon;

        public override ObjectDescriptionType Type => ObjectDescriptionType.Standart;
        public override string Name => _name;
        public override string Icon => _icon;

        public void SetName(string name)
        {
            _name = name;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _onClick.Fire(this);
        }
        protected override void Calculate()
        {
            var halfWidth = _target.rect.size.x / 2f;
            var halfHeight = _target.rect.size.y / 2f;

            var localDownLeft = new Vector2(-halfWidth, -halfHeight);
            var localUpRight = new Vector2(halfWidth, halfHeight);

            // For a 200×100 target, the up-right corner (100,50) normalizes to about
            // (0.894,0.447), so _dotUD is about 0.894; it bounds the horizontal direction
            // component that Draw interpolates over.
            _dotUD = Vector3.Dot(localUpRight.normalized, Vector3.right);
            _dotUDFull = _dotUD * 2;

            _vectMin = new Vector3(localDownLeft.x - _gapX, localDownLeft.y - _gapY);
            _vectMax = new Vector3(localUpRight.x + _gapX, localUpRight.y + _gapY);

            var arrowGap = _arrowGap * 2;

            _vector3Left = new Vector3(_vectMax.x * 2, 0, 0);

            _leftUp = new Vector3(localDownLeft.x - _gapX, localUpRight.y + _gapY);
            _leftDown = new Vector3(localDownLeft.x - _gapX, localDownLeft.y - _gapY);

            Draw();
            _onScaled();
        }

        protected override void Draw()
        {
            var difference = _centerVect - transform.position;
            var dirDot = Vector3.Dot(difference.normalized, Vector3.right);

            _currentSide = difference.y > 0 ? _leftUp : _leftDown;

            // rateH maps dirDot from [-_dotUD, _dotUD] onto [0,1]. For example, with _dotUD at
            // 0.894, a dirDot of 0 gives 0.5, which is the horizontal midpoint between the left
            // corner and the right edge.
            var rateH = (dirDot + _dotUD) / _dotUDFull;

            _currentPosition = _currentSide + _vector3Left * rateH;
            _currentPosition.x = Mathf.Clamp(_currentPosition.x, _vectMin.x + _offsetX, _vectMax.x - _offsetX);

            _target.position = _rectTransform.TransformPoint(_currentPosition);
        }
    }
}
