/*
 * Wraps the map interface prefab, forwarding touchpad drags and the home button to callbacks and
 * moving the scene camera found through MapCamera. Listen(onMoveX, onMoveY) is where the camera is
 * looked up, so it has to run before any camera call. The move and set methods do nothing while no
 * camera was found.
 */
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapWindowInterface
{
    public class MapWindowInterfaceView : AbstractWindowPrefab
    {
        [SerializeField]
        private UITouchpad _touchpad;
        
        [Header("Кнопочки")]
        [SerializeField]
        private UISimpleButton _homeButton;
        
        private Camera _camera;
        
        /// <summary>
        /// The camera is looked up on every call, so a MapCamera that appears after an earlier
        /// Listen is picked up on the next one.
        /// </summary>
        public void Listen(Action<float> onMoveX, Action<float> onMoveY)
        {
            var camera = FindObjectOfType<MapCamera>();
            if (camera != null)
            {
                _camera = camera.Camera;
            }
            
            _touchpad.Listen(onMoveX, onMoveY);
        }

        public void Listen(Action onClose)
        {
            _homeButton.Listen((onClose));
        }

        /// <summary>
        /// Left empty; listeners are removed only through UnlistenOnClose.
        /// </summary>
        public override void Unlisten()
        {
            
        }

        public void UnlistenOnClose()
        {
            _touchpad.Unlisten();
            _homeButton.Unlisten();
        }

        public void MoveCamera(float x, float y)
        {
            if (_camera == null)
            {
                return;
            }
            // Adds the offsets to the current x and y and leaves z unchanged.
            _camera.transform.position = new Vector3(_camera.transform.position.x + x, 
                _camera.transform.position.y + y,
                _camera.transform.position.z);
        }
        
        public void SetCameraPosition(float x, float y)
        {
            if (_camera == null)
            {
                return;
            }
            _camera.transform.position = new Vector3(x, 
                y,
                _camera.transform.position.z);
        }
        
        public void MoveToCameraPosition(float x, float y)
        {
            if (_camera == null)
            {
                return;
            }
            // DOTween animates the move over 0.75 seconds instead of jumping as SetCameraPosition
            // does.
            _camera.transform.DOMove(new Vector3(x, 
                    y,
                    _camera.transform.position.z), 0.75f);
        }

        /// <summary>
        /// Reads _camera with no null check, so it relies on a camera having been found by Listen.
        /// </summary>
        public float GetCameraX()
        {
            return _camera.transform.position.x;
        }
        
        public float GetCameraY()
        {
            return _camera.transform.position.y;
        }
    }
}
