/*
 * A map location object that can be parented under a map, shown or hidden, and switched between
 * selected and unselected, with its button forwarding presses to a supplied action.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map
{
    public class LocationView : MonoBehaviour
    {
        [SerializeField] private string _uid;
        [SerializeField] private string _markerSprite;
        [SerializeField] private UISimpleButton _button;
        [SerializeField] private GameObject _selected;

        public string Uid => _uid;
        public string MarkerSprite => _markerSprite;

        public void Attach(Transform parent)
        {
            // worldPositionStays true keeps the location where it is in the world while its parent
            // changes.
            transform.SetParent(parent, true);
            gameObject.SetActive(true);
        }

        public void Detach()
        {
            // Only deactivates; the parent set by Attach stays.
            gameObject.SetActive(false);
        }

        public void Listen(Action onButton)
        {
            _button.Listen(onButton);
        }

        public void Unlisten()
        {
            _button.Unlisten();
        }

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        public void SetState(bool state)
        {
            _selected.SetActive(state);
            _button.gameObject.SetActive(state);
        }
    }
}
