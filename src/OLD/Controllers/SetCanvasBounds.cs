/*
 * Fits the panel's anchors to the device's safe area.
 */
using UnityEngine;

public class SetCanvasBounds: MonoBehaviour
{
    public RectTransform panel;
    Rect lastSafeArea = new Rect(0, 0, 0, 0);

    void Start()
    {
        Rect safeArea = Screen.safeArea;

        // Because lastSafeArea starts as the zero rect, the first check applies any non-zero safe
        // area. The check runs only in Start, so later changes are not followed.
        if (safeArea != lastSafeArea)
        {
            ApplySafeArea(safeArea);
        }
    }

    void ApplySafeArea(Rect area)
    {
        Vector2 anchorMin = area.position;
        Vector2 anchorMax = area.position + area.size;
        // Converts pixels to 0–1 anchors; for example, on a 1000-pixel-wide screen with a safe
        // area starting at x=50 and 900 pixels wide, the anchors become 0.05 and 0.95.
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;
        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;
        lastSafeArea = area;
    }
}
