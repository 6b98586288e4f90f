// Stand-in for Unity's Resources: an asset loaded by its path is a blank placeholder of that name (no art is shipped).
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Never null here, unlike Unity, which gives null for a path with no asset.
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return asset;
        }
    }
}
