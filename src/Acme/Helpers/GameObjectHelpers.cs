/*
 * Extension shortcuts for activating and deactivating objects and components, and for destroying
 * every child of a transform.
 */
using UnityEngine;

namespace Acme.Helpers
{
    public static class GameObjectHelpers
    {
        public static void Activate(this GameObject gameObject)
        {
            gameObject.SetActive(true);
        }

        public static void Deactivate(this GameObject gameObject)
        {
            gameObject.SetActive(false);
        }

        public static void Activate(this Component component)
        {
            // Only this overload skips a null component; Unity's == also counts a destroyed one as
            // null.
            if (component == null)
            {
                return;
            }

            component.gameObject.SetActive(true);
        }

        public static void Deactivate(this Component component)
        {
            component.gameObject.SetActive(false);
        }

        public static void DestroyChildren(this Transform transform)
        {
            for (var i = transform.childCount - 1; i >= 0; i--)
            {
                // Destroy is deferred to the end of the frame, so the children still exist until
                // then.
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
