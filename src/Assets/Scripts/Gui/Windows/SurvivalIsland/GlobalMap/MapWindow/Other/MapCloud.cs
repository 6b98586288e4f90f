/*
 * Groups the ClickableCloud children of one map region and reports a click on any of them with the
 * region's RegiounUid. Listen attaches one shared handler to every child cloud and shows the first
 * two MeshRenderer children. Unlisten detaches the clouds and clears the callback. Both child
 * lists are gathered lazily on first use.
 */
using System;
using Survival.Widgets.UI.Controll;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
    public class MapCloud : MonoBehaviour
    {
        public int                  RegiounUid;

        private ClickableCloud[]    _clouds;
        private Action<int> _onIslandClick;
        private MeshRenderer[]      _text;

        /// <summary>
        /// Hides the renderers right after caching, so they stay hidden until Listen shows them.
        /// </summary>
        private void Initialiaze()
        {
            _clouds = GetComponentsInChildren<ClickableCloud>();
            ShowText(false);
        }
        
        public void Listen(Action<int> onClick)
        {
            if (_clouds == null)
            {
                Initialiaze();
            }

            if (_clouds == null)
            {
                Debug.LogError("пожалуйста добавьте облакам ClickableCloud");
                return;
            }
            
            foreach (var cloud in _clouds)
            {
                cloud.Listen(OnCloudClick);
            }
            _onIslandClick = onClick;
            
            ShowText(true);
        }

        private void ShowText(bool show)
        {
            if (_text == null)
            {
                _text = GetComponentsInChildren<MeshRenderer>();
            }

            // Needs at least two MeshRenderer children; with fewer, nothing is changed.
            if (_text == null || _text.Length < 2)
            {
                return;
            }

            _text[0].sortingOrder = 10;
            _text[0].gameObject.SetActive(show);
            
            _text[1].sortingOrder = 10;
            _text[1].gameObject.SetActive(show);
        }
        
        /// <summary>
        /// Every child cloud shares this handler, so all clicks in the group report the same
        /// RegiounUid.
        /// </summary>
        private void OnCloudClick()
        {
            if (_onIslandClick != null)
            {
                _onIslandClick.Invoke(RegiounUid);
            }
        }
        
        /// <summary>
        /// Each child's Unlisten also resets its color to white.
        /// </summary>
        public void Unlisten()
        {
            if (_clouds == null)
            {
                Initialiaze();
            }

            if (_clouds == null)
            {
                Debug.LogError("пожалуйста добавьте облакам ClickableCloud");
                return;
            }
            foreach (var cloud in _clouds)
            {
                cloud.Unlisten();
            }

            _onIslandClick = null;
        }
    }
}
