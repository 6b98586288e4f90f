/*
 * Quest object marker that toggles its visibility on pointer down and places its _target rect
 * along the right or left edge of its rect. Calculate caches the padded bounds, the edge corners
 * and the direction ranges from the target size. Draw then chooses the side from the horizontal
 * offset of _centerVect and slides vertically by the up component of the direction.
 */
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using InteractableDescription.Test;

namespace InteractableDescription.Views
{
    public class QuestObjectDescription : BaseObjectDescription, IPointerDownHandler
	{
        [Inject] private DescriptionClick _onClick;

        private string _name;

        private string _icon;

        public override ObjectDescriptionType Type => ObjectDescriptionType.Quest;
        public override string Name => _name;
        public override string Icon => _icon;

        public void SetName(string name)
        {
            _name = name;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!IsVisible) Show(); else Dispose();
        }

        protected override void Calculate()
        {
            var halfWidth = _target.rect.size.x / 2f;
            var halfHeight = _target.rect.size.y / 2f;

            var localDownLeft = new Vector2(-halfWidth, -halfHeight);
            var localUpRight = new Vector2(halfWidth, halfHeight);

            // With a 200×100 target, the up-right corner normalizes to about (0.894,0.447), so
            // _dotRL is about 0.447 and _dotRLFull is 0.894.
            _dotRL = Vector3.Dot(localUpRight.normalized, Vector3.up);
            _dotUD = Vector3.Dot(localUpRight.normalized, Vector3.right);
            _dotRLFull = _dotRL * 2;
            _dotUDFull = _dotUD * 2;

            _vectMin = new Vector3(localDownLeft.x - _gapX, localDownLeft.y - _gapY);
            _vectMax = new Vector3(localUpRight.x + _gapX, localUpRight.y + _gapY);

            var arrowGap = _arrowGap * 2;

            _vector3Up = new Vector3(0, _vectMax.y * 2, 0);
            _vector3Left = new Vector3(_vectMax.x * 2, 0, 0);

            _rightDown = new Vector3(localUpRight.x + _gapX, localDownLeft.y - _gapY);
            _leftUp = new Vector3(localDownLeft.x - _gapX, localUpRight.y + _gapY);
            _leftDown = new Vector3(localDownLeft.x - _gapX, localDownLeft.y - _gapY);

            Draw();
            _onScaled();
        }

        protected override void Draw()
        {
            //Расчет кординат
            var difference = _centerVect - transform.position;
            var dirDot = Vector3.Dot(difference.normalized, Vector3.up);

            // _rightDown and _leftDown share the bottom padded y, so both sides start from the
            // bottom corner and _vector3Up lifts the point along the full padded height.
            _currentSide = difference.x > 0 ? _rightDown : _leftDown;

            // rateV maps dirDot from [-_dotRL, _dotRL] onto [0,1]; for example, a dirDot of 0
            // gives 0.5, placing the target at mid-height before the clamp keeps it _offsetY
            // inside the padded bounds.
            var rateV = (dirDot + _dotRL) / _dotRLFull;
            _currentPosition = _currentSide + _vector3Up * rateV;
            _currentPosition.y = Mathf.Clamp(_currentPosition.y, _vectMin.y + _offsetY, _vectMax.y - _offsetY);

            _target.position = _rectTransform.TransformPoint(_currentPosition);
        }
    }
}
