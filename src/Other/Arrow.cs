using Acme.Gui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DefaultNamespace
{
    public class Arrow : MonoBehaviour
    {
        [SerializeField] private RectTransform _parent;
        [SerializeField] private Orientation _orientation;
        
        [SerializeField] private bool _refresh = false;

        private void Update()
        {
            if (_refresh)
            {
                _refresh = false;
                Show();
            }
        }

        public void Show()
        {
            if (_parent != null)
            {
                var pos = new Vector3(_orientation == Orientation.Right ? -1 : _orientation == Orientation.Left ? 1 : 0,
                    _orientation == Orientation.Up ? -1 : _orientation == Orientation.Down ? 1 : 0, 0);

                RectTransform myRect = GetComponent<RectTransform>();
                
                Vector2 size = _parent.sizeDelta;

                myRect.position = _parent.position -
                                     new Vector3(size.x * 0.5f * pos.x, size.y * 0.5f * pos.y, 0);
            }
        }
    }
}
