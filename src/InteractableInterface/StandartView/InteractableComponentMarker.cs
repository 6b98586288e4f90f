/*
 * Interactable for a map marker. With IsAlwaysSelect set, Deselect does nothing, so refreshes and
 * clicks leave the marker selected.
 */
using Markers.Models;

namespace InteractableInterface.StandartView
{
    public class InteractableComponentMarker : InteractableComponent
    {
        public bool IsAlwaysSelect { get; set; }

        public void SetComponentUid(Marker marker)
        {
            SetComponentUid(marker.Uid);
        }

        public override void Deselect()
        {
            if (!IsAlwaysSelect) base.Deselect();
        }
    }
}
