using UnityEngine;

namespace ZenExtensions
{
    public static class TransformExtensions
    {
        // Removes what was instantiated into the transform (clones); its own children, from its prefab, stay.
        public static void RemoveAll(this Transform transform)
        {
            for (var i = transform.childCount - 1; i >= 0; i--)
            {
                if (transform.GetChild(i).name.EndsWith("(Clone)"))
                {
                    Object.Destroy(transform.GetChild(i).gameObject);
                }
            }
        }
    }
}
