/*
 * Shows or hides the map scene object and switches rendering to its own camera; Awake hides it at
 * start.
 */
using Acme.Gui.Abstractions;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapWindowView
{
    public class MapWindowView : MonoBehaviour
    {
        [SerializeField]
        private Camera   _myCamera;
        private Camera[]    _cameraForDisable;
        
        private void Awake()
        {
            gameObject.SetActive(false);
        }
        
        public void Show(bool show)
        {
            gameObject.SetActive(show);
            EnableMyCamera(show);
        }

        /// <summary>
        /// The other cameras are gathered on the first call and then toggled opposite to enable.
        /// _myCamera is set last because the gathered array may contain it.
        /// </summary>
        private void EnableMyCamera(bool enable)
        {
            if (_cameraForDisable == null)
            {
                _cameraForDisable = FindObjectsOfType<Camera>();
            }

            foreach (var cameraForDisable in _cameraForDisable)
            {
                cameraForDisable.enabled = !enable;
            }

            _myCamera.enabled = enable;
        }
    }
}
