/*
 * Two camera framing options: far and close.
 */
namespace Other
{
    public enum CameraShot
    {
        Far,
        Close
    }
}
