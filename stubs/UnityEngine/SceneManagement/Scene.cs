// Stand-in for the Unity engine (UnityEngine.SceneManagement.Scene): a handle on a loaded scene and its root objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        public string name => _data?.Name;

        public int buildIndex => _data?.BuildIndex ?? -1;

        /// <summary>
        /// A default handle matches objects with no scene here; Unity throws an ArgumentException
        /// when the scene is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            var result = new List<GameObject>();
            foreach (GameObject go in World.Objects)
            {
                if (go.transform._parent == null && go._scene == _data && !go._destroyed)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a._data == b._data;
        public static bool operator !=(Scene a, Scene b) => a._data != b._data;
        public bool Equals(Scene other) => _data == other._data;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => _data?.GetHashCode() ?? 0;
    }
}
