/*
 * Moves the boat to a target point with a DOTween tween and keeps the player standing on it. Swim
 * starts the tween, stops it through Stop when it completes, and pushes the scene's water mover
 * along the travel direction. While swimming, Update puts the player 0.75 units above the boat
 * every frame. Separately, it turns the player toward the last target while the boat is more than
 * 15 units from it. Pause and Resume pause and resume the tweens on the boat's transform.
 */
using Survival.Controllers;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Survival.Islands.View
{
    public class Boat : MonoBehaviour
    {
        [Inject] private MovementController _movement;
    
        private Other.WaterMove _waterMove;
        private bool _isSwim;
        private Vector3 _position;

        /// <summary>
        /// _isSwim is set before SetPlayer so Update starts carrying the player from the first
        /// frame; Stop runs automatically when the InSine tween completes.
        /// </summary>
        public void Swim(Vector3 position, int time)
        {
            _isSwim = true;
            SetPlayer();
            gameObject.transform.DOMove(position, time).SetEase(Ease.InSine).OnComplete(Stop);
            AccelerationWaterSpeed(position);
            _position = position;
        }
        public void SetPlayer()
        {
            _movement.SetPosition(gameObject.transform.position + new Vector3(0f, 0.75f, 0f));
        }
    
        private void AccelerationWaterSpeed(Vector3 to)
        {
            if (GetWater() == false)
            {
                return;
            }
            _waterMove.Move((to - transform.position).normalized*1000, 80);
        }
    
        /// <summary>
        /// Finds the water mover lazily and caches it; when the scene has none, the water calls are
        /// skipped.
        /// </summary>
        private bool GetWater()
        {
            if (_waterMove == null)
            {
                _waterMove = FindObjectOfType<Other.WaterMove>();
            }
            return _waterMove != null;
        }

        /// <summary>
        /// _isSwim is cleared only at the end of the frame, so this frame's Update still places the
        /// player on the boat's final position. The tween on the transform is killed and the water
        /// push stopped immediately.
        /// </summary>
        public void Stop()
        {
            StartCoroutine(WaitLastUpdate());
        
            gameObject.transform.DOKill();
            if (GetWater())
            {
                _waterMove.Stop();
            }
        }

        private System.Collections.IEnumerator WaitLastUpdate()
        {
            yield return new WaitForEndOfFrame();
            _isSwim = false;
        }
    
        public void Pause()
        {
            gameObject.transform.DOPause(); 
        }

        public void Resume()
        {
            gameObject.transform.DOPlay();
        }
    
        /// <summary>
        /// The look-at check runs even when not swimming, whenever the boat is more than 15 units
        /// from the last target.
        /// </summary>
        void Update()
        {
            if (isActiveAndEnabled)
            {
                if (Mathf.Abs((gameObject.transform.position - _position).magnitude) > 15)
                {
                    _movement.LookAt(_position);
                }
            }

            if (!_isSwim || gameObject.activeSelf == false || gameObject.activeInHierarchy == false)
            {
                return;
            }
            SetPlayer();
        }
    }
}
