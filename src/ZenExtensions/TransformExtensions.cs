using UnityEngine;

namespace ZenExtensions
{
    public static class TransformExtensions
    {
        public static void RemoveAll(this Transform transform)
        {
            for (var i = transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
