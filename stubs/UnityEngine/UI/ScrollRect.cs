// Stand-in for the Unity engine (UnityEngine.UI.ScrollRect): the scrolled content and its position, as state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;

        public Vector2 normalizedPosition { get; set; }
    }
}
