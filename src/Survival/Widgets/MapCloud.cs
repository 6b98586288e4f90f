/*
 * Each time it is enabled, moves the cloud linearly along local z by _length over _duration and
 * restarts from the start position on every loop. For example, z 10 with a length of 50 runs from
 * 10 to 60.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets
{
    public class MapCloud : MonoBehaviour
    {
        [SerializeField]
        private float _duration;

        private float _zStart;

        [SerializeField]
        private float _length=50;
        
        public void OnEnable()
        {
            transform.DOKill(true);
            var postion = transform.localPosition;
            _zStart = postion.z;
            transform.localPosition = postion;
            transform.DOLocalMoveZ(_zStart + _length, _duration).SetEase(Ease.Linear).SetLoops(9999);
        }
    }
}
