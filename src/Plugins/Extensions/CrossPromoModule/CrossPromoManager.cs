/*
 * Holds a serialized list of promoted apps (title, link, picture, impression count) plus a display
 * frequency, and answers index-based queries about them. Instance returns the most recently
 * enabled asset, or creates an empty one, which then reports IsLoaded as false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Plugins.Extensions.CrossPromoModule
{
    public class CrossPromoManager : ScriptableObject
    {
        private static CrossPromoManager _instance;

        [SerializeField] private List<App> _apps = new List<App>();
        [SerializeField] private int _frequency = 1;

        /// <summary>
        /// Unity's bool conversion treats a destroyed object as false, so a destroyed instance is
        /// replaced by a new one.
        /// </summary>
        public static CrossPromoManager Instance => _instance ? _instance : _instance = CreateInstance<CrossPromoManager>();

        public bool IsLoaded => _apps.Count > 0;

        private void OnEnable()
        {
            // OnEnable runs when an asset is loaded or created, so the latest enabled asset
            // replaces any earlier instance.
            _instance = this;
        }

        public int GetCount()
        {
            return _apps.Count;
        }

        public int GetFrequency()
        {
            return _frequency;
        }

        /// <summary>
        /// Every index-based method needs 0 &lt;= index &lt; GetCount(); other values throw from
        /// the list indexer.
        /// </summary>
        public bool IsFreeImpressions(int index)
        {
            return _apps[index].Impressions > 0;
        }

        public Sprite GetPicture(int index)
        {
            return _apps[index].Picture;
        }

        public string GetTitle(int index)
        {
            return _apps[index].Title;
        }

        public void OpenAppLink(int index)
        {
            Application.OpenURL(_apps[index].Link);
        }

        [Serializable]
        private class App
        {
            public string Title;
            public string Link;
            public Sprite Picture;
            public int Impressions;
        }
    }
}
